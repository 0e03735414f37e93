/*
 * Checks the inventory scene through World by loading it, running tap commands, and then reading
 * the state. Equipment is read from the "character" object's InvEquipment, and models are read
 * from under the named attachment points. Hanging finds a spawned model by the "(Clone)" suffix
 * that Unity gives instantiated copies.
 */
using UnityEngine;
using Xunit;

public class InventoryTests : WorldTest
{
    private static InvGameItem Equipped(InvBaseItem.Slot slot)
    {
        return World.Find("character").GetComponent<InvEquipment>().GetItem(slot);
    }

    private static Transform Hanging(string point, string model)
    {
        return World.Find(point).transform.Find(model + "(Clone)");
    }

    [Fact]
    public void ItemsAreEquippedAtStartTheButtonEquipsARandomOneAndSlotsSwapTheHeldItem()
    {
        World.Load("inventory");
        Assert.Equal("Sword", Equipped(InvBaseItem.Slot.Weapon).baseItem.name);
        Assert.Equal("Helmet", Equipped(InvBaseItem.Slot.Head).baseItem.name);
        Assert.NotNull(Hanging("WeaponPoint", "SwordModel"));
        Assert.Null(Equipped(InvBaseItem.Slot.Shield));

        // Seeding Random makes the random-equip button's pick repeatable, and under this seed the
        // pick is expected to be the Shield.
        Random.InitState(3);
        World.Run("tap buttonRandom");
        Assert.Equal("Shield", Equipped(InvBaseItem.Slot.Shield).baseItem.name);
        Assert.NotNull(Hanging("ShieldPoint", "ShieldModel"));

        UIItemStorage storage = World.Find("storage").GetComponent<UIItemStorage>();
        // Tapping the weapon slot lifts the Sword and tapping storage0 drops it there, so the
        // slot, the model under WeaponPoint and the storage label all change.
        World.Run("tap slotWeapon", "tap storage0", "wait 0.1");
        Assert.Null(Equipped(InvBaseItem.Slot.Weapon));
        Assert.Null(Hanging("WeaponPoint", "SwordModel"));
        Assert.Equal("Sword", storage.GetItem(0).baseItem.name);
        Assert.Contains("Sword", World.Find("storage0").GetComponent<UIStorageSlot>().label);

        // The reverse trip picks the Sword up from storage0 and puts it back in the weapon slot; a
        // null Held shows nothing is left in hand afterwards.
        World.Run("tap storage0", "tap slotWeapon");
        Assert.Null(storage.GetItem(0));
        Assert.NotNull(Hanging("WeaponPoint", "SwordModel"));
        Assert.Null(UIItemSlot.Held);
    }

    [Fact]
    public void EquipItemsWarnsOfAnUnknownIdEquipsTheRestAndAddsEquipmentWhereThereIsNone()
    {
        World.Load("inventory");
        GameObject other = new GameObject("other");
        // The object starts with no InvEquipment, so the later GetItem shows EquipItems added one.
        // ID 99 resolves to nothing, while ID 2 ends up as the Shield.
        other.AddComponent<EquipItems>().itemIDs = new int[] { 99, 2 };
        // The wait lets the new component start, and Run returns what it printed, so the warning
        // is found there.
        Assert.Contains("Warning: Can't resolve the item ID of 99", World.Run("wait 0.1"));
        Assert.Equal("Shield", other.GetComponent<InvEquipment>().GetItem(InvBaseItem.Slot.Shield).baseItem.name);
    }
}
