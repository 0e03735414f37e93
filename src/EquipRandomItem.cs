using UnityEngine;

/// <summary>
/// Random item generator. For demonstration purposes only -- you should have your own item generator.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	/// <summary>
	/// Items come only from InvDatabase.list[0], so an empty list throws. The item's position in
	/// that database is used as its ID.
	/// </summary>
	void OnClick ()
	{
		if (equipment == null) return;

		// This example uses the database of the first equipment slot
		// (ignore this if you are not using the equipment slot system)
		var db = InvDatabase.list[0].items;

		// Don't do anything if there are no items to work with
		if (db.Count == 0) return;

		int qualityNum = 12;

		// Pick a random item
		int index = Random.Range(0, db.Count);
		InvBaseItem newItem = db[index];

		// Create a new inventory item using that database entry
		InvGameItem gameItem = new InvGameItem(index, newItem);

		// Randomize quailty and item level
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, qualityNum);
		gameItem.itemLevel = NGUITools.RandomRange(newItem.minItemLevel, newItem.maxItemLevel);

		// Finally, pretend like this item was picked up by putting it into our equipment
		equipment.Equip(gameItem);
	}
}
