/*
 * Reports to CollisionDetector once per physics step whether this sensor touches only its target
 * collider. OnTriggerStay counts overlaps other than the secondary collider and records the
 * target's tag. FixedUpdate reports in-zone only when the target was seen and exactly one counted
 * overlap occurred.
 */
using UnityEngine;

public class TriggerListener : MonoBehaviour {
    public CollisionDetector.colliderType colliderType;
    public string targetColliderName;
    public string secondaryColliderName;
    int collisionCount;
    bool collisionWithBody;
    string collidedTag;

    void OnTriggerStay(Collider other)
    {
        if (other.name == targetColliderName)
        {
            collisionWithBody = true;
            collidedTag = other.tag;
        }
        if (other.name != secondaryColliderName)
            collisionCount++;
    }

    void FixedUpdate()
    {
        // Example: the target plus one other collider gives a count of 2, so the result is out of
        // zone.
        if (collisionWithBody && collisionCount == 1)
        {
            CollisionDetector.instance.TriggerInZone(colliderType, true, collidedTag);
        }
        else {
            
            CollisionDetector.instance.TriggerInZone(colliderType, false, collidedTag);
        }
        // Reset after each report, because Unity runs FixedUpdate before that step's trigger
        // callbacks, so each report uses the contacts gathered in the previous step.
        collisionCount = 0;
        collisionWithBody = false;
        collidedTag = string.Empty;
    }
}
