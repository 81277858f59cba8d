/*
 * Dialog that renames one device: it looks the device up by id, prefills and selects its name, and
 * on OK writes the text to every MainWindow.DeviceList entry with that Id. OK is disabled while
 * the box is empty.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WintoolNET209.Windows
{
    /// <summary>
    /// Interaction logic for EditInstrument.xaml
    /// </summary>
    public partial class EditInstrument : Window
    {
        /// <summary>
        /// Set only by btnOk_Click and read by ShowDialog after the window closes.
        /// </summary>
        private bool operation = false;
        private Device device = null;

        public EditInstrument(int id)
        {
            InitializeComponent();
            this.SetResourceReference(Window.TitleProperty, "menuItemRename");
            device = MainWindow.GetDeviceFromList(id);
            txtBoxInstrumentName.Text = device.Name;
            txtBoxInstrumentName.Focus();
            txtBoxInstrumentName.Select(0, txtBoxInstrumentName.Text.Length);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Renames by Id across the whole list, so every entry sharing that Id is renamed.
            foreach (Device d in MainWindow.DeviceList)
            {
                if (d.Id == device.Id)
                    d.Name = txtBoxInstrumentName.Text;
            }

            operation = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtBoxInstrumentName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtBoxInstrumentName.Text.Length == 0)
            {
                btnOk.IsEnabled = false;
            }
            else 
            {
                btnOk.IsEnabled = true;
            }
        }

        /// <summary>
        /// Hides Window.ShowDialog, so it applies only when called through an EditInstrument
        /// reference. It returns true only when OK ran.
        /// </summary>
        public new bool ShowDialog()
        {
            base.ShowDialog();
            return operation;
        }

        private void txtBoxInstrumentName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && btnOk.IsEnabled)
            {
                // Passing nulls works because btnOk_Click ignores both arguments.
                btnOk_Click(null, null);
            }
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
