/*
 * Exercises GhostSelectiveLoadout.Swap on the stubbed local player: each case builds a fresh
 * Player wearing the given items, stores a loadout value under the "Set" key, calls Swap and
 * compares the worn names. The static constructor runs the plugin's Awake by reflection first, so
 * its static settings are bound.
 */
using System.Linq;
using System.Reflection;
using DaldaTra.Game.Loadout;
using Xunit;
using static ItemDrop.ItemData.ItemType;

namespace DaldaTra.Tests
{
    public class LoadoutTests
    {
        /// <summary>
        /// The loadout named "Set", as passed to Swap, lives under this custom-data key.
        /// </summary>
        private const string Key = "DaldaTraLoadout_Set";

        static LoadoutTests()
        {
            typeof(ValriVexPlugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new ValriVexPlugin(), null);
        }

        [Fact]
        public void SwapExchangesOnlyReplacedItemsAndBack()
        {
            var p = Wearing(Item("$item_helmet_bronze", Helmet), Item("$item_axe_bronze", OneHandedWeapon), Item("$item_beltstrength", Utility));
            p.m_customData[Key] = Saved(Item("$item_helmet_troll", Helmet), Item("$item_pickaxe_antler", OneHandedWeapon));
            GhostSelectiveLoadout.Swap("Set");
            // Worn follows inventory order: the belt now comes first, so the bronze pair no longer
            // precedes it.
            Assert.Equal(new[] { "$item_beltstrength", "$item_helmet_troll", "$item_pickaxe_antler" }, Worn(p));
            GhostSelectiveLoadout.Swap("Set");
            Assert.Equal(new[] { "$item_beltstrength", "$item_helmet_bronze", "$item_axe_bronze" }, Worn(p));
        }

        [Fact]
        public void RefusedSwapsLeaveThePlayerAsItWas()
        {
            AssertRefused(Saved(Item("$item_wishbone", Utility)), Item("$item_beltstrength", Utility));
            AssertRefused(Saved(Item("$item_helmet_troll", Helmet)), Item("$item_helmet_dverger", Helmet, false));
            AssertRefused(Saved(Item("$item_axe_bronze", OneHandedWeapon), Item("$item_mace_bronze", OneHandedWeapon)));
            // 32 stones fill the 8 by 4 inventory, so GetEmptySlots gives 0 and AddItem refuses
            // more.
            AssertRefused(Saved(Item("$item_helmet_troll", Helmet)), Enumerable.Range(0, 32).Select(i => Item("$item_stone", Utility)).ToArray());
            // A value that neither starts with '$' nor is valid base64.
            AssertRefused("not a loadout", Item("$item_helmet_bronze", Helmet));
        }

        [Fact]
        public void LegacyValueWearsOnlyTheNamedItems()
        {
            var p = Wearing(Item("$item_axe_bronze", OneHandedWeapon));
            p.GetInventory().AddItem(Item("$item_helmet_troll", Helmet));
            // A value starting with '$' is read as the older comma-separated name list.
            p.m_customData[Key] = "$item_helmet_troll";
            GhostSelectiveLoadout.Swap("Set");
            Assert.Equal(new[] { "$item_helmet_troll" }, Worn(p));
        }

        /// <summary>
        /// The inventory list is copied before Swap, because GetAllItems returns the live list, so
        /// the later Equal checks for the same items in the same order.
        /// </summary>
        private static void AssertRefused(string raw, params ItemDrop.ItemData[] worn)
        {
            var p = Wearing(worn);
            p.m_customData[Key] = raw;
            var items = p.GetInventory().GetAllItems().ToList();
            GhostSelectiveLoadout.Swap("Set");
            Assert.Equal(items, p.GetInventory().GetAllItems());
            Assert.Equal(worn.Select(i => i.m_shared.m_name), Worn(p));
            Assert.Equal(raw, p.m_customData[Key]);
        }

        /// <summary>
        /// Each call replaces the static local player, so no state carries over; items are flagged
        /// worn directly rather than through EquipItem.
        /// </summary>
        private static Player Wearing(params ItemDrop.ItemData[] worn)
        {
            var p = Player.m_localPlayer = new Player();
            foreach (var item in worn)
            {
                item.m_equipped = true;
                p.GetInventory().AddItem(item);
            }
            return p;
        }

        private static string Saved(params ItemDrop.ItemData[] items) { return new PersonalLoadout("Set", items.ToList()).Serialize(); }

        private static string[] Worn(Player p) { return p.GetInventory().GetAllItems().Where(i => i.m_equipped).Select(i => i.m_shared.m_name).ToArray(); }

        private static ItemDrop.ItemData Item(string name, ItemDrop.ItemData.ItemType type, bool teleportable = true)
        {
            return new ItemDrop.ItemData { m_shared = { m_name = name, m_itemType = type, m_teleportable = teleportable } };
        }
    }
}
