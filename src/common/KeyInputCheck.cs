using System.Windows.Input;

namespace CytoDetectViewer.common
{
    /// <summary>
    /// Key filters for the number fields of the dialogs: a key for which both checks are false is
    /// blocked.
    /// </summary>
    public static class KeyInputCheck
    {
        /// <summary>
        /// True for the digit keys, top row and keypad, and for the keys that edit or leave a
        /// field.
        /// </summary>
        public static bool CheckNumber(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Back:
                case Key.Delete:
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                case Key.Tab:
                case Key.Enter:
                    return true;
            }
            return (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
        }

        /// <summary>
        /// True for the period keys, main and keypad.
        /// </summary>
        public static bool CheckPeriod(KeyEventArgs e)
        {
            return e.Key == Key.OemPeriod || e.Key == Key.Decimal;
        }
    }
}
