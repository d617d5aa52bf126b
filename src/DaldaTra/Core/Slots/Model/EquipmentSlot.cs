/*
 * A slot defined by delegates: Valid tests whether an item fits, and Get finds the player's item
 * there.
 */
using System;

namespace DaldaTra.Core.Slots.Model
{
    public class EquipmentSlot : Slot
    {
        public bool IsAPIAdded { get; set; }
        public Func<Player, ItemDrop.ItemData> Get { get; set; }
        public Func<ItemDrop.ItemData, bool> Valid { get; set; }
    }
}
