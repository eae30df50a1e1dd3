// Plain stand-in for the advertisement plug-in (LoadMaster): no ad service; showing an ad logs it.
using System.Collections;
using UnityEngine;

public class LoadMaster : MonoBehaviour
{
	public static LoadMaster instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(this);
	}

	public IEnumerator ShowAdvertisement()
	{
		Debug.Log("Advertisement shown");
		yield break;
	}
}
