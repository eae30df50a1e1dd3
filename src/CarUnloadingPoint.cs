/*
 * Accepts cargo units up to MaxCargoesCount and reports Full when the count equals that limit.
 * RecieveCargo stores what fits and returns the rest to the caller.
 */
using UnityEngine;

public class CarUnloadingPoint : MonoBehaviour {
    public static CarUnloadingPoint instance;
    public GameObject cargo;
    public int cargosCount;
    public int MaxCargoesCount = 1;
    public bool Full { get { return cargosCount == MaxCargoesCount; } }

    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        UpdateView();
    }

    public int RecieveCargo(int count)
    {

        // Free room left at this point.
        int nessesaryCargoCount = MaxCargoesCount - cargosCount;
        if (nessesaryCargoCount >= count)
        {
            cargosCount += count;
            count = 0;
        }
        else {
            // Example: max 1, stored 0, offered 3 gives room 1, so it stores 1 and returns 2.
            cargosCount += nessesaryCargoCount;
            count -= nessesaryCargoCount;
        }
        UpdateView();
        return count;
    }

    void UpdateView()
    {
        cargo.SetActive(cargosCount != 0);
    }

}
