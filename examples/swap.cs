/*
 * Drives a loadout swap outside the game. It runs the plugin's Awake so its static settings exist,
 * then equips a bronze helmet and axe. It stores a two-item "Mining" loadout in the player's
 * custom data, then calls Swap twice and prints the equipped names before and after each call.
 */
#:project ../src/DaldaTra
using System.Reflection;
using DaldaTra;
using DaldaTra.Game.Loadout;
using static ItemDrop.ItemData.ItemType;

// BepInEx's part: it creates the plugin and calls its private Awake.
typeof(ValriVexPlugin).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(new ValriVexPlugin(), null);

var player = Player.m_localPlayer = new Player();
var inv = player.GetInventory();
inv.AddItem(Item("$item_helmet_bronze", Helmet));
inv.AddItem(Item("$item_axe_bronze", OneHandedWeapon));
// The stub's EquipItem first unequips every other item of the same type.
foreach (var item in inv.GetAllItems()) player.EquipItem(item);
var saved = new List<ItemDrop.ItemData> { Item("$item_helmet_troll", Helmet), Item("$item_pickaxe_antler", OneHandedWeapon) };
player.m_customData["DaldaTraLoadout_Mining"] = new PersonalLoadout("Mining", saved).Serialize();

Print("worn before");
GhostSelectiveLoadout.Swap("Mining");
Print("after the first swap");
GhostSelectiveLoadout.Swap("Mining");
Print("after the second swap");

void Print(string when) => Console.WriteLine($"{when}: {string.Join(", ", inv.GetAllItems().Where(i => i.m_equipped).Select(i => i.m_shared.m_name))}");

static ItemDrop.ItemData Item(string name, ItemDrop.ItemData.ItemType type) => new() { m_shared = new() { m_name = name, m_itemType = type } };
