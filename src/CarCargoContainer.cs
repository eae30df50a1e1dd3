/*
 * Tracks how many cargo units the car carries: it pulls units from a loading point up to MaxCargos
 * and hands them to an unloading point, which gives back whatever it could not take. The Cargo
 * object is visible whenever the count is nonzero.
 */
using UnityEngine;

public class CarCargoContainer : MonoBehaviour
{
    public static CarCargoContainer Instance;
    public GameObject Cargo;
    int LoadedCaroes;
    public bool isLoaded { get { return LoadedCaroes > 0; } }
    public int MaxCargos = 1;

    void Awake()
    {
        Instance = this;
    }

    void Start() {
        UpdateView();
    }

    public void Loadcargo(CarLoadingPoint point)
    {
        int nessesaryCargoCount = MaxCargos - LoadedCaroes;
        if (nessesaryCargoCount == 0) return;
        LoadedCaroes += point.GetCargo(nessesaryCargoCount);
        UpdateView();
    }

    public void Unloadcargo(CarUnloadingPoint point)
    {
        if (LoadedCaroes == 0) return;
		Debug.Log("Unload");
        // The point returns the units it had no room for, so the count becomes that leftover.
        LoadedCaroes = point.RecieveCargo(LoadedCaroes);
        UpdateView();
    }

    void UpdateView()
    {
        Cargo.SetActive(LoadedCaroes != 0);
    }

}
