using System.Windows.Input;

namespace Telerik.JustCode.UserInterface
{
    /// <summary>
    /// The keyboard key that types a punctuation character on a US keyboard.
    /// </summary>
    public static class KeyCharExtensions
    {
        public static Key GetKey(this char character)
        {
            switch (character)
            {
                case '\\': return Key.OemBackslash;
                case '[': return Key.OemOpenBrackets;
                case ']': return Key.OemCloseBrackets;
                case ',': return Key.OemComma;
                case '.': return Key.OemPeriod;
                case '/': return Key.OemQuestion;
                case '`': return Key.OemTilde;
                default: return Key.None;
            }
        }
    }
}
