// Stand-in for the MaskedTextBox.Control library's MaskedTextBox (no package registry serves
// it): a TextBox with the two properties the program sets.
// InputMask is a template, one character a position: a digit or a letter takes any digit, any
// other character stands as it is (':', '/', ',', '.', '%'). A mask made of digits alone (with
// one '.' and a trailing '%' at most) is also the highest value; MinimumValue is the lowest. A
// value outside them is brought back inside when the box loses focus.
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaskedTextBox.Control
{
    public class MaskedTextBox : TextBox
    {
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
            int position = SelectionStart;
            foreach (char c in e.Text)
            {
                if (!Fits(c, position++))
                {
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewTextInput(e);
        }

        private bool Fits(char c, int position)
        {
            if (inputMask.Length == 0)
                return true;
            if (position >= inputMask.Length)
                return false;
            char m = inputMask[position];
            return char.IsLetterOrDigit(m) ? char.IsDigit(c) : c == m;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            double max, min, value;
            string number = Text.TrimEnd('%');
            if (!double.TryParse(inputMask.TrimEnd('%'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out max)
                || !double.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                return;
            if (value > max)
                Text = inputMask;
            else if (double.TryParse(MinimumValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out min) && value < min)
                Text = MinimumValue;
        }
    }
}
