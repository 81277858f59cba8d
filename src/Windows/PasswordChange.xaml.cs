/*
 * Dialog that changes the administrator password kept in MainWindow. VerifyPasswords hashes the
 * typed old password, compares it with MainWindow.adminPassword, then checks that the two new
 * entries match. On success the dialog grants admin rights, stores the new hash and closes with
 * DialogResult true. Otherwise it shows a localized error and selects the field to retype.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WintoolNET209.Classes;

namespace WintoolNET209.Windows
{
    /// <summary>
    /// Interaction logic for PasswordChange.xaml
    /// </summary>
    public partial class PasswordChange : Window
    {
        public PasswordChange()
        {
            InitializeComponent();
            txtBoxOldPassword.Focus();
        }

        /// <summary>
        /// Duplicates btnOk_Click, so any change to its success or error paths must be made in
        /// both.
        /// </summary>
        private void txtBoxRetypePassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                switch (VerifyPasswords())
                {
                    case PasswordComparisonResult.Successfull:
                        // Sets administrator rights regardless of their previous value.
                        MainWindow.isAdministrator = true;
                        // The stored value must be built the same way VerifyPasswords builds its
                        // check (UTF-8 bytes, then Utility.Hash), or the next old-password check
                        // will fail.
                        MainWindow.adminPassword = Utility.Hash(Encoding.UTF8.GetBytes(txtBoxNewPassword.Password));
                        // Setting DialogResult closes the dialog and makes ShowDialog return true.
                        DialogResult = true;
                        break;
                    case PasswordComparisonResult.WrongOldPassword:
                        MessageBox.Show(this.FindResource("messageIncorrectOldPassword").ToString(), this.FindResource("captionError").ToString(),
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                        // Only the old-password box is selected for retyping; the new entries are
                        // kept.
                        txtBoxOldPassword.SelectAll();
                        break;
                    case PasswordComparisonResult.WrongNewPassword:
                        MessageBox.Show(this.FindResource("messagePasswordDoesntMatch").ToString(), this.FindResource("captionError").ToString(),
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                        txtBoxNewPassword.SelectAll();
                        break;
                }
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            switch (VerifyPasswords())
            {
                case PasswordComparisonResult.Successfull:
                    MainWindow.isAdministrator = true;
                    MainWindow.adminPassword = Utility.Hash(Encoding.UTF8.GetBytes(txtBoxNewPassword.Password));
                    DialogResult = true;
                    break;
                case PasswordComparisonResult.WrongOldPassword:
                    MessageBox.Show(this.FindResource("messageIncorrectOldPassword").ToString(), this.FindResource("captionError").ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtBoxOldPassword.SelectAll();
                    break;
                case PasswordComparisonResult.WrongNewPassword:
                    MessageBox.Show(this.FindResource("messagePasswordDoesntMatch").ToString(), this.FindResource("captionError").ToString(),
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    txtBoxNewPassword.SelectAll();
                    break;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a false result and leaves the stored password unchanged.
            DialogResult = false;
        }

        /// <summary>
        /// The old password is checked first, so a wrong old password combined with mismatched new
        /// entries yields WrongOldPassword.
        /// </summary>
        private PasswordComparisonResult VerifyPasswords()
        {
            // These are raw UTF-8 bytes; the hash is taken in the comparison below.
            byte[] hashOldPassword = Encoding.UTF8.GetBytes(txtBoxOldPassword.Password);

            if (Utility.Hash(hashOldPassword) == MainWindow.adminPassword)
            {
                // Plain string comparison, so two empty boxes match and an empty new password is
                // accepted.
                if (txtBoxNewPassword.Password == txtBoxRetypePassword.Password)
                {
                    return PasswordComparisonResult.Successfull;
                }
                else
                {
                    return PasswordComparisonResult.WrongNewPassword;
                }
            }
            else
            {
                return PasswordComparisonResult.WrongOldPassword;
            }
        }

        /// <summary>
        /// Private, so its values are used only by the switches in this class.
        /// </summary>
        private enum PasswordComparisonResult
        {
            Successfull = 0,
            WrongOldPassword = 1,
            WrongNewPassword = 2
        }
    }
}
