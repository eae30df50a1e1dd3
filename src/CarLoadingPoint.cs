/*
 * Holds a stock of cargo units that a car draws from. GetCargo hands out the requested count, or
 * only the amount above MinCargoesCount, and hides the cargo object once the stock is zero.
 */
using UnityEngine;

public class CarLoadingPoint : MonoBehaviour {
    public static CarLoadingPoint instance;
    public GameObject cargo;
    int MinCargoesCount;
    public int cargosCount = 1;

    void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        UpdateView();
    }

    public int GetCargo(int count)
    {

        if (cargosCount - count >= MinCargoesCount)
        {
            cargosCount -= count;
        }
        else 
        {
            // Example: stock 1, request 3, minimum 0 hands out 1 and leaves 0.
            count = cargosCount - MinCargoesCount;
            cargosCount = MinCargoesCount;
        }
        UpdateView();
        return count;
    }

    void UpdateView()
    {
        cargo.SetActive(cargosCount != 0);
    }

}
