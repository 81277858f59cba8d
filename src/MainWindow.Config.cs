/*
 * Keeps the main window's settings in an XML config file, builds the device tree from it, and
 * drives the admin lock, language, help and info controls. ConfigFile is the single writer: it
 * reads the whole file, applies at most one device add, replace or delete, rewrites every section,
 * then calls GetDevicesFromConfigFile. Window_Loaded and menuDeviceType_Click fill the static
 * DeviceList and create tree nodes named "Instrument_<Id>"; other handlers parse that Id back out
 * of the node name. A background thread started by StartConsumptionThread reads counters from each
 * device in DeviceList every quarter hour while holding FirmwareUpgradeMutex. Separately,
 * SwitchToIrCommand writes an IR-switch command to the selected instrument on its own worker
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Windows.Markup;
using System.Xml;
using System.Globalization;
using System.Runtime.Remoting.Channels;
using WintoolNET209.Dictionary.ViewModel;
using WintoolNET209.Classes;
using System.Windows.Interop;
using System.Security.Principal;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using System.Windows.Input;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Net;

namespace WintoolNET209
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IUserControlNotification
    {
        #region METODI APPLICATIVI
        /// <summary>
        /// Sends the IR-protocol switch to selectedInstrument after the user confirms. For serial
        /// modes an open COM port is required; TCP modes go ahead without that check.
        /// </summary>
        private void SwitchToIrCommand()
        {
            // With no instrument selected the method does nothing and shows no message.
            if(selectedInstrument!=null)
            {
                switch(selectedInstrument.ModbusMode)
                {
                    case Device.ModbusModes.RTU:
                    case Device.ModbusModes.ASCII:
                        // A closed serial port makes the method return silently, before the
                        // confirmation dialog.
                        if (!_COMPort.IsOpen)
                            return;
                        break;
                    case Device.ModbusModes.MODBUSTCP:
                        break;
                    case Device.ModbusModes.RTUOverTCP:
                        break;
                }

                if (MessageBox.Show("Are you sure you want to switch instrument to IR protocol?",
                            "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // The Modbus exchange runs on a separate thread so the UI thread is not
                    // blocked while waiting for the reply. The result is judged from ReceivedBytes
                    // and ReceivedData as they stand after WriteRegisters returns.
                    ThreadStart irCommand = new ThreadStart(delegate
                    {
                        // Four zero bytes fill the two 16-bit registers written at 0x3000.
                        byte[] temp = { 0x00, 0x00, 0x00, 0x00 };
                        WriteRegisters(selectedInstrument, 0x3000, 2, temp);

                        // Zero received bytes means no reply arrived, and it is reported the same
                        // way as an error reply.
                        if (ReceivedBytes > 0)
                        {
                            // Byte 1 of a Modbus reply is the function code. The standard sets its
                            // high bit (0x80) in an exception response, so a clear bit means the
                            // write was accepted.
                            if ((ReceivedData[1] & 0x80) == 0)
                                MessageBox.Show("Instrument switched to IR protocol.");
                            else
                                MessageBox.Show("Error switching instrument to IR protocol.");
                        }
                        else
                            MessageBox.Show("Error switching instrument to IR protocol.");
                    });
                    Thread thread = new Thread(irCommand);
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Starts a background loop that wakes every 100 ms and, at second 0 of minutes 0, 15, 30
        /// and 45, reads the counter blocks of every device in DeviceList. Each device's previous
        /// readings are kept in LastCounters and the new ones go into CurrentCounters.
        /// </summary>
        public void StartConsumptionThread()
        {
            Thread t = new Thread(new ThreadStart(delegate()
            {
                int bytes = 0;
                // 520 bytes hold the larger reply: 124 registers are 248 data bytes, plus the
                // header bytes before them.
                byte[] tempBuffer = new byte[520];
                // Each exception inside the loop is swallowed by the catch below, so one failed
                // pass does not end the thread.
                while (true)
                    try
                    {
                        // Example: at 10:15:00 both tests pass; at 10:15:01 or 10:16:00 they do
                        // not. Polling every 100 ms would hit second 0 several times, which the
                        // 10-minute sleep after a pass prevents.
                        if (DateTime.Now.Minute % 15 == 0)
                            if (DateTime.Now.Second == 0)
                            {
                                // The whole pass over all devices runs while holding
                                // FirmwareUpgradeMutex. Any other code that takes the same mutex
                                // waits until every device has been read.
                                FirmwareUpgradeMutex.WaitOne();
                                try
                                {
                                foreach (Device item in DeviceList)
                                {
                                    long counter = 0;
                                    int j = 0;
                                    ModbusRegister counterInfo = null;

                                    // Consumption15min counts passes up to 2. It is incremented
                                    // before the port check, so a skipped device still advances.
                                    // From the second pass on, LastCounters and CurrentCounters
                                    // both hold real readings one interval apart, and
                                    // ConsumptionComputed becomes true.
                                    if (item.Consumption15min < 2)
                                    {
                                        item.Consumption15min++;
                                        if (item.Consumption15min == 2)
                                            item.ConsumptionComputed = true;
                                    }
                                    switch (item.ModbusMode)
                                    {
                                        case Device.ModbusModes.RTU:
                                        case Device.ModbusModes.ASCII:
                                            // Inside the switch, continue moves the enclosing
                                            // foreach on to the next device, skipping this
                                            // device's reads.
                                            if (!_COMPort.IsOpen)
                                                continue;
                                            break;
                                        case Device.ModbusModes.MODBUSTCP:
                                            break;
                                        case Device.ModbusModes.RTUOverTCP:
                                            break;
                                    }

                                    // The previous reading is saved before CurrentCounters is
                                    // overwritten, so LastCounters always lags by exactly one
                                    // pass.
                                    item.CurrentCounters.CopyTo(item.LastCounters, 0);
                                    bytes = 0;
                                    // First block: 124 registers from 0x0400. That is 248 bytes,
                                    // or 31 eight-byte counters.
                                    ReadRegisters(item, 0x0400, 124, ref tempBuffer, ref bytes, 3);
                                    // Two checks gate the decoding: a reply must have arrived, and
                                    // its function code must not carry the exception bit.
                                    if (bytes > 0)
                                        if ((tempBuffer[1] & 0x80) == 0)
                                        {
                                            // In the reply, byte 2 is the data byte count and the
                                            // data start at index 3. The loop runs until that many
                                            // bytes are consumed. Example: a count of 248 gives 31
                                            // counters, j = 0 to 30.
                                            counter = 0;
                                            int i = 3;
                                            // Counter is not reset inside the loop. The eight
                                            // 8-bit shifts push every earlier bit out of the
                                            // 64-bit long, so each value is built fresh,
                                            // big-endian.
                                            while (i - 3 < tempBuffer[2])
                                            {
                                                for (int k = 0; k < 8; k++)
                                                {
                                                    counter <<= 8;
                                                    counter += tempBuffer[i];
                                                    i++;
                                                }
                                                // Each counter spans four 16-bit registers, so
                                                // counter j sits at register 0x0400 + 4*j. For
                                                // example, j = 2 is looked up at 0x0408 to learn
                                                // whether it is signed.
                                                counterInfo = DeviceSetup.SearchParameter((UInt16)(0x0400 + j * 0x04), item.MBRegisters);
                                                if (counterInfo != null && counterInfo.Sign)
                                                {
                                                    Options.SignMode signMode = item.options.signMode;
                                                    // In BitSign mode the top bit is a sign flag over a
                                                    // 63-bit magnitude rather than two's complement.
                                                    // Example: 0x8000000000000005 becomes -5. In any
                                                    // other mode the raw 64-bit value is kept.
                                                    if (signMode == Options.SignMode.BitSign)
                                                    {
                                                        if ((counter & long.MinValue) != 0)
                                                        {
                                                            counter &= 0x7fffffffffffffff;
                                                            counter = -counter;
                                                        }
                                                    }
                                                }
                                                // j advances once per decoded counter and is also
                                                // used by the second block below.
                                                item.CurrentCounters[j++] = counter;
                                            }
                                        }

                                    bytes = 0;
                                    // Second block: 96 registers from 0x047C, which is 0x0400 +
                                    // 31*4, right after the first block's 31 counters. After a
                                    // full first block, j continues from 31, so register lookups
                                    // and array indices keep counting on (24 more counters).
                                    ReadRegisters(item, 0x047c, 96, ref tempBuffer, ref bytes, 3);
                                    if (bytes > 0)
                                        if ((tempBuffer[1] & 0x80) == 0)
                                        {
                                            counter = 0;
                                            int i = 3;
                                            while (i - 3 < tempBuffer[2])
                                            {
                                                for (int k = 0; k < 8; k++)
                                                {
                                                    counter <<= 8;
                                                    counter += tempBuffer[i];
                                                    i++;
                                                }
                                                counterInfo = DeviceSetup.SearchParameter((UInt16)(0x0400 + j * 0x04), item.MBRegisters);
                                                if (counterInfo != null && counterInfo.Sign)
                                                {
                                                    Options.SignMode signMode = item.options.signMode;
                                                    if (signMode == Options.SignMode.BitSign)
                                                    {
                                                        if ((counter & long.MinValue) != 0)
                                                        {
                                                            counter &= 0x7fffffffffffffff;
                                                            counter = -counter;
                                                        }
                                                    }
                                                }
                                                item.CurrentCounters[j++] = counter;
                                            }
                                        }
                                }
                                }
                                finally
                                {
                                    // Releasing in finally keeps an exception during the pass from
                                    // leaving the mutex held.
                                    FirmwareUpgradeMutex.ReleaseMutex();
                                }
                                // The 10-minute sleep (600000 ms) carries the loop past the
                                // current quarter-hour second. It also ends before the next one,
                                // so 10:30:00 is still caught.
                                Thread.Sleep(600000);
                            }
                        // The 100 ms step is short enough that second 0 of a quarter hour is never
                        // missed.
                        Thread.Sleep(100);
                    }
                    catch { }
            }));
            // As a background thread it does not keep the process alive when the window closes.
            t.IsBackground = true;
            t.Start();
        }
        #endregion
        /// <summary>
        /// Tracks which section the reader is in, because the element "name" means the port name
        /// under serial_port and the device name under device.
        /// </summary>
        private enum XmlRegion { SerialPort, Device, Modem };

        /// <summary>
        /// Rewrites the config file. It reads the language, serial port and devices already stored,
        /// applies dev, then writes everything back. A null COMPort keeps the stored port settings,
        /// an empty language keeps the stored language ("en-US" if none), and a null dev leaves the
        /// device list unchanged. DeleteDevice chooses between removing or replacing the entry
        /// whose Id matches dev.
        /// </summary>
        public static void ConfigFile(SerialPort COMPort, Device dev, string language, bool DeleteDevice)
        {
            // At most 32 devices are held. Reading a 33rd would throw, and the catch below would
            // end the read there.
            Device[] DeviceList = new Device[32];
            XmlRegion region = XmlRegion.SerialPort;
            string defaultLanguage = "en-US";
            int deviceNumber = 0;

            // This SerialPort only carries the name and baud rate read from the file and is never
            // opened. It stays alive until after the writer has used it.
            using (SerialPort port = new SerialPort())
            {
                using (XmlTextReader xmlReader = new XmlTextReader(GetAppConfigPath()))
                {
                    if (xmlReader != null)
                        try
                        {
                            // With no resolver, the reader fetches no external DTDs or entities
                            // while parsing.
                            xmlReader.XmlResolver = null;
                            while (xmlReader.Read())
                            {

                                XmlNodeType nType = xmlReader.NodeType;
                                // if node type is an element
                                if (nType == XmlNodeType.Element)
                                {
                                    string name = xmlReader.Name;
                                    switch (name)
                                    {
                                        case "language":
                                            // Read moves onto the element's content. A whitespace
                                            // node starting with "\r\n" means the element has
                                            // child elements or layout text instead of a value,
                                            // and continue skips to the next node.
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            defaultLanguage = xmlReader.Value;
                                            break;
                                        case "serial_port":
                                            region = XmlRegion.SerialPort;
                                            break;
                                        case "device":
                                            region = XmlRegion.Device;
                                            break;
                                        case "modem":
                                            region = XmlRegion.Modem;
                                            break;
                                        case "id":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            // An "id" element starts a new device record in slot
                                            // deviceNumber. The following fields fill that same
                                            // slot until "port" advances the index, so the file
                                            // must keep the order that the writer below produces.
                                            DeviceList[deviceNumber] = new Device();
                                            DeviceList[deviceNumber].Id = int.Parse(xmlReader.Value);
                                            break;
                                        case "name":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            // In the modem region a "name" element is ignored. The
                                            // modem values written below come from the static
                                            // Modem class, not from the file.
                                            switch (region)
                                            {
                                                case XmlRegion.SerialPort:
                                                    port.PortName = xmlReader.Value;
                                                    break;
                                                case XmlRegion.Device:
                                                    DeviceList[deviceNumber].Name = xmlReader.Value;
                                                    break;
                                            }
                                            break;
                                        case "baudrate":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            // A non-numeric value makes int.Parse throw. The outer
                                            // catch then stops reading, and only the values parsed
                                            // up to that point are written back.
                                            port.BaudRate = int.Parse(xmlReader.Value);
                                            break;
                                        case "type":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            DeviceList[deviceNumber].Type = (string)xmlReader.Value;
                                            break;
                                        case "address":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            DeviceList[deviceNumber].ModbusAddress = byte.Parse(xmlReader.Value);
                                            break;
                                        case "mode":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            // A mode text other than the four known ones leaves
                                            // the device's ModbusMode as the Device constructor
                                            // set it.
                                            switch (xmlReader.Value)
                                            {
                                                case "rtu":
                                                    DeviceList[deviceNumber].ModbusMode = Device.ModbusModes.RTU;
                                                    break;
                                                case "ascii":
                                                    DeviceList[deviceNumber].ModbusMode = Device.ModbusModes.ASCII;
                                                    break;
                                                case "tcp":
                                                    DeviceList[deviceNumber].ModbusMode = Device.ModbusModes.MODBUSTCP;
                                                    break;
                                                case "rtu_tcp":
                                                    DeviceList[deviceNumber].ModbusMode = Device.ModbusModes.RTUOverTCP;
                                                    break;
                                            }
                                            break;
                                        case "ip":
                                            xmlReader.Read();
                                            if (xmlReader.Value.StartsWith("\r\n"))
                                                continue;
                                            DeviceList[deviceNumber].IPAddress = IPAddress.Parse(xmlReader.Value);
                                            break;
                                        case "port":
                                            xmlReader.Read();
                                            // "port" is the last field of a device, so it closes
                                            // the record. deviceNumber advances even when the port
                                            // value is blank.
                                            if (!xmlReader.Value.StartsWith("\r\n"))
                                                DeviceList[deviceNumber].TCPPort = int.Parse(xmlReader.Value);
                                            deviceNumber++;
                                            break;
                                    }
                                }

                            }
                            // Any read or parse error, including a missing file, ends reading
                            // silently, and writing still proceeds with what was collected.
                            xmlReader.Close();
                        }
                        catch { }
                }

                // COMPort is a by-value parameter, so this only affects what is written here, not
                // the caller's variable.
                if (COMPort == null)
                    COMPort = port;

                // Devices are matched by Id. A deleted slot is set to null, which the write loop
                // skips; a replaced slot gets the caller's own Device object.
                if (dev != null)
                {
                    bool found = false;
                    for (int i = 0; i < deviceNumber; i++)
                        if (DeviceList[i].Id == dev.Id)
                        {
                            found = true;
                            if (DeleteDevice)
                                DeviceList[i] = null;
                            else
                                DeviceList[i] = dev;
                        }
                    // A device whose Id is not in the file is appended, and deviceNumber is
                    // incremented so the write loop includes it.
                    if (!found)
                    {
                        DeviceList[deviceNumber] = new Device();
                        DeviceList[deviceNumber++] = dev;
                    }
                }

                if (language == "")
                    language = defaultLanguage;

                try
                {
                    // Opening the writer truncates the file, so every setting must be written
                    // again below, or it is lost.
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(GetAppConfigPath(), null))
                    {
                        xmlWriter.Formatting = Formatting.Indented;
                        xmlWriter.Indentation = 4;

                        // Written order: language, serial_port, modem, devices, password. Within
                        // each device the order is id, name, type, address, mode, ip and port,
                        // matching what the reader above expects.
                        xmlWriter.WriteStartElement("settings");
                        xmlWriter.WriteElementString("language", language.ToString());
                        // COMPort is null here only if the parameter was null and the temporary
                        // port was not assigned, which the assignment above rules out.
                        if (COMPort != null)
                        {
                            xmlWriter.WriteStartElement("serial_port");
                            xmlWriter.WriteElementString("name", COMPort.PortName.ToString());
                            xmlWriter.WriteElementString("baudrate", COMPort.BaudRate.ToString());
                            xmlWriter.WriteEndElement();
                        }
                        // The modem flags are written as the literal strings "true"/"false" from
                        // Modem's current state.
                        xmlWriter.WriteStartElement("modem");
                        if (Modem.UseModem)
                            xmlWriter.WriteElementString("use_modem", "true");
                        else
                            xmlWriter.WriteElementString("use_modem", "false");
                        if (Modem.GSMModem)
                            xmlWriter.WriteElementString("gsm_modem", "true");
                        else
                            xmlWriter.WriteElementString("gsm_modem", "false");
                        xmlWriter.WriteElementString("phone_number", Modem.PhoneNumber);
                        xmlWriter.WriteElementString("modem_init", Modem.Initialization);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteStartElement("devices");
                        // Only slots below deviceNumber are written, and null slots, which are
                        // deleted devices, are skipped.
                        for (int i = 0; i < deviceNumber; i++)
                            if (DeviceList[i] != null)
                            {
                                xmlWriter.WriteStartElement("device");
                                xmlWriter.WriteElementString("id", DeviceList[i].Id.ToString());
                                xmlWriter.WriteElementString("name", DeviceList[i].Name);
                                xmlWriter.WriteElementString("type", DeviceList[i].Type);
                                xmlWriter.WriteElementString("address", DeviceList[i].ModbusAddress.ToString());
                                switch (DeviceList[i].ModbusMode)
                                {
                                    case Device.ModbusModes.RTU:
                                        xmlWriter.WriteElementString("mode", "rtu");
                                        break;
                                    case Device.ModbusModes.ASCII:
                                        xmlWriter.WriteElementString("mode", "ascii");
                                        break;
                                    case Device.ModbusModes.MODBUSTCP:
                                        xmlWriter.WriteElementString("mode", "tcp");
                                        break;
                                    case Device.ModbusModes.RTUOverTCP:
                                        xmlWriter.WriteElementString("mode", "rtu_tcp");
                                        break;
                                }
                                xmlWriter.WriteElementString("ip", DeviceList[i].IPAddress.ToString());
                                xmlWriter.WriteElementString("port", DeviceList[i].TCPPort.ToString());
                                xmlWriter.WriteEndElement();
                            }
                        xmlWriter.WriteEndElement();
                        // The static adminPassword is stored as a plain element inside settings.
                        xmlWriter.WriteElementString("password", adminPassword);

                        xmlWriter.WriteFullEndElement();
                        xmlWriter.Close();
                    }
                }
                catch { }
                // Runs after the writer is disposed, so it reads the file as just rewritten.
                GetDevicesFromConfigFile();
            }
        }

        /// <summary>
        /// Sets the title from the product name and assembly version and paints the background
        /// gradient. It then loads the stored devices into DeviceList and adds a tree node under
        /// "Devices" for each one.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Version exeVersion = Assembly.GetExecutingAssembly().GetName().Version;
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            var attribBackColor = from a in Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(BackgroundColor), false)
                                  select (BackgroundColor)a;
            // The executing assembly must carry a BackgroundColor attribute; First() throws if it
            // has none.
            string bcolor = attribBackColor.First().color;

            Title = info.ProductName + " ver. " + exeVersion.ToString();

            LinearGradientBrush gradientBrush;
            gradientBrush = new LinearGradientBrush();
            // White at offsets 0 and 1 with the configured colour at 0.5. Offsets, not insertion
            // order, place the stops. The start and end points are relative to each element's
            // bounds.
            gradientBrush.StartPoint = new Point(3, 0.5);
            gradientBrush.EndPoint = new Point(0, 1);
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xFF, 0xFF, 0xFF), 0));
            gradientBrush.GradientStops.Add(new GradientStop(Color.FromRgb(0xFF, 0xFF, 0xFF), 1));
            gradientBrush.GradientStops.Add(new GradientStop((Color)System.Windows.Media.ColorConverter.ConvertFromString(bcolor), 0.5));
            gridMain.Background = gradientBrush;
            treeView1.Background = gradientBrush;
            tabControlMain.Background = gradientBrush;

            Device[] Instruments = GetDevicesFromConfigFile();
            if (Instruments != null)
            {
                foreach (TreeViewItem item in treeView1.Items)
                {
                    // Every top-level node gets the same mouse handler as the device nodes, so
                    // clicking a non-device node can disable the remove button.
                    item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_item_MouseLeftButtonDown);
                    if (item.Name == "Devices")
                        for (int i = 0; i < 32 && Instruments[i] != null; i++)
                        {
                            DeviceList.Add(Instruments[i]);
                            TreeViewItem newItem = new TreeViewItem();
                            // The "Instrument_<Id>" name is how later handlers recover the Id
                            // (text after '_'). The menu item names add "_Rename" or "_Delete" to
                            // it.
                            newItem.Name = "Instrument_" + Instruments[i].Id.ToString();
                            newItem.Header = Instruments[i].Name;
                            newItem.Selected += new RoutedEventHandler(_newItem_Selected);
                            newItem.ContextMenu = new ContextMenu();
                            newItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_item_MouseLeftButtonDown);
                            MenuItem miRename = new MenuItem();
                            miRename.SetResourceReference(MenuItem.HeaderProperty, "menuItemRename");
                            miRename.Name = newItem.Name + "_Rename";
                            miRename.Click += new RoutedEventHandler(menuItem_Click);
                            newItem.ContextMenu.Items.Add(miRename);
                            MenuItem miRemove = new MenuItem();
                            miRemove.SetResourceReference(MenuItem.HeaderProperty, "menuItemRemove");
                            miRemove.Name = newItem.Name + "_Delete";
                            miRemove.Click += new RoutedEventHandler(menuItem_Click);
                            // Delete entries start hidden; unlocking admin privileges makes them
                            // visible.
                            miRemove.Visibility = Visibility.Hidden;
                            newItem.ContextMenu.Items.Add(miRemove);
                            item.Items.Add(newItem);
                        }
                }
            }

        }

        /// <summary>
        /// Builds a temporary MenuItem named like the selected node's delete entry, so the toolbar
        /// button goes through the same menuItem_Click path as the context menu. A selected tree
        /// item is required, or the cast throws.
        /// </summary>
        private void buttonRemoveDevice_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuRemoveDevice = new MenuItem();
            menuRemoveDevice.Name = ((TreeViewItem)treeView1.SelectedItem).Name + "_Delete";
            menuItem_Click(menuRemoveDevice, null);
        }

        private void buttonInfo_Click(object sender, RoutedEventArgs e)
        {            
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
            MessageBox.Show(info.ProductName + " ver. " + Assembly.GetExecutingAssembly().GetName().Version + "\n" +
                    info.LegalCopyright + " – " + info.CompanyName, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        /// <summary>
        /// Opens the help file named by the HelpFilePath assembly attribute from a language
        /// subfolder under "Help". Unknown languages, or a failed language-specific start, fall
        /// back to the ENG folder.
        /// </summary>
        private void buttonHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var attribHelpPath = from a in Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(HelpFilePath), false)
                                     select (HelpFilePath)a;
                string helpfile = attribHelpPath.First().path;


                try
                {
                    // The cases compare against lowercase tags such as "it-it". Any other value
                    // opens the ENG copy.
                    switch (App.Current.MainWindow.Language.ToString())
                    {
                        case "en-us":
                            System.Diagnostics.Process.Start("Help\\ENG\\" + helpfile);
                            break;
                        case "it-it":
                            System.Diagnostics.Process.Start("Help\\ITA\\" + helpfile);
                            break;
                        case "de-de":
                            System.Diagnostics.Process.Start("Help\\DEU\\" + helpfile);
                            break;
                        case "fr-fr":
                            System.Diagnostics.Process.Start("Help\\FRA\\" + helpfile);
                            break;
                        case "es-es":
                            System.Diagnostics.Process.Start("Help\\ESP\\" + helpfile);
                            break;
                        default:
                            System.Diagnostics.Process.Start("Help\\ENG\\" + helpfile);
                            break;
                    }
                }
                catch
                {
                    // If the language-specific start throws, the ENG copy is tried. If that also
                    // throws, the outer catch shows the error box.
                    System.Diagnostics.Process.Start("Help\\ENG\\" + helpfile);
                }
            }
            catch
            {
                // Also reached when the HelpFilePath attribute is missing, because First() throws.
                MessageBox.Show("Help file doesn't exist!", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Toggles the admin lock. Unlocking requires AdministratorAuthentication to succeed. It
        /// then shows delete menu entries and the upgrade tab, unlocks device setup and swaps the
        /// icon. Locking reverses each of these and clears isAdministrator.
        /// </summary>
        private void buttonRequestAdminPriviledges_Click(object sender, RoutedEventArgs e)
        {
            if (!isAdministrator)
            {
                if (AdministratorAuthentication())
                {
                    // The remove button is enabled only if the current selection is a device node,
                    // judged by "Instrument" in its name.
                    if (treeView1.SelectedItem != null && ((TreeViewItem)treeView1.SelectedItem).Name.Contains("Instrument"))
                        buttonRemoveDevice.IsEnabled = true;
                    foreach (TreeViewItem item in Devices.Items)
                    {
                        if (item.Name.Contains("Instrument"))
                            foreach (MenuItem menu in item.ContextMenu.Items)
                                if (menu.Name.Contains("_Delete"))
                                    menu.Visibility = Visibility.Visible;
                    }
                    tabItemUpgrade.Visibility = Visibility.Visible;
                    deviceSetupWindow.UnlockSetup();

                    buttonRequestAdminPriviledges.ToolTip = FindResource("tooltipLockSetup").ToString();
                    buttonRequestAdminPriviledgesImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/WintoolNET209;component/Images/unlocked.png"));
                }
            }
            else
            {
                // The upgrade tab is left before it is hidden, so the tab control never keeps a
                // hidden tab selected.
                if (tabItemUpgrade.IsSelected)
                    tabItemConnection.IsSelected = true;
                buttonRemoveDevice.IsEnabled = false;
                foreach (TreeViewItem item in Devices.Items)
                {
                    if (item.Name.Contains("Instrument"))
                        foreach (MenuItem menu in item.ContextMenu.Items)
                            if (menu.Name.Contains("_Delete"))
                                menu.Visibility = Visibility.Hidden;
                }
                tabItemUpgrade.Visibility = Visibility.Hidden;
                deviceSetupWindow.LockSetup();
                isAdministrator = false;

                buttonRequestAdminPriviledges.ToolTip = FindResource("tooltipUnlockSetup").ToString();
                buttonRequestAdminPriviledgesImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/WintoolNET209;component/Images/locked.png"));
            }
        }

        /// <summary>
        /// Adds a new UPM209 device under "Devices", persists it, selects it, and puts the user on
        /// the Connection tab. The tree, the other tabs and the toolbar buttons are disabled, with
        /// the Modbus address box focused.
        /// </summary>
        private void menuDeviceType_Click(object sender, RoutedEventArgs e)
        {
            foreach (TreeViewItem item in treeView1.Items)
                if (item.Name == "Devices")
                {
                    Device myNewInstrument = new Device();
                    // New Ids at 33 or above are refused with the "maximum devices" message,
                    // matching the 32 slots that ConfigFile keeps.
                    if (myNewInstrument.Id < 33)
                    {
                        myNewInstrument.Name = FindResource("treeViewItemInstrument").ToString() + myNewInstrument.Id.ToString();
                        myNewInstrument.Type = "UPM209";
                        myNewInstrument.SetModbusRegisters("UPM209");
                        DeviceList.Add(myNewInstrument);
                        // A null port keeps the stored serial settings and an empty language keeps
                        // the stored language. Only the new device is added to the file.
                        MainWindow.ConfigFile(null, myNewInstrument, "", false);
                        TreeViewItem newItem = new TreeViewItem();
                        newItem.Name = "Instrument_" + myNewInstrument.Id.ToString();
                        newItem.Header = FindResource("treeViewItemInstrument").ToString() + myNewInstrument.Id.ToString();
                        newItem.Selected += new RoutedEventHandler(_newItem_Selected);
                        newItem.ContextMenu = new ContextMenu();
                        newItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(_item_MouseLeftButtonDown);
                        MenuItem miRename = new MenuItem();
                        miRename.SetResourceReference(MenuItem.HeaderProperty, "menuItemRename");
                        miRename.Name = newItem.Name + "_Rename";
                        miRename.Click += new RoutedEventHandler(menuItem_Click);
                        newItem.ContextMenu.Items.Add(miRename);
                        MenuItem miRemove = new MenuItem();
                        miRemove.SetResourceReference(MenuItem.HeaderProperty, "menuItemRemove");
                        miRemove.Name = newItem.Name + "_Delete";
                        miRemove.Click += new RoutedEventHandler(menuItem_Click);
                        // Unlike nodes built at load, the delete entry here is visible when admin
                        // privileges are already held.
                        if (!isAdministrator)
                            miRemove.Visibility = Visibility.Hidden;
                        newItem.ContextMenu.Items.Add(miRemove);
                        item.Items.Add(newItem);
                        newItem.IsSelected = true;

                        treeView1.IsEnabled = false;
                        tabItemConnection.IsSelected = true;
                        tabItemGen.IsEnabled = false;
                        tabItemMeasure.IsEnabled = false;
                        tabItemUpgrade.IsEnabled = false;
                        buttonAddDevice.IsEnabled = false;
                        buttonConnect.IsEnabled = false;
                        buttonRemoveDevice.IsEnabled = false;
                        // The existing address text is selected first, so typing replaces it.
                        connectionParametersWindow.textBoxModbusAddress.Select(0, connectionParametersWindow.textBoxModbusAddress.Text.Length);
                        // Focus is set through the dispatcher at Input priority, so it runs after
                        // the tab switch has been processed and the text box can take keyboard
                        // focus.
                        this.Dispatcher.BeginInvoke(
                        (System.Action)(() =>
                        {
                            connectionParametersWindow.textBoxModbusAddress.Focus();
                            System.Windows.Input.Keyboard.Focus(connectionParametersWindow.textBoxModbusAddress);
                        }), DispatcherPriority.Input);
                    }
                    else
                        MessageBox.Show(FindResource("messageMaximumDevices").ToString());
                }
        }

        /// <summary>
        /// Preview events fire before the tree changes selection, so IsSelected here reflects the
        /// state before the click. The button state is updated only when an already selected node
        /// is clicked.
        /// </summary>
        private void _item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = (TreeViewItem)sender;
            if (item.IsSelected)
                if (item.Name.Contains("Instrument"))
                {
                    buttonRemoveDeviceImage.Source = removeDeviceImage;
                    if (isAdministrator)
                        buttonRemoveDevice.IsEnabled = true;
                }
                else
                {
                    buttonRemoveDeviceImage.Source = removeDeviceDisabledImage;
                    buttonRemoveDevice.IsEnabled = false;
                }
        }

        /// <summary>
        /// Handles tab changes of tabControlMain. It records the tab index on the selected device,
        /// queries fresh data for the Measure or Gen tab, and releases the wiring-mode semaphore
        /// once.
        /// </summary>
        private void tabControlMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e != null)
                e.Handled = true;
            string myDevice = "";
            try
            {
                if (e != null)
                    if (e.OriginalSource as TabControl != tabControlMain)
                        return;
            }
            catch { }
            foreach (TreeViewItem item in Devices.Items)
                if (item.IsSelected)
                    myDevice = item.Name.Substring(item.Name.IndexOf('_') + 1);

            // Callers that pass a null sender skip storing the tab index.
            if (sender != null)
                try
                {
                    // An empty or non-numeric Id, or an Id not in DeviceList (null device),
                    // throws, and the exception is swallowed so the queries below still run.
                    var id = GetDeviceFromList(Int32.Parse(myDevice));
                    id.MainTabIndex = tabControlMain.SelectedIndex;
                }
                catch { }

            switch ((tabControlMain.SelectedItem as TabItem).Name)
            {
                case "tabItemMeasure":
                    measureWindow.QueryMeasure(null, null);
                    break;
                case "tabItemGen":
                    deviceSetupWindow.QuerySetupRegisters(null, null);
                    break;                
            }
            try
            {
                // Release lets one waiter on updateWiringModeSemaphore proceed. If the semaphore
                // is already at its maximum count, SemaphoreFullException is ignored, so repeated
                // tab changes never push the count past it.
                deviceSetupWindow.updateWiringModeSemaphore.Release();
            }
            catch (SemaphoreFullException)
            { }         
        }

        /// <summary>
        /// Linear search of the static DeviceList; returns the first device with the given Id, or
        /// null when none matches.
        /// </summary>
        public static Device GetDeviceFromList(int id)
        {
            foreach (Device device in DeviceList)
            {
                if (device.Id == id)
                    return device;
            }
            return null;
        }

        /// <summary>
        /// Looks up the resource dictionary whose "Culture" metadata equals the selected language
        /// code and merges it. It then sets the thread cultures and the window Language, and
        /// finally stores the window language in the config file.
        /// </summary>
        void cbLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var resourceDictionary = WintoolNET209.Dictionary.ViewModel.BaseModel.Instance.ImportCatalog.ResourceDictionaryList.Where(
               (d) => (d.Metadata.ContainsKey("Culture") && d.Metadata["Culture"].ToString().Equals(vm.SelectedLanguage.Code))).FirstOrDefault();
            if (resourceDictionary != null)
            {
                try
                {
                    // A dictionary added last to MergedDictionaries takes precedence for duplicate
                    // keys, so the new language's strings replace the ones shown.
                    Application.Current.Resources.MergedDictionaries.Add(resourceDictionary.Value);
                    CultureInfo cInfo = new CultureInfo(vm.SelectedLanguage.Code);
                    Thread.CurrentThread.CurrentCulture = cInfo;
                    Thread.CurrentThread.CurrentUICulture = cInfo;
                    // The window Language is rebuilt from the new current culture, so XAML
                    // formatting and the help-file lookup follow the chosen language.
                    Application.Current.MainWindow.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
                }
                catch (Exception ex)
                {
                    // Any failure is reported with the message, the inner message and the stack
                    // trace, and the config file is still written below.
                    MessageBox.Show(ex.Message + "\r\n" + (ex.InnerException != null ? ex.InnerException.Message : "") + "\r\n" + ex.StackTrace);
                }
            }

            // A null port and device leave the serial settings and the device list as stored. Only
            // the language element changes, and it is written even when no dictionary matched.
            ConfigFile(null, null, Application.Current.MainWindow.Language.ToString(), false);
        }

        /// <summary>
        /// Returns the language whose Code matches, case-insensitively, the language element in the
        /// config file, or the first entry of LanguageList if the file has none.
        /// </summary>
        public WintoolNET209.Dictionary.Model.Languages GetLanguageFromConfig()
        {
            var lang = vm.LanguageList.FirstOrDefault();

            using (XmlTextReader xmlReader = new XmlTextReader(GetAppConfigPath()))
            {
                if (xmlReader != null)
                    try
                    {
                        xmlReader.XmlResolver = null;
                        while (xmlReader.Read())
                        {
                            XmlNodeType nType = xmlReader.NodeType;
                            // if node type is an element
                            if (nType == XmlNodeType.Element)
                            {
                                string name = xmlReader.Name;
                                switch (name)
                                {
                                    case "language":
                                        xmlReader.Read();
                                        // A value starting with "\r\n" is layout whitespace, not a
                                        // language code, so the default is kept.
                                        if (!xmlReader.Value.StartsWith("\r\n"))
                                            lang = vm.LanguageList.First(delegate(WintoolNET209.Dictionary.Model.Languages language)
                                            {
                                                // The lambda reads xmlReader.Value while the reader
                                                // still sits on the text node. If no Code matches,
                                                // First throws, lang keeps its previous value, and
                                                // the catch ends the read.
                                                return language.Code.ToUpper().Equals(xmlReader.Value.ToUpper());
                                            });
                                        break;
                                }
                            }
                        }
                        xmlReader.Close();
                    }
                    catch { }
            }
            return lang;
        }

        #region admin password
        /// <summary>
        /// Static, so the single ConfigFile method can write it into the settings file without a
        /// window instance.
        /// </summary>
        public static string adminPassword { get; set; }

        /// <summary>
        /// When true, delete entries and the remove button become available. The lock branch of the
        /// admin button resets it to false.
        /// </summary>
        public static bool isAdministrator { get; set; }
        #endregion
    }
}
