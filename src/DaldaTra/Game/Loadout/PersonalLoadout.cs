using System.Collections.Generic;

namespace DaldaTra.Game.Loadout
{
    /// <summary>
    /// A named set of items, kept in the player's custom data as one serialized string.
    /// </summary>
    internal class PersonalLoadout
    {
        // Inventory.Load puts items back at their saved grid places, so saving and loading use one size.
        private const int Width = 8, Height = 4;

        internal string Name { get; }
        internal List<ItemDrop.ItemData> Items { get; }

        internal PersonalLoadout(string name, List<ItemDrop.ItemData> items)
        {
            Name = name;
            Items = items;
        }

        internal string Serialize()
        {
            var inv = new Inventory(Name, null, Width, Height);
            foreach (var item in Items) inv.AddItem(item.Clone());
            var pkg = new ZPackage();
            inv.Save(pkg);
            return pkg.GetBase64();
        }

        /// <summary>
        /// raw must not be null, since StartsWith is called on it before any check.
        /// </summary>
        internal static PersonalLoadout Deserialize(string name, string raw)
        {
            var inv = new Inventory(name, null, Width, Height);
            // A legacy value lists item names, which start with '$' as base64 never does; it holds no items.
            if (!raw.StartsWith("$")) inv.Load(new ZPackage(raw));
            return new PersonalLoadout(name, inv.GetAllItems());
        }
    }
}
