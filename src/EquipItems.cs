using UnityEngine;

/// <summary>
/// Convenience script that will automatically equip the specified items after a short delay.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// List of items that will be equipped at start.
	/// </summary>

	public int[] itemIDs;

	/// <summary>
	/// Unknown IDs are skipped with a warning. The component then removes itself, so this runs only
	/// once.
	/// </summary>
	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment equipment = GetComponent<InvEquipment>();
			if (equipment == null) equipment = gameObject.AddComponent<InvEquipment>();

			int qualityNum = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem baseItem = InvDatabase.FindByID(id);

				if (baseItem != null)
				{
					InvGameItem itemToEquip = new InvGameItem(id, baseItem);
					// Integer Range excludes 12, so quality is one of the enum values 0 to 11.
					itemToEquip.quality = (InvGameItem.Quality)Random.Range(0, qualityNum);
					itemToEquip.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
					equipment.Equip(itemToEquip);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
