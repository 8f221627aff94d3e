using System;

namespace IxdeTo.PokerWorld.Slots
{
    /// <summary>
    /// Events of the slots screen.
    /// </summary>
    public static class Events
    {
        /// <summary>
        /// Raised by an auto-spin dropdown item with its value.
        /// </summary>
        public static Action<int> OnAutoSpinDropdownItemPressed;
    }
}
