using UnityEngine;

/// <summary>
/// Items that can be attached to a game object must have this script attached.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Instantiate the specified item and attach it to the location of the contained transform.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Attaching the same prefab again keeps the existing child and returns it. Passing null
		// removes the current child.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			// Remove the previous child
			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;

				// Instantiate the equipment
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;
				// Setting parent keeps the world pose. The resets below then snap the child onto
				// this point with unit scale, whatever the prefab's own transform was.
				Transform ct = mChild.transform;

				// Set the child's parent to this transform
				ct.parent = t;

				// Reset the local position, rotation and scale values
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
