// The inventory scene for NGUI's example scripts: a character with equipment and attachment
// points, a button that equips a random item, equipment slots and a storage with its slots.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the scene: a camera with UICamera, a database of four items, a character with
        /// equipment and four attachment points, a slot for each equipment kind, a random-equip
        /// button and four storage slots.
        /// </summary>
        private static void Inventory()
        {
            MainCamera().AddComponent<UICamera>();
            InvDatabase db = new InvDatabase();
            db.items.Add(Item(1, "Sword", InvBaseItem.Slot.Weapon));
            db.items.Add(Item(2, "Shield", InvBaseItem.Slot.Shield));
            db.items.Add(Item(3, "Helmet", InvBaseItem.Slot.Head));
            db.items.Add(Item(4, "Armor", InvBaseItem.Slot.Body));
            // Clearing first means building the scene again still leaves exactly one registered
            // database.
            InvDatabase.list.Clear();
            InvDatabase.list.Add(db);

            GameObject character = Obj("character", null, -3f, 0f, 0f);
            InvEquipment equipment = character.AddComponent<InvEquipment>();
            InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Head, InvBaseItem.Slot.Body };
            for (int i = 0; i < slots.Length; i++)
            {
                // Points sit under the character at y 1, 0.4, -0.2 and -0.8. The slots have no
                // parent and sit at world x 1, at y 2, 0.8, -0.4 and -1.6.
                Obj(slots[i] + "Point", character, 0.5f, 1f - i * 0.6f, 0f).AddComponent<InvAttachmentPoint>().slot = slots[i];
                GameObject slot = Obj("slot" + slots[i], null, 1f, 2f - i * 1.2f, 0f);
                Area(slot, 1f, 1f, ButtonZ);
                UIEquipmentSlot equipmentSlot = slot.AddComponent<UIEquipmentSlot>();
                equipmentSlot.equipment = equipment;
                equipmentSlot.slot = slots[i];
            }
            // IDs 1 and 3 are the Sword and Helmet added above.
            character.AddComponent<EquipItems>().itemIDs = new int[] { 1, 3 };

            GameObject random = Obj("buttonRandom", null, -3f, -3f, 0f);
            Area(random, 1.5f, 0.8f, ButtonZ);
            random.AddComponent<EquipRandomItem>().equipment = equipment;

            UIItemStorage storage = Obj("storage", null).AddComponent<UIItemStorage>();
            storage.maxItemCount = 4;
            for (int i = 0; i < 4; i++)
            {
                // Storage slots are indexed 0 to 3 to match maxItemCount, and they stand in a
                // column at x 3.5.
                GameObject slot = Obj("storage" + i, null, 3.5f, 2f - i * 1.2f, 0f);
                Area(slot, 1f, 1f, ButtonZ);
                UIStorageSlot storageSlot = slot.AddComponent<UIStorageSlot>();
                storageSlot.storage = storage;
                storageSlot.slot = i;
            }
        }

        /// <summary>
        /// An item whose prefab is a plain model named after it.
        /// </summary>
        private static InvBaseItem Item(int id, string name, InvBaseItem.Slot slot)
        {
            // The id goes into id16, and the level range is 1 to 10. The model has a MeshRenderer
            // but no mesh, and it is passed through Player.MakePrefab.
            InvBaseItem item = new InvBaseItem();
            item.id16 = id;
            item.name = name;
            item.slot = slot;
            item.minItemLevel = 1;
            item.maxItemLevel = 10;
            GameObject model = Obj(name + "Model", null);
            model.AddComponent<MeshRenderer>();
            item.attachment = Player.MakePrefab(model);
            return item;
        }
    }
}
