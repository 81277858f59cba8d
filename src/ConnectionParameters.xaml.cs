/*
 * Edits a device's link settings. SetDevice copies the device's IP address, TCP port and
 * hexadecimal Modbus address into the text boxes and checks the radio button for its Modbus mode.
 * The radio handlers then change the mode on the held device and show or hide the network fields.
 * Apply parses the boxes back onto that device, validates the serial-mode address, sets the main
 * window's upgrade tab and status bar for the mode, and hands the device to the parent and to
 * MainWindow.ConfigFile. SetDevice must run before any radio button is checked or Apply is
 * pressed, because the radio handlers and Apply write to the held device.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WintoolNET209.Classes;

namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for ConnectionParameters.xaml
    /// </summary>
    public partial class ConnectionParameters : System.Windows.Controls.UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Same object as _ParentWindow, cast to MainWindow so the tab and status bar controls can
        /// be reached directly; the constructor throws InvalidCastException if the parent is any
        /// other IUserControlNotification.
        /// </summary>
        MainWindow ParentMainWindow;
        private IUserControlNotification _ParentWindow;
        /// <summary>
        /// Null until SetDevice runs; the radio handlers and Apply change this device's fields in
        /// place.
        /// </summary>
        private Device _Device;

        public ConnectionParameters(IUserControlNotification ParentWindow)
        {
            InitializeComponent();
            ParentMainWindow = (MainWindow)ParentWindow;
            _ParentWindow = ParentWindow;
        }

        /// <summary>
        /// Загрузка параметров связи с устройством
        /// </summary>
        public void SetDevice(Device SettedDevice)
        {
            _Device = new Device();
            _Device = SettedDevice;

            // The address is shown as two uppercase hex digits (10 becomes 0A), the same base 16
            // that Apply parses back.
            textBoxTCPPort.Text = _Device.TCPPort.ToString();
            textBoxIPAddress.Text = _Device.IPAddress.ToString();
            textBoxModbusAddress.Text = _Device.ModbusAddress.ToString("X2");

            // _Device is assigned above first because setting IsChecked to true raises the
            // matching Checked handler, which writes the mode back to _Device and repeats the
            // visibility and upgrade settings.
            switch (_Device.ModbusMode)
            {
                case Device.ModbusModes.RTU:
                    radioButtonRtu.IsChecked = true;
                    radioButtonAscii.IsChecked = false;
                    radioButtonModbusTCP.IsChecked = false;
                    radioButtonRtuOverTCP.IsChecked = false;
                    textBoxIPAddress.Visibility = System.Windows.Visibility.Hidden;
                    textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
                    labelIPAddress.Visibility = System.Windows.Visibility.Hidden;
                    labelTCPPort.Visibility = System.Windows.Visibility.Hidden;

                    // Over a modem the upgrade tab is disabled for serial modes; without a modem
                    // it is enabled.
                    if (Modem.UseModem)
                    {
                        ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                        _Device.UpgradeAvailable = false;
                    }
                    else
                    {
                        ParentMainWindow.tabItemUpgrade.IsEnabled = true;
                        _Device.UpgradeAvailable = true;
                    }

                    break;
                case Device.ModbusModes.ASCII:
                    radioButtonRtu.IsChecked = false;
                    radioButtonAscii.IsChecked = true;
                    radioButtonModbusTCP.IsChecked = false;
                    radioButtonRtuOverTCP.IsChecked = false;
                    textBoxIPAddress.Visibility = System.Windows.Visibility.Hidden;
                    textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
                    labelIPAddress.Visibility = System.Windows.Visibility.Hidden;
                    labelTCPPort.Visibility = System.Windows.Visibility.Hidden;

                    if (Modem.UseModem)
                    {
                        ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                        _Device.UpgradeAvailable = false;
                    }
                    else
                    {
                        ParentMainWindow.tabItemUpgrade.IsEnabled = true;
                        _Device.UpgradeAvailable = true;
                    }

                    break;
                case Device.ModbusModes.MODBUSTCP:
                    radioButtonRtu.IsChecked = false;
                    radioButtonAscii.IsChecked = false;
                    radioButtonModbusTCP.IsChecked = true;
                    radioButtonRtuOverTCP.IsChecked = false;
                    textBoxIPAddress.Visibility = System.Windows.Visibility.Visible;
                    labelIPAddress.Visibility = System.Windows.Visibility.Visible;
                    textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
                    labelTCPPort.Visibility = System.Windows.Visibility.Hidden;
                    ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                    // Network modes hide both port-status indicators and show the device IP in the
                    // status bar instead.
                    ParentMainWindow.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
                    ParentMainWindow.statusBarPortStatusClosed.Visibility = System.Windows.Visibility.Collapsed;
                    ParentMainWindow.statusBarConnectedInstrumentIPAddress.Text = _Device.IPAddress.ToString();
                    _Device.UpgradeAvailable = false;
                    break;
                case Device.ModbusModes.RTUOverTCP:
                    radioButtonRtu.IsChecked = false;
                    radioButtonAscii.IsChecked = false;
                    radioButtonModbusTCP.IsChecked = false;
                    radioButtonRtuOverTCP.IsChecked = true;
                    textBoxIPAddress.Visibility = System.Windows.Visibility.Visible;
                    textBoxTCPPort.Visibility = System.Windows.Visibility.Visible;
                    labelIPAddress.Visibility = System.Windows.Visibility.Visible;
                    labelTCPPort.Visibility = System.Windows.Visibility.Visible;
                    ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                    ParentMainWindow.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
                    ParentMainWindow.statusBarPortStatusClosed.Visibility = System.Windows.Visibility.Collapsed;
                    ParentMainWindow.statusBarConnectedInstrumentIPAddress.Text = _Device.IPAddress.ToString();
                    _Device.UpgradeAvailable = false;
                    break;
                // An unrecognized mode only hides the network fields; radio buttons, the upgrade
                // tab and UpgradeAvailable keep whatever state they had.
                default:
                    textBoxIPAddress.Visibility = System.Windows.Visibility.Hidden;
                    textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
                    labelIPAddress.Visibility = System.Windows.Visibility.Hidden;
                    labelTCPPort.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        public void SetValues(string Values)
        {
        }

        public void SetValues(string Values, int RegisterIndex)
        {
        }

        /// <summary>
        /// IP and port parse failures are swallowed so the previous values stay. A bad serial
        /// address aborts with a message. Otherwise the upgrade tab and status bar are set for the
        /// current mode and the device is passed on.
        /// </summary>
        public void buttonApply_Click (Object sender, RoutedEventArgs e)
        {
            try
            {
                // Written before the address check, so these changes stay on _Device even when the
                // check below returns early.
                _Device.IPAddress = System.Net.IPAddress.Parse(textBoxIPAddress.Text);
                ParentMainWindow.statusBarConnectedInstrumentIPAddress.Text = _Device.IPAddress.ToString();
            }
            catch { }

            try
            {
                // Convert.ToInt32 throws on empty or non-numeric text; the catch keeps the
                // previous port.
                _Device.TCPPort = Convert.ToInt32(textBoxTCPPort.Text);
            }
            catch { }
            try
            {

                // Only the serial modes validate the address; in TCP modes any text falls through
                // to the base-16 conversion below.
                if (radioButtonAscii.IsChecked == true || radioButtonRtu.IsChecked == true)
                {
                    if (textBoxModbusAddress.Text.Length > 2)
                        throw new Exception();
                    uint Counter = 0;
                    // Empty text skips the checks and passes; the conversion below then throws and
                    // the previous address is kept.
                    if (textBoxModbusAddress.Text.Length > 0)
                    {
                        for (int i = 0; i < textBoxModbusAddress.Text.Length; i++)
                        {
                            if ((textBoxModbusAddress.Text[i] >= '0') && (textBoxModbusAddress.Text[i] <= '9'))
                            {
                                // Hex digits are accumulated one per step. For "1F", '1' gives 1,
                                // then 'F' gives 1*16 + 70 - 55 = 31. Subtracting '7' maps 'A' to
                                // 10, and subtracting 'W' maps 'a' to 10.
                                Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'0';
                            }
                            else if ((textBoxModbusAddress.Text[i] >= 'A') && (textBoxModbusAddress.Text[i] <= 'F'))
                            {
                                Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'7';
                            }
                            else if ((textBoxModbusAddress.Text[i] >= 'a') && (textBoxModbusAddress.Text[i] <= 'f'))
                            {
                                Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'W';
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                        // Accepted addresses are 1 to 247, the Modbus slave address range; the
                        // length check above limits input to two digits, so at most 255 reaches
                        // here.
                        if (Counter > 247 || Counter == 0)
                        {
                            throw new Exception();
                        }
                    }
                }
            }
            catch
            {
                // Any failure in the check, including the bare throws above, lands here and stops
                // Apply before the mode settings, status bar or saved configuration are touched.
                MessageBox.Show(this.FindResource("messageWrongModbusAddress").ToString());
                return;
            }

            try
            {
                // Silently keeps the previous address if the text is not base 16 or exceeds 255
                // (for example "100" is 256), which can happen in TCP modes where no check ran.
                _Device.ModbusAddress = Convert.ToByte(textBoxModbusAddress.Text, 16);
            }
            catch { }
            // Switches on the mode the radio handlers last set, not on the radio buttons
            // themselves.
            switch (_Device.ModbusMode)
            {
                case Device.ModbusModes.RTU:
                case Device.ModbusModes.ASCII:
                    if (Modem.UseModem)
                    {
                        ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                        _Device.UpgradeAvailable = false;
                    }
                    else
                    {
                        ParentMainWindow.tabItemUpgrade.IsEnabled = true;
                        _Device.UpgradeAvailable = true;
                    }

                    ParentMainWindow.statusBarPort.Visibility = System.Windows.Visibility.Visible;
                    // The serial status shows open or closed according to the main window's COM
                    // port at the moment Apply runs.
                    if (ParentMainWindow._COMPort.IsOpen)
                    {
                        ParentMainWindow.statusBarPortStatus.Visibility = System.Windows.Visibility.Visible;
                        ParentMainWindow.statusBarPortStatusClosed.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        ParentMainWindow.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
                        ParentMainWindow.statusBarPortStatusClosed.Visibility = System.Windows.Visibility.Visible;
                    }
                    ParentMainWindow.statusBarConnectedInstrument.Visibility = System.Windows.Visibility.Collapsed;
                    ParentMainWindow.statusBarConnectedInstrumentIPAddress.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case Device.ModbusModes.MODBUSTCP:
                case Device.ModbusModes.RTUOverTCP:
                    {
                        // Network modes disable upgrade and swap the COM-port items for the
                        // connected-instrument and IP items.
                        ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                        _Device.UpgradeAvailable = false;
                        ParentMainWindow.statusBarPort.Visibility = System.Windows.Visibility.Collapsed;
                        ParentMainWindow.statusBarPortStatus.Visibility = System.Windows.Visibility.Collapsed;
                        ParentMainWindow.statusBarPortStatusClosed.Visibility = System.Windows.Visibility.Collapsed;
                        ParentMainWindow.statusBarConnectedInstrument.Visibility = System.Windows.Visibility.Visible;
                        ParentMainWindow.statusBarConnectedInstrumentIPAddress.Visibility = System.Windows.Visibility.Visible;
                    }
                    break;
            }

            // Reached only after a valid serial address or in a TCP mode; hands the updated device
            // to the parent window, then to MainWindow.ConfigFile.
            _ParentWindow.SetCommunicationDeviceParameters(_Device);
            MainWindow.ConfigFile(null, _Device, "", false);
        }

        /// <summary>
        /// Each radio handler sets the mode on _Device and the network-field visibility to match
        /// SetDevice; unlike SetDevice they leave the status bar alone, which Apply updates later.
        /// </summary>
        private void radioButtonRtu_Checked(object sender, RoutedEventArgs e)
        {
            _Device.ModbusMode = Device.ModbusModes.RTU;
            textBoxIPAddress.Visibility = System.Windows.Visibility.Hidden;
            textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
            labelIPAddress.Visibility = System.Windows.Visibility.Hidden;
            labelTCPPort.Visibility = System.Windows.Visibility.Hidden;

            if (Modem.UseModem)
            {
                ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                _Device.UpgradeAvailable = false;
            }
            else
            {
                ParentMainWindow.tabItemUpgrade.IsEnabled = true;
                _Device.UpgradeAvailable = true;
            }
        }

        private void radioButtonAscii_Checked(object sender, RoutedEventArgs e)
        {
            _Device.ModbusMode = Device.ModbusModes.ASCII;
            textBoxIPAddress.Visibility = System.Windows.Visibility.Hidden;
            textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
            labelIPAddress.Visibility = System.Windows.Visibility.Hidden;
            labelTCPPort.Visibility = System.Windows.Visibility.Hidden;

            if (Modem.UseModem)
            {
                ParentMainWindow.tabItemUpgrade.IsEnabled = false;
                _Device.UpgradeAvailable = false;
            }
            else
            {
                ParentMainWindow.tabItemUpgrade.IsEnabled = true;
                _Device.UpgradeAvailable = true;
            }
        }

        /// <summary>
        /// Modbus TCP shows the IP address but not the port; RTU over TCP shows both.
        /// </summary>
        private void radioButtonModbusTCP_Checked(object sender, RoutedEventArgs e)
        {
            _Device.ModbusMode = Device.ModbusModes.MODBUSTCP;
            textBoxIPAddress.Visibility = System.Windows.Visibility.Visible;
            textBoxTCPPort.Visibility = System.Windows.Visibility.Hidden;
            labelIPAddress.Visibility = System.Windows.Visibility.Visible;
            labelTCPPort.Visibility = System.Windows.Visibility.Hidden;
            ParentMainWindow.tabItemUpgrade.IsEnabled = false;
            _Device.UpgradeAvailable = false;
        }

        private void radioButtonRtuOverTCP_Checked(object sender, RoutedEventArgs e)
        {
            _Device.ModbusMode = Device.ModbusModes.RTUOverTCP;
            textBoxIPAddress.Visibility = System.Windows.Visibility.Visible;
            textBoxTCPPort.Visibility = System.Windows.Visibility.Visible;
            labelIPAddress.Visibility = System.Windows.Visibility.Visible;
            labelTCPPort.Visibility = System.Windows.Visibility.Visible;
            ParentMainWindow.tabItemUpgrade.IsEnabled = false;
            _Device.UpgradeAvailable = false;
        }

        /// <summary>
        /// Checks the address as it is typed: at most two hex digits and no more than 247. Zero is
        /// allowed here so partial entries such as "0" can be typed; zero is rejected on focus
        /// loss. Invalid text only produces a message and stays in the box.
        /// </summary>
        private void textBoxModbusAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                try
                {
                    // The check is skipped while radioButtonRtu is null, which guards against this
                    // event firing before the radio buttons exist.
                    if (radioButtonRtu != null)
                        if (radioButtonAscii.IsChecked == true || radioButtonRtu.IsChecked == true)
                        {
                            if (textBoxModbusAddress.Text.Length > 2)
                                throw new Exception();
                            uint Counter = 0;
                            if (textBoxModbusAddress.Text.Length > 0)
                            {
                                for (int i = 0; i < textBoxModbusAddress.Text.Length; i++)
                                {
                                    if ((textBoxModbusAddress.Text[i] >= '0') && (textBoxModbusAddress.Text[i] <= '9'))
                                    {
                                        Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'0';
                                    }
                                    else if ((textBoxModbusAddress.Text[i] >= 'A') && (textBoxModbusAddress.Text[i] <= 'F'))
                                    {
                                        Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'7';
                                    }
                                    else if ((textBoxModbusAddress.Text[i] >= 'a') && (textBoxModbusAddress.Text[i] <= 'f'))
                                    {
                                        Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'W';
                                    }
                                    else
                                    {
                                        throw new Exception();
                                    }
                                }
                                if (Counter > 247)
                                {
                                    throw new Exception();
                                }
                            }
                        }
                }
                catch
                {
                    MessageBox.Show(this.FindResource("messageWrongModbusAddress").ToString());
                    return;
                }
            }
            catch (NullReferenceException) { }
        }

        /// <summary>
        /// Runs when focus is about to leave the box. It rejects non-hex characters and a zero
        /// address, then selects the whole text and marks the event handled so focus stays in the
        /// box.
        /// </summary>
        private void textBoxModbusAddress_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (radioButtonAscii.IsChecked == true || radioButtonRtu.IsChecked == true)
                {
                    uint Counter = 0;
                    if (textBoxModbusAddress.Text.Length > 0)
                    {
                        for (int i = 0; i < textBoxModbusAddress.Text.Length; i++)
                        {
                            if ((textBoxModbusAddress.Text[i] >= '0') && (textBoxModbusAddress.Text[i] <= '9'))
                            {
                                Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'0';
                            }
                            else if ((textBoxModbusAddress.Text[i] >= 'A') && (textBoxModbusAddress.Text[i] <= 'F'))
                            {
                                Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'7';
                            }
                            else if ((textBoxModbusAddress.Text[i] >= 'a') && (textBoxModbusAddress.Text[i] <= 'f'))
                            {
                                Counter = Counter * 16 + (Byte)textBoxModbusAddress.Text[i] - (Byte)'W';
                            }
                            else
                            {
                                throw new Exception();
                            }
                        }
                        // Empty text passes here as in Apply; only a nonzero value is required at
                        // this point, since the upper bound is checked while typing.
                        if (Counter == 0)
                        {
                            throw new Exception();
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(this.FindResource("messageWrongModbusAddress").ToString());
                textBoxModbusAddress.Select(0, textBoxModbusAddress.Text.Length);
                e.Handled = true;
                return;
            }
        }
    }
}
