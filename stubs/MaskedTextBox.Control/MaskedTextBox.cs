// Stand-in for the MaskedTextBox.Control library's MaskedTextBox (no package registry serves
// it): a TextBox with the two properties the program sets.
// InputMask is a template, one character a position: a digit or a letter takes any digit, any
// other character is a literal that stands as it is (':', '/', ',', '.', '%'). The text keeps
// the mask's layout: its literals at their places and '_' on a digit place where nothing was
// typed; a digit typed on a literal's place goes after it. A mask made of digits alone (with one
// '.' and a trailing '%' at most) is also the highest value; MinimumValue, the lowest, is given
// in the mask's digits without its literals ("450" in mask "65.0" is 45.0). A value outside
// them is brought back inside, in the mask's layout, when the box loses focus.
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaskedTextBox.Control
{
    public class MaskedTextBox : TextBox
    {
        private const char Prompt = '_';
        private string inputMask = "";

        public string InputMask
        {
            get { return inputMask; }
            set
            {
                inputMask = value ?? "";
                MaxLength = inputMask.Length;
            }
        }

        public string MinimumValue { get; set; }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (inputMask.Length == 0)
            {
                base.OnPreviewTextInput(e);
                return;
            }
            e.Handled = true;
            char[] text = Layout();
            int position = SelectionStart;
            Clear(text, position, SelectionLength);
            foreach (char c in e.Text)
            {
                while (position < text.Length && !IsDigitPlace(position) && c != inputMask[position])
                    position++;
                if (position >= text.Length || (IsDigitPlace(position) && !char.IsDigit(c)))
                    break;
                text[position++] = c;
            }
            Show(text, position);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (inputMask.Length == 0 || (e.Key != Key.Back && e.Key != Key.Delete))
            {
                base.OnPreviewKeyDown(e);
                return;
            }
            e.Handled = true;
            char[] text = Layout();
            int position = SelectionStart;
            if (SelectionLength > 0)
                Clear(text, position, SelectionLength);
            else if (e.Key == Key.Back && position > 0)
                Clear(text, --position, 1);
            else if (e.Key == Key.Delete)
                Clear(text, position, 1);
            Show(text, position);
        }

        private bool IsDigitPlace(int position)
        {
            return char.IsLetterOrDigit(inputMask[position]);
        }

        // The text in the mask's layout: the literals at their places, the digits typed on the
        // digit places and '_' on the others.
        private char[] Layout()
        {
            char[] text = inputMask.ToCharArray();
            for (int i = 0; i < text.Length; i++)
                if (IsDigitPlace(i))
                    text[i] = i < Text.Length && char.IsDigit(Text[i]) ? Text[i] : Prompt;
            return text;
        }

        private void Clear(char[] text, int start, int length)
        {
            for (int i = start; i < Math.Min(start + length, text.Length); i++)
                if (IsDigitPlace(i))
                    text[i] = Prompt;
        }

        private void Show(char[] text, int caret)
        {
            Text = new string(text);
            CaretIndex = Math.Min(caret, Text.Length);
        }

        // Digits given without the mask's literals, set on its digit places from the right,
        // leading places filled with '0'.
        private string InLayout(string digits)
        {
            char[] text = inputMask.ToCharArray();
            for (int i = text.Length - 1, d = digits.Length - 1; i >= 0; i--)
                if (IsDigitPlace(i))
                    text[i] = d >= 0 ? digits[d--] : '0';
            return new string(text);
        }

        private static bool TryNumber(string text, out double number)
        {
            return double.TryParse(text.TrimEnd('%'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            double max, min, value;
            if (!TryNumber(inputMask, out max) || !TryNumber(Text, out value))
                return;
            string lowest = MinimumValue == null ? null : InLayout(MinimumValue);
            if (value > max)
                Text = inputMask;
            else if (lowest != null && TryNumber(lowest, out min) && value < min)
                Text = lowest;
        }
    }
}
