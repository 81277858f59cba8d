/*
 * Asks for the administrator password and closes with DialogResult true only when the UTF-8 bytes
 * of the entry, passed through Utility.Hash, equal MainWindow.adminPassword. OK and Enter run the
 * same check, and Escape and Cancel close with false. A successful password change also closes
 * with true. The help button finds the program associated with the help file through
 * FindExecutable and opens it at a page chosen by the UI language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WintoolNET209.Classes;

namespace WintoolNET209.Windows
{
    /// <summary>
    /// Logica di interazione per AuthenticationWindow.xaml
    /// </summary>
    public partial class AuthenticationWindow : Window
    {
        //Windows Api functions
        [DllImport("shell32.dll", CharSet = CharSet.None)]
        public static extern int FindExecutable(
            string forFile,
            string directory,
            StringBuilder result
            );

        //INIT------------------
        public AuthenticationWindow()
        {
            InitializeComponent();
            txtBoxPassword.Focus();
        }

        private bool VerifyPassword()
        {
            byte[] temp = System.Text.Encoding.UTF8.GetBytes(txtBoxPassword.Password);
            // The stored value must be the hash of the UTF-8 encoding, because the entry is
            // encoded that way before hashing.
            return Utility.Hash(temp) == MainWindow.adminPassword;
	    }

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if(VerifyPassword())
			{
				this.DialogResult = true;
			}
			else
			{
				MessageBox.Show(this.FindResource("messageIncorrectPassword").ToString(), this.FindResource("captionError").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
				// Selecting the wrong entry lets the next keystrokes replace it.
				txtBoxPassword.SelectAll();
			}
		}

		private void txtBoxPassword_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Enter)
			{
				if(VerifyPassword())
				{
					this.DialogResult = true;
				}
				else
				{
					MessageBox.Show(this.FindResource("messageIncorrectPassword").ToString(), this.FindResource("captionError").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
					txtBoxPassword.SelectAll();
				}
			}

			if(e.Key == Key.Escape)
			{
				this.DialogResult = false;
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
		}

		private void btnChangePassword_Click(object sender, RoutedEventArgs e)
		{
			PasswordChange winPasswordChange = new PasswordChange();

			// ShowDialog returns a nullable bool, so only an explicit true accepts; cancelling
			// leaves this window open.
			if(winPasswordChange.ShowDialog() == true)
			{
				MainWindow.ConfigFile(null, null, "", false);

				this.DialogResult = true;
			}
		}

		private void btnPasswordHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				StringBuilder sDocument = new StringBuilder(1024);
				// First throws when the assembly has no HelpFilePath attribute, and the outer
				// catch then shows the error message.
				IEnumerable<MainWindow.HelpFilePath> attribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(MainWindow.HelpFilePath), false).Cast<MainWindow.HelpFilePath>();
				string sHelpFile = attribute.First().path;

				string strPath = "";

				// Each segment is escaped and rejoined with backslashes, so "C:\My App\" becomes
				// "C:\My%20App\".
				foreach(var s in AppDomain.CurrentDomain.BaseDirectory.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
				{
					strPath += Uri.EscapeUriString(s) + "\\";
				}

				try
				{
					// The return code is ignored; the associated executable is only read from
					// sDocument.
					FindExecutable(@"Help\ENG\" + sHelpFile, null, sDocument);

					// Only "it-it" picks the Italian page, and every other tag gets the English
					// one.
					switch(Application.Current.MainWindow.Language.ToString())
					{
						case "en-us":
							System.Diagnostics.Process.Start(sDocument.ToString(), "file:///" + strPath + @"Help\ENG\" + sHelpFile + "?ButtonBar.html");
							break;
						case "it-it":
							System.Diagnostics.Process.Start(sDocument.ToString(), "file:///" + strPath + @"Help\ITA\" + sHelpFile + "?Barradeipulsanti.html");
							break;
						default:
							System.Diagnostics.Process.Start(sDocument.ToString(), "file:///" + strPath + @"Help\ENG\" + sHelpFile + "?ButtonBar.html");
							break;
					}
				}
				catch
				{
					// Any failure while starting the localized page is retried once with the
					// English page.
					System.Diagnostics.Process.Start(sDocument.ToString(), "file:///" + strPath + @"Help\ENG\" + sHelpFile + "?ButtonBar.html");
				}
			}
			catch
			{
				MessageBox.Show("Help file doesn't exist!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
    }
}
