/*
 * Describes a menu shortcut as either a character (stored uppercased) or a key code, plus Alt,
 * Control and Shift modifiers. ToString renders the modifiers in the fixed order Alt, Ctrl, Shift,
 * followed by the key's name. For example, ('s', Control) gives "Ctrl+S". Equality and hashing
 * cover the character, key code and modifiers together.
 */
using System;

namespace IxlaRel.OpenGL.UI.Controls
{
    public class FNMenuShortcut
    {
        public FNMenuShortcut(char ch, FNKeyModifiers modifiers = FNKeyModifiers.None)
        {
            // Uppercasing here makes 's' and 'S' produce the same shortcut and the same text.
            this.ch = Char.ToUpper(ch);
            this.modifiers = modifiers;
        }

        public FNMenuShortcut(FNKeyCode code, FNKeyModifiers modifiers = FNKeyModifiers.None)
        {
            this.code = code;
            this.modifiers = modifiers;
        }

        public override string ToString()
        {
            string str = "";

            if ((modifiers & FNKeyModifiers.Alt) != 0)
                str += "Alt+";
            if ((modifiers & FNKeyModifiers.Control) != 0)
                str += "Ctrl+";
            if ((modifiers & FNKeyModifiers.Shift) != 0)
                str += "Shift+";

            // The character is printed only when no key code is set. Key codes not listed here add
            // no name, so only the modifier prefix, or an empty string, is returned.
            switch (code)
            {
                case FNKeyCode.None:
                    if (ch != '\0')
                    {
                        str += ch.ToString();
                    }
                    break;
                case FNKeyCode.Back:
                    str += "Backspace";
                    break;
                case FNKeyCode.Delete:
                    str += "Delete";
                    break;
                case FNKeyCode.Down:
                    str += "Down";
                    break;
                case FNKeyCode.End:
                    str += "End";
                    break;
                case FNKeyCode.Enter:
                    str += "Enter";
                    break;
                case FNKeyCode.Escape:
                    str += "Escape";
                    break;
                case FNKeyCode.Home:
                    str += "Home";
                    break;
                case FNKeyCode.Left:
                    str += "Left";
                    break;
                case FNKeyCode.PageDown:
                    str += "PgDn";
                    break;
                case FNKeyCode.PageUp:
                    str += "PgUp";
                    break;
                case FNKeyCode.Right:
                    str += "Right";
                    break;
                case FNKeyCode.Tab:
                    str += "Tab";
                    break;
                case FNKeyCode.Up:
                    str += "Up";
                    break;
                default:
                    break;
            }

            return str;
        }

        /// <summary>
        /// A shortcut with neither a key code nor a character reports false, and GetListSize then
        /// leaves out the shortcut column.
        /// </summary>
        public bool Exists     { get { return (code != FNKeyCode.None || ch != '\0'); } }
        /// <summary>
        /// Each access builds a new instance. Since == on this class compares references, compare
        /// with Equals or check Exists.
        /// </summary>
        public static FNMenuShortcut Empty { get { return new FNMenuShortcut(FNKeyCode.None, FNKeyModifiers.None); } }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            FNMenuShortcut shortcut = obj as FNMenuShortcut;
            // Two shortcuts are equal only when the character, key code and modifiers all match.
            return (shortcut != null && shortcut.ch == ch && shortcut.code == code && shortcut.modifiers == modifiers);
        }

        public override int GetHashCode()
        {
            // Folds the three fields into the hash with a multiplier of 59. In the default
            // unchecked context the products wrap instead of failing, and equal shortcuts always
            // hash alike.
            int result = 840629053;

            result = (result * 59) + ch;
            result = (result * 59) + (int)code;
            result = (result * 59) + (int)modifiers;

            return result;
        }

        #region Instance variables

        private char ch;
        private FNKeyCode code;
        private FNKeyModifiers modifiers;

        #endregion
    }
}
