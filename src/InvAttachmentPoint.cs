using UnityEngine;

/// <summary>
/// With shiny armor, eventually you'll want to represent it on your character as well.
/// Attach this script to your character's model and you're done!
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	public InvBaseItem.Slot slot;

	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Instantiate the appropriate prefab based on the item passed in.
	/// </summary>
	/// <param name="prefab">prefab to instantiate.</param>
	/// <returns>Instantiated prefab</returns>

	public GameObject Attach (GameObject prefab)
	{
		// Keeps at most one instance per point. The same prefab returns the existing instance, and
		// null destroys the current one.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			// Destroy the previous instance
			if (mChild != null) Destroy(mChild);

			// Instantiate the new prefab
			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;

				// Transfer all relative properties to make the item match the parent attachment's position
				Transform ct = mChild.transform;
				// After parenting, the local values are reset so the item sits exactly on the
				// point with unit scale relative to it.
				ct.parent = t;
				ct.localPosition = Vector3.zero;
				ct.localRotation = Quaternion.identity;
				ct.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
