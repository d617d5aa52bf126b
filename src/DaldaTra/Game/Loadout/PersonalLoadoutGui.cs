/*
 * Applies a loadout stored in the older form, a comma-separated list of item names in the player's
 * custom data. Equipped teleportable items that are not named are taken off, then each name equips
 * the first unequipped inventory item with that name.
 */
using System.Linq;
using DaldaTra.Core.InventoryHandlers;

namespace DaldaTra.Game.Loadout
{
    internal static class PersonalLoadoutGui
    {
        internal static void LoadLoadoutFullLegacy(string name)
        {
            var p = Player.m_localPlayer; if (p == null) return;
            if (!p.m_customData.TryGetValue($"DaldaTraLoadout_{name}", out var raw)) return;
            var names = raw.Split(',');
            var inv = p.GetInventory();
            foreach (var item in inv.GetEquippedItemsFiltered())
            {
                if (!names.Contains(item.m_shared.m_name)) p.UnequipItem(item);
            }
            foreach (var itemName in names)
            {
                var item = inv.GetAllItems().FirstOrDefault(i => !i.m_equipped && i.m_shared.m_name == itemName);
                if (item != null) p.EquipItem(item);
            }
        }
    }
}
