/*
 * A WPF settings panel that lists baud rates and the machine's serial ports, loads any port and
 * modem settings found in the config file, and hands the chosen values to the parent window
 * through SetSerialCOMPortParameters. The constructor runs InitializeUserInterface after
 * InitializeComponent. That method fills both combo boxes, replaces the default choices with the
 * loaded settings, applies them at once, and then matches the modem fields to the checkbox.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;

namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for SerialSetup.xaml
    /// </summary>
    public partial class SerialSetup : UserControl
    {
        /// <summary>
        /// Receives the chosen settings each time Apply runs, including the automatic apply during
        /// initialization.
        /// </summary>
        IUserControlNotification _ParentWindow = null;
        SetupParameters _AppSetupParameters = null;

        public SerialSetup( IUserControlNotification ParentWindow, SetupParameters AppSetupParameters )
        {
            InitializeComponent();
            _ParentWindow = ParentWindow;
            _AppSetupParameters = AppSetupParameters;
            InitializeUserInterface();
        }

        private void buttonApply_Click( object sender, RoutedEventArgs e )
        {
            try
            {
                // With no selected port, or a baud text Int32.Parse cannot read, this throws and
                // the empty catch drops the whole apply, so the parent keeps its earlier settings.
                _ParentWindow.SetSerialCOMPortParameters( comboBoxCOMName.SelectedItem.ToString(), Int32.Parse( comboBoxBaudrate.SelectedItem.ToString() ),
                    chbConnectThroughModem.IsChecked == true, chbGSMModem.IsChecked == true, txtModemPhoneNumber.Text, txtBoxModemInitialization.Text );
            }
            catch
            {
            }
        }

        private void chbConnectThroughModem_Click( object sender, RoutedEventArgs e )
        {
            if ( chbConnectThroughModem.IsChecked == true )
            {
                // Modem mode locks the baud rate at 9600. Clearing it unlocks the box but leaves
                // 9600 selected.
                comboBoxBaudrate.IsEnabled = false;
                comboBoxBaudrate.Text = "9600";
                lblModemPhoneNumber.Visibility = System.Windows.Visibility.Visible;
                txtModemPhoneNumber.Visibility = System.Windows.Visibility.Visible;
                chbGSMModem.Visibility = System.Windows.Visibility.Visible;
                lblModemInitialization.Visibility = System.Windows.Visibility.Visible;
                txtBoxModemInitialization.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                comboBoxBaudrate.IsEnabled = true;
                lblModemPhoneNumber.Visibility = System.Windows.Visibility.Hidden;
                txtModemPhoneNumber.Visibility = System.Windows.Visibility.Hidden;
                chbGSMModem.Visibility = System.Windows.Visibility.Hidden;
                lblModemInitialization.Visibility = System.Windows.Visibility.Hidden;
                txtBoxModemInitialization.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void InitializeUserInterface()
        {
            comboBoxBaudrate.Items.Add( "300" );
            comboBoxBaudrate.Items.Add( "600" );
            comboBoxBaudrate.Items.Add( "1200" );
            comboBoxBaudrate.Items.Add( "2400" );
            comboBoxBaudrate.Items.Add( "4800" );
            comboBoxBaudrate.Items.Add( "9600" );
            comboBoxBaudrate.Items.Add( "19200" );
            comboBoxBaudrate.Items.Add( "38400" );
            comboBoxBaudrate.Items.Add( "57600" );
            // Index 0 is 300 baud, which stays selected when the config file supplies no port.
            comboBoxBaudrate.SelectedIndex = 0;

            string[] pns = SerialPort.GetPortNames();
            // Names sort as strings, so "COM10" lands before "COM2" because '1' sorts before '2'.
            Array.Sort( pns );
            foreach ( String i in pns )
            {
                comboBoxCOMName.Items.Add( i );
            }

            comboBoxCOMName.SelectedIndex = 0;

            SerialPort _com = null;
            MainWindow.GetComPortFromConfigFile( ref _com );
            if ( _com != null )
            {
                // Setting Text picks the matching list item, and Apply then reads that item
                // through SelectedItem.
                comboBoxCOMName.Text = _com.PortName;
                comboBoxBaudrate.Text = _com.BaudRate.ToString();
                chbConnectThroughModem.IsChecked = WintoolNET209.Classes.Modem.UseModem;
                chbGSMModem.IsChecked = WintoolNET209.Classes.Modem.GSMModem;
                txtModemPhoneNumber.Text = WintoolNET209.Classes.Modem.PhoneNumber;
                txtBoxModemInitialization.Text = WintoolNET209.Classes.Modem.Initialization;
                // Sends the loaded settings to the parent right away. The handler ignores the null
                // arguments.
                buttonApply_Click( null, null );
            }
            // Runs whether or not a config was found, so the visibility and baud lock match the
            // checkbox state.
            chbConnectThroughModem_Click( null, null );
        }
    }
}
