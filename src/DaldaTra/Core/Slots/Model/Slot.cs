/*
 * Base slot type, carrying only whether it is a quick slot.
 */
namespace DaldaTra.Core.Slots.Model
{
    public class Slot
    {
        public bool IsQuickSlot { get; set; }
    }
}
