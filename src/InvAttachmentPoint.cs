using UnityEngine;

/// <summary>
/// Class that should be attached to the wielders of the weapons (NPCs or player).
/// Equipment component doesn't actually attach anything directly. It relies on these helper classes to do it.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// Slot type that this attachment point accepts.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// This is runtime-only state and is not saved with the scene.
	/// </summary>
	[System.NonSerialized]
	GameObject mPrefab;

	[System.NonSerialized]
	GameObject mChild;

    /// <summary>
    /// Place the specified model prefab on this attachment point.
    /// </summary>

    public GameObject Attach(GameObject prefab)
	{
		// Attaching the prefab already in place does nothing and returns the existing child. A
		// different prefab, or null, destroys the current child first.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			if (mChild != null) Destroy(mChild);

			if (mPrefab != null)
			{
				Transform t = transform;

				mChild = Instantiate(mPrefab, t.position, t.rotation);

				Transform c = mChild.transform;
				// Parenting keeps the world pose, so the local values are reset to sit the model
				// exactly on the attachment point at unit scale.
				c.parent = t;
				c.localPosition = Vector3.zero;
				c.localRotation = Quaternion.identity;
				c.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
