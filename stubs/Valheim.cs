// Stand-in for Valheim's own classes, which no registry serves: only the members DaldaTra calls, doing plain work.
using System;
using System.Collections.Generic;
using System.IO;

public class Player
{
    public static Player m_localPlayer;
    public Dictionary<string, string> m_customData = new Dictionary<string, string>();
    public VisEquipment m_visEquipment = new VisEquipment();
    private readonly Inventory m_inventory = new Inventory("Inventory", null, 8, 4);

    public Inventory GetInventory() { return m_inventory; }

    public void Message(MessageHud.MessageType type, string msg) { Console.WriteLine(msg); }

    /// <summary>
    /// Unlike Valheim, equip effects and visuals are skipped; equipping only clears m_equipped on
    /// other items of the same type.
    /// </summary>
    public bool EquipItem(ItemDrop.ItemData item, bool triggerEquipEffects = true)
    {
        if (!m_inventory.ContainsItem(item)) return false;
        foreach (var other in m_inventory.m_inventory)
        {
            if (other.m_shared.m_itemType == item.m_shared.m_itemType) other.m_equipped = false;
        }
        item.m_equipped = true;
        return true;
    }

    public void UnequipItem(ItemDrop.ItemData item, bool triggerEquipEffects = true) { item.m_equipped = false; }
}

public class Inventory
{
    public List<ItemDrop.ItemData> m_inventory = new List<ItemDrop.ItemData>();
    private readonly int m_size;

    public Inventory(string name, object bkg, int w, int h) { m_size = w * h; }

    public List<ItemDrop.ItemData> GetAllItems() { return m_inventory; }

    public int GetEmptySlots() { return m_size - m_inventory.Count; }

    public bool ContainsItem(ItemDrop.ItemData item) { return m_inventory.Contains(item); }

    /// <summary>
    /// Valheim's AddItem also stacks items and assigns grid positions; this one only appends while
    /// fewer than width times height items are held.
    /// </summary>
    public bool AddItem(ItemDrop.ItemData item)
    {
        if (GetEmptySlots() <= 0) return false;
        m_inventory.Add(item);
        return true;
    }

    public bool RemoveItem(ItemDrop.ItemData item) { return m_inventory.Remove(item); }

    public void Changed(bool a, bool b) { }

    /// <summary>
    /// Unlike Valheim's Save, only name, type and teleport flag are written, so grid positions are
    /// not kept.
    /// </summary>
    public void Save(ZPackage pkg)
    {
        pkg.m_writer.Write(m_inventory.Count);
        foreach (var item in m_inventory)
        {
            pkg.m_writer.Write(item.m_shared.m_name);
            pkg.m_writer.Write((int)item.m_shared.m_itemType);
            pkg.m_writer.Write(item.m_shared.m_teleportable);
        }
    }

    public void Load(ZPackage pkg)
    {
        m_inventory.Clear();
        for (var n = pkg.m_reader.ReadInt32(); n > 0; n--)
        {
            m_inventory.Add(new ItemDrop.ItemData { m_shared = { m_name = pkg.m_reader.ReadString(), m_itemType = (ItemDrop.ItemData.ItemType)pkg.m_reader.ReadInt32(), m_teleportable = pkg.m_reader.ReadBoolean() } });
        }
    }
}

public class ItemDrop
{
    public class ItemData
    {
        public SharedData m_shared = new SharedData();
        public bool m_equipped;
        public Vector2i m_gridPos;

        public ItemData Clone() { return (ItemData)MemberwiseClone(); }

        public enum ItemType
        {
            OneHandedWeapon = 3,
            Shield = 5,
            Helmet = 6,
            Chest = 7,
            Legs = 11,
            Shoulder = 17,
            Utility = 18
        }

        public class SharedData
        {
            public string m_name;
            public ItemType m_itemType;
            public bool m_teleportable = true;
        }
    }
}

public class ZPackage
{
    internal readonly BinaryWriter m_writer;
    internal readonly BinaryReader m_reader;

    public ZPackage() : this(new MemoryStream()) { }

    public ZPackage(string base64) : this(new MemoryStream(Convert.FromBase64String(base64))) { }

    private ZPackage(MemoryStream stream)
    {
        m_writer = new BinaryWriter(stream);
        m_reader = new BinaryReader(stream);
    }

    public string GetBase64() { return Convert.ToBase64String(((MemoryStream)m_writer.BaseStream).ToArray()); }
}

public struct Vector2i
{
    public int x;
    public int y;
}

public class MessageHud
{
    public enum MessageType
    {
        Center = 2
    }
}

public class VisEquipment
{
    public void UpdateVisuals() { }
}
