/*
 * Builds one equipment slot for each of the helmet, chest, legs and shoulder types: Valid accepts
 * items of that type, and Get returns the first equipped inventory item of it, or null.
 */
using System.Collections.Generic;
using System.Linq;
using DaldaTra.Core.Slots.Model;
using static ItemDrop.ItemData.ItemType;

namespace DaldaTra.Core.InventoryHandlers
{
    public static class ExtendedPlayerInventory
    {
        public static readonly List<Slot> slots = new[] { Helmet, Chest, Legs, Shoulder }.Select(type => (Slot)new EquipmentSlot
        {
            Valid = item => item.m_shared.m_itemType == type,
            Get = player => player.GetInventory().GetAllItems().FirstOrDefault(item => item.m_equipped && item.m_shared.m_itemType == type)
        }).ToList();

        public static List<ItemDrop.ItemData> GetEquippedItemsFiltered(this Inventory inv)
        {
            // Equipped items that cannot be teleported are left out.
            return inv.GetAllItems().Where(item => item.m_equipped && item.m_shared.m_teleportable).ToList();
        }
    }
}
