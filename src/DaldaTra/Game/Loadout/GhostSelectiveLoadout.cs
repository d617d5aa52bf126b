/*
 * Swaps the local player's equipped items for a named loadout saved in the player's custom data.
 * The items taken off are saved under the same key, so a repeat swap brings them back. Swap reads
 * and deserializes the saved set and passes its items to SwapItems. SwapItems matches each
 * incoming item to a slot through FindSlot, or to a type key through FallbackKey, to find the
 * equipped item it replaces. It checks free space and snapshots every inventory item's grid
 * position and equipped flag before changing anything inside an EpiSwapContext scope. Any
 * exception there leaves committed false, so Restore rebuilds the inventory and saved data from
 * that snapshot.
 */
using System;
using System.Collections.Generic;
using DaldaTra.Core.InventoryHandlers;
using DaldaTra.Core.Slots.Model;
using DaldaTra.EPI;

namespace DaldaTra.Game.Loadout
{
    internal static class GhostSelectiveLoadout
    {
        internal static void Swap(string name)
        {
            // Returns silently when there is no local player or nothing is saved under the key
            // built from the name; for example "Main" reads "DaldaTraLoadout_Main".
            var p = Player.m_localPlayer; if (p == null) return;
            var key = $"DaldaTraLoadout_{name}"; if (!p.m_customData.TryGetValue(key, out var raw)) return;
            try
            {
                var loadout = PersonalLoadout.Deserialize(name, raw); if (loadout?.Items == null) return;
                // An empty saved item list goes to the legacy full-loadout path instead of a
                // selective swap.
                if (loadout.Items.Count == 0) { PersonalLoadoutGui.LoadLoadoutFullLegacy(name); return; }
                SwapItems(p, name, key, raw, loadout.Items);
            }
            catch (Exception e)
            {
                // Exceptions from the checks in SwapItems end up here and are logged, then the
                // player gets a centered message; failures during the change phase have already
                // been rolled back by Restore in SwapItems' finally block.
                ValriVexPlugin.ValriVexLogger.LogError("Selective loadout swap: " + e);
                Tell(p, "장비 교환을 취소했습니다. 기존 장비와 저장 세트를 확인해 주세요.");
            }
        }

        private static void Tell(Player p, string text) { p.Message(MessageHud.MessageType.Center, text); }

        /// <summary>
        /// Returns the one non-quick equipment slot whose validator accepts the item, or null when
        /// none does or no slot list exists. Two accepting slots in the same pass throw rather than
        /// picking one.
        /// </summary>
        private static EquipmentSlot FindSlot(ItemDrop.ItemData item)
        {
            if (item == null || item.m_shared == null) throw new InvalidOperationException("Invalid loadout item");
            if (ExtendedPlayerInventory.slots == null) return null;
            for (int pass = 0; pass < 2; pass++)
            {
                EquipmentSlot found = null;
                for (int i = 0; i < ExtendedPlayerInventory.slots.Count; i++)
                {
                    // The test parses as (pass == 0) != IsAPIAdded, so pass 0 considers only
                    // API-added slots and pass 1 only the others; a match in pass 0 wins.
                    if (!(ExtendedPlayerInventory.slots[i] is EquipmentSlot slot) || slot.IsQuickSlot || slot.Valid == null || pass == 0 != slot.IsAPIAdded || !slot.Valid(item)) continue;
                    if (found != null) throw new InvalidOperationException("More than one equipment slot accepts this item");
                    found = slot;
                }
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Groups slotless items by key: the two named items each get their own key and all others
        /// share one per numeric item type, so two incoming items of the same type conflict.
        /// </summary>
        private static string FallbackKey(ItemDrop.ItemData item)
        {
            var name = item.m_shared.m_name;
            if (name == "$item_wishbone" || name == "$item_demister") return "special:" + name;
            return "type:" + (int)item.m_shared.m_itemType;
        }

        private static void SwapItems(Player player, string name, string key, string original, List<ItemDrop.ItemData> incoming)
        {
            var inv = player.GetInventory();
            // Only items in this equipped list may be replaced; a target slot holding anything
            // else aborts the swap.
            var before = inv.GetEquippedItemsFiltered();
            var remove = new List<ItemDrop.ItemData>();
            var targetSlots = new List<EquipmentSlot>();
            var targetTypes = new List<string>();
            foreach (var item in incoming)
            {
                var slot = FindSlot(item);
                ItemDrop.ItemData existing = null;
                if (slot != null)
                {
                    // Each slot, and below each fallback key, may be claimed by only one incoming
                    // item.
                    if (targetSlots.Contains(slot)) throw new InvalidOperationException("Duplicate loadout equipment slot");
                    targetSlots.Add(slot);
                    if (slot.Get != null) existing = slot.Get(player); else throw new InvalidOperationException("Slot does not expose an equipment getter");
                    if (existing != null && !before.Contains(existing)) throw new InvalidOperationException("Target contains protected equipment");
                }
                else
                {
                    var typeKey = FallbackKey(item);
                    if (targetTypes.Contains(typeKey)) throw new InvalidOperationException("Duplicate loadout item type");
                    targetTypes.Add(typeKey);
                    // The item replaced by a slotless incoming item is the single equipped item
                    // that also has no slot and shares its key; a second match throws as
                    // ambiguous.
                    for (int i = 0; i < before.Count; i++)
                    {
                        var current = before[i];
                        if (current == null || current.m_shared == null || FindSlot(current) != null || FallbackKey(current) != typeKey) continue;
                        if (existing != null) throw new InvalidOperationException("Ambiguous equipped item type");
                        existing = current;
                    }
                }
                if (existing != null)
                {
                    // Re-checks that the item picked for removal is still held and equipped.
                    if (!inv.ContainsItem(existing) || !existing.m_equipped) throw new InvalidOperationException("Equipment changed while preparing swap");
                    if (!remove.Contains(existing)) remove.Add(existing);
                }
            }
            // Freed cells count toward space: with 2 empty cells, 1 outgoing item and 4 incoming,
            // 2 + 1 < 4, so the swap stops here with nothing changed.
            if (inv.GetEmptySlots() + remove.Count < incoming.Count) { Tell(player, "장비를 교환할 인벤토리 공간이 부족합니다."); return; }
            // Serialized before any change; it becomes the saved set for this name once the swap
            // commits.
            var displaced = new PersonalLoadout(name, remove).Serialize();

            // Indexed snapshot so Restore can return each item to its old grid position and
            // equipped state.
            var allBefore = new List<ItemDrop.ItemData>(inv.GetAllItems());
            var positions = new Vector2i[allBefore.Count];
            var wasEquipped = new bool[allBefore.Count];
            for (int i = 0; i < allBefore.Count; i++)
            {
                positions[i] = allBefore[i].m_gridPos;
                wasEquipped[i] = allBefore[i].m_equipped;
            }

            var committed = false;
            using (EpiSwapContext.Begin())
            try
            {
                for (int i = 0; i < remove.Count; i++)
                {
                    var existing = remove[i];
                    // Outgoing items are unequipped and their flag cleared before removal; a
                    // failed removal aborts.
                    player.UnequipItem(existing, true);
                    existing.m_equipped = false;
                    if (!inv.RemoveItem(existing)) throw new InvalidOperationException("Could not remove outgoing item");
                }
                for (int i = 0; i < incoming.Count; i++)
                {
                    var item = incoming[i];
                    // Incoming items start unequipped and are equipped only when AutoEquip is On;
                    // a refused equip counts as failure.
                    item.m_equipped = false;
                    if (!inv.AddItem(item) || !inv.ContainsItem(item)) throw new InvalidOperationException("Could not add incoming item");
                    if (ValriVexPlugin.AutoEquip.Value == ValriVexPlugin.Toggle.On && !player.EquipItem(item, false)) throw new InvalidOperationException("Could not equip incoming item");
                }
                // Every item not being removed must still be present with its original equipped
                // flag; for example, an equip that pushed another item off aborts the swap.
                for (int i = 0; i < allBefore.Count; i++)
                {
                    if (remove.Contains(allBefore[i])) continue;
                    if (!inv.ContainsItem(allBefore[i]) || wasEquipped[i] != allBefore[i].m_equipped) throw new InvalidOperationException("An unrelated item was changed by an equipment conflict");
                }
                // The saved data changes only after all checks pass, just before committed is set.
                player.m_customData[key] = displaced;
                committed = true;
            }
            finally
            {
                // Restore runs for any exception escaping the try; visuals refresh in both
                // outcomes.
                if (!committed) Restore(player, inv, key, original, incoming, allBefore, positions, wasEquipped);
                if (player.m_visEquipment != null) player.m_visEquipment.UpdateVisuals();
            }
        }

        /// <summary>
        /// Unequips leftover incoming items, then replaces the inventory list with the snapshot and
        /// resets grid positions and equipped states. Finally it puts back the original saved
        /// string and signals the change.
        /// </summary>
        private static void Restore(
            Player player,
            Inventory inv,
            string key,
            string original,
            List<ItemDrop.ItemData> incoming,
            List<ItemDrop.ItemData> before,
            Vector2i[] positions,
            bool[] equipped)
        {
            for (int i = 0; i < incoming.Count; i++)
            {
                var item = incoming[i];
                if (inv.ContainsItem(item) && item.m_equipped) player.UnequipItem(item, true);
            }

            inv.m_inventory.Clear();
            inv.m_inventory.AddRange(before);
            for (int i = 0; i < before.Count; i++)
            {
                var item = before[i];
                item.m_gridPos = positions[i];
                if (equipped[i] && !item.m_equipped)
                {
                    // A failed re-equip is logged rather than thrown, so recovery continues for
                    // the remaining items.
                    if (!player.EquipItem(item, true))
                        ValriVexPlugin.ValriVexLogger.LogError("Loadout recovery: item retained in inventory but could not be re-equipped: " + item.m_shared.m_name);
                }
                else if (!equipped[i] && item.m_equipped)
                {
                    player.UnequipItem(item, true);
                }
            }
            player.m_customData[key] = original;
            inv.Changed(true, true);
        }
    }
}
