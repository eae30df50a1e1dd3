/*
 * Survives scene loads and calls Events.Update at the end of every frame, which delivers the
 * events queued by Events.Call.
 */
using System.Collections;
using UnityEngine;

public class EventsUpdater : MonoBehaviour
{
    private void Awake()
    {
        Object.DontDestroyOnLoad(this);
        StartCoroutine(UpdateEvents());
    }

    private IEnumerator UpdateEvents()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            Events.Update();
        }
    }
}
