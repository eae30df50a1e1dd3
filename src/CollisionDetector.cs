/*
 * Collects front and back sensor reports and world hits, then acts on them once per frame in
 * LateUpdate. A hit on layer 8 raises carCollidedWithWorldObject. When both sensors are in a zone
 * and the speed is at most 0.1, a load point fills an empty car and an unload point takes its
 * cargo. Once the unload point is full, carStoppedInZone fires after waitForEndOfLevel seconds.
 */
using UnityEngine;
using System.Collections;

public delegate void CarCollidedWithWorldObject();
public delegate void CarStoppedInZone();
public class CollisionDetector : MonoBehaviour {
    public static CollisionDetector instance;
    public Rigidbody CarRigitbody;
    public CarCollidedWithWorldObject carCollidedWithWorldObject;
    public CarStoppedInZone carStoppedInZone;
    bool FrontInZone;
    bool BackInZone;
    public enum colliderType
    {
        front,
        back
    }
    bool collisionWithWorld;
    bool isLoadPoint;
    bool isUnloadPoint;
    public float waitForEndOfLevel = 2f;
    bool waitingForEndOfLevel;


    void Awake()
    {
        Debug.Log("wake");
        instance = this;
    }
  
    internal void TriggerInZone(colliderType colliderType, bool isInZone, string tag)
    {
        if (colliderType == colliderType.front) FrontInZone = isInZone;
        if (colliderType == colliderType.back) BackInZone = isInZone;
        // Each call overwrites both flags from the latest tag, so the sensor that reports last in
        // a physics step decides the zone kind, and any other tag clears both flags.
        isLoadPoint = tag == "LoadPoint";
        isUnloadPoint = tag == "UnloadPoint";
    }

    public void OnCollision(Collision collision)
    {
        // The layer index is compared as text, so only layer 8 counts as world.
        if (collision.collider.gameObject.layer.ToString() != "8")
            return;
        
        collisionWithWorld = true;
    }

    void OnCollisionEnter(Collision collision) { OnCollision(collision); }

    void LateUpdate()
    {
        if (collisionWithWorld)
        {
            if (carCollidedWithWorldObject != null)
                carCollidedWithWorldObject();
            // Cleared after firing, so each recorded hit raises the event once.
            collisionWithWorld = false;
        }

        if (!FrontInZone || !BackInZone) return;
        if (CarRigitbody.velocity.magnitude < -0.1f) return;
        if (CarRigitbody.velocity.magnitude > 0.1f) return;
        
        if (isLoadPoint)
        {
            if (CarCargoContainer.Instance.isLoaded) return;
            CarCargoContainer.Instance.Loadcargo(CarLoadingPoint.instance);
        }
        else if (isUnloadPoint)
        {
            if (CarCargoContainer.Instance.isLoaded && !CarUnloadingPoint.instance.Full)
            {
                CarCargoContainer.Instance.Unloadcargo(CarUnloadingPoint.instance);
            }

            // Started on every frame the car stays still in the zone; only the first copy that finds
            // the point full waits and then raises carStoppedInZone.
            StartCoroutine(CheckForEndOfLevel());
        }
        

    }

    IEnumerator CheckForEndOfLevel()
    {
        if (CarUnloadingPoint.instance.Full && !waitingForEndOfLevel)
        {
            // Set before the wait and never reset, so the end-of-level event fires at most once
            // per instance.
            waitingForEndOfLevel = true;
            yield return new WaitForSeconds(waitForEndOfLevel);
            if (carStoppedInZone != null)
                carStoppedInZone();
        }
    }
}
