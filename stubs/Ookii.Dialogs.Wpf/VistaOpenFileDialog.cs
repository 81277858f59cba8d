// Stand-in for Ookii.Dialogs.Wpf.VistaOpenFileDialog (the library is not served by any
// package registry): only the members the program calls, handing the work on to WPF's own
// Microsoft.Win32.OpenFileDialog.
namespace Ookii.Dialogs.Wpf
{
    public class VistaOpenFileDialog
    {
        private readonly Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

        public string Filter
        {
            get { return dialog.Filter; }
            set { dialog.Filter = value; }
        }

        public bool RestoreDirectory
        {
            get { return dialog.RestoreDirectory; }
            set { dialog.RestoreDirectory = value; }
        }

        public string FileName
        {
            get { return dialog.FileName; }
        }

        public bool? ShowDialog()
        {
            return dialog.ShowDialog();
        }
    }
}
