/*
 * BepInEx plugin whose Awake puts the loader's logger and the Auto Equip setting, default On, in
 * static fields; both stay null until Awake has run.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace DaldaTra
{
    [BepInPlugin("DaldaTra", "DaldaTra", "1.0.0")]
    public class ValriVexPlugin : BaseUnityPlugin
    {
        internal static ManualLogSource ValriVexLogger;
        internal static ConfigEntry<Toggle> AutoEquip;

        public enum Toggle
        {
            On,
            Off
        }

        private void Awake()
        {
            ValriVexLogger = Logger;
            AutoEquip = Config.Bind("1 - General", "Auto Equip", Toggle.On, "Equip the items of a loadout when it is swapped in.");
        }
    }
}
