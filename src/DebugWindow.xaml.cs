/*
 * Shows timestamped log lines in a rich text box and can also append them to a file, depending on
 * two static MainWindow flags. Closing the window clears the display flag.
 */
using System;
using System.Windows;
using System.IO;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Globalization;

namespace WintoolNET209
{
    public partial class DebugWindow : Window
    {
        public DebugWindow()
        {
            InitializeComponent();
        }

        public void WriteLog(string text)
        {
            string t = DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " - " + text + '\n';
            if (MainWindow.DebugEnabled == true)
            {
                // Invoke runs on the box's UI thread and waits, so WriteLog can be called from
                // other threads.
                txtBlockDebug.Dispatcher.Invoke((Action) (() =>
                {
                    var r = new TextRange(txtBlockDebug.Document.ContentStart, txtBlockDebug.Document.ContentEnd);
                    // Once the text exceeds 10000 characters, the whole log is cleared before
                    // appending.
                    if (r.Text.Length > 10000) txtBlockDebug.Document.Blocks.Clear();
                    txtBlockDebug.AppendText(t);
                    txtBlockDebug.ScrollToEnd();
                }));
            }

            if (MainWindow.CaptureEnabled == true)
            {
                // capture.dat resolves against the process working directory, and each entry ends
                // with its '\n' plus WriteLine's line terminator.
                StreamWriter sw = new StreamWriter("capture.dat",true);
                sw.WriteLine(t);
                sw.Close();
            }
        }

        public void EraseLog()
        {
            txtBlockDebug.Dispatcher.Invoke((Action) (() =>
            {
                txtBlockDebug.SelectAll();
                TextRange range = new TextRange(txtBlockDebug.Document.ContentStart,txtBlockDebug.Document.ContentEnd);
                range.Text = "";
            }));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            MainWindow.DebugEnabled = false;
        }
    }
}
