/*
 * Main window of a Modbus tool. It creates the shared serial port, the settings object and the
 * page controls. It reads port, modem, password and device settings from an XML file under the
 * user's local application data, and polls device register groups on worker threads. Much of its
 * state is static (SerialComPort, DeviceList, _AppSetupParameters, the pages, the worker threads),
 * so code without a window reference reaches the same objects. QueryDevice starts
 * AsyncQueryDevice, which cuts a group into contiguous runs for UpdateMeasurements.
 * ResetThreadsAndSemaphores signals the stop events and aborts every worker thread it knows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml;
using System.Reflection;
using System.IO.Ports;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using WintoolNET209.Dictionary.ViewModel;
using WintoolNET209.Classes;
using WintoolNET209.Dictionary;

namespace WintoolNET209
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IUserControlNotification
    {
        /// <summary>
        /// Holds the selected language; it becomes the DataContext only at the end of the
        /// constructor.
        /// </summary>
        private MainWindowViewModel vm;
        /// <summary>
        /// Named mutex requested with initial ownership; createdNew tells the constructor whether
        /// another instance already holds the name.
        /// </summary>
        private Mutex singleInstanceMutex;
        /// <summary>
        /// Drives the TX indicator: each tick grays it and stops the timer, so one Start gives one
        /// flash of the 50 ms interval.
        /// </summary>
        DispatcherTimer ledTimer = new DispatcherTimer();
        private static BitmapImage removeDeviceImage;
        private static BitmapImage removeDeviceDisabledImage;
        /// <summary>
        /// A semaphore with count and maximum 1 admits one holder at a time; unlike a Mutex, any
        /// thread may release it.
        /// </summary>
        private Semaphore generalMutex = new Semaphore(1, 1);
        private int MaxRegistersToBeRead = 65535;
        /// <summary>
        /// The pages are static, so they are shared by every MainWindow instance and replaced each
        /// time InitializeModBusSlaveFunctionsHandlers runs.
        /// </summary>
        private static Measure measureWindow;
        private static DeviceSetup deviceSetupWindow;
        private static SerialSetup serialSetupWindow;
        private static ConnectionParameters connectionParametersWindow;
        private static FirmwareUpgrade firmwareUpgrade;

        public static int TransactionID;
        public static Thread SerialPortWriteThread;
        public static Thread QueryThread;
        private int ThreadNumber;

        /// <summary>
        /// AsyncQueryDevice reads ReceivedBytes after each run, and a value of 0 makes it pause for
        /// a second.
        /// </summary>
        public byte[] ReceivedData = new byte[520];
        public int ReceivedBytes = 0;
        /// <summary>
        /// Created without initial ownership, so the first WaitOne takes it.
        /// </summary>
        public Mutex FirmwareUpgradeMutex = new Mutex();

        public static Thread SendOverTCPThread;

        private static TcpClient tcpClient;
        private static string tcpClientServer;
        private static int tcpClientPort;
        private static NetworkStream clientStream;

        private static Thread initModemThread;
        private static Thread closeModemThread;

        /// <summary>
        /// Static alias of _COMPort, set in InitializeCOMPort; both names refer to the same
        /// SerialPort object.
        /// </summary>
        public static SerialPort SerialComPort;

        public static bool WriteParameters;
        public static bool DataCallConnectionActive;
        public static bool DebugEnabled;
        public static bool CaptureEnabled;
        public static string GSMSignalStrength = "";
        public static DebugWindow dw;
        /// <summary>
        /// Semaphore(1, 1), a one-at-a-time gate for TCP sends.
        /// </summary>
        public static Semaphore SendOverTCPSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// Manual-reset events stay signalled after Set until Reset is called. After
        /// ResetThreadsAndSemaphores, every wait on them succeeds until then.
        /// </summary>
        public static ManualResetEvent tcpThreadStop = new ManualResetEvent(false);
        private ManualResetEvent threadStop = new ManualResetEvent(false);
        private int ECModel;

        /// <summary>
        /// Maps each Modbus function to the page control that handles it; filled once per
        /// InitializeModBusSlaveFunctionsHandlers call.
        /// </summary>
        private Dictionary<ModBusSlaveFunctions, UserControl> _dictionaryTreeModBusSlaveFunctionsHandler;
        public SerialPort _COMPort;
        public bool SerialPortClosedMessageShowed;
        public static SetupParameters _AppSetupParameters;
        public static List<Device> DeviceList;
        private Device selectedInstrument;

        private static System.Action br;

        public MainWindow()
        {
            // Set by the Mutex constructor below: true only if this call created the named mutex.
            bool createdNew = false;

            this.InitializeComponent();
            vm = new MainWindowViewModel();

            // The loading overlay gets the higher Z index, so it draws above mainStackPanel where
            // the two overlap.
            System.Windows.Controls.Panel.SetZIndex(LoadingControl, 1);
            System.Windows.Controls.Panel.SetZIndex(mainStackPanel, 0);

            // Created before the pages because SerialSetup receives it in its constructor.
            _AppSetupParameters = new SetupParameters();
            DeviceList = new List<Device>();
            // Create the port object before the pages: SerialSetup applies the saved port in its
            // constructor, and the pages read it.
            InitializeCOMPort();
            // WriteLog is called on every exchange; it writes only once debug or capture is on.
            dw = new DebugWindow();
            // Builds the pages. deviceSetupWindow must exist before LockSetup is called on the
            // next line.
            InitializeModBusSlaveFunctionsHandlers();
            // Nobody is administrator at start, so the setup page starts locked as the lock button shows.
            deviceSetupWindow.LockSetup();
            // If the name already exists, createdNew is false and this instance does not own the
            // mutex.
            singleInstanceMutex = new Mutex(true, "singleInstanceMutex", out createdNew);

            if (!createdNew)
            {
                // The product name comes from the entry assembly's file version information.
                FileVersionInfo fi = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);

                MessageBox.Show(fi.ProductName + " " + FindResource("messageAlreadyRunning").ToString());
                // Shutdown does not return from the constructor, so the rest of it still runs
                // after shutdown is requested.
                System.Windows.Application.Current.Shutdown();
            }

            // Pack URIs resolve to images compiled into the WintoolNET209 assembly. Both statics
            // are reloaded on each construction.
            removeDeviceImage = new BitmapImage(new Uri("pack://application:,,,/WintoolNET209;component/Images/device_remove.png"));
            removeDeviceDisabledImage = new BitmapImage(new Uri("pack://application:,,,/WintoolNET209;component/Images/device_remove_disabled.png"));

            // 0 days, 0 h, 0 min, 0 s, 50 ms: the length of one TX flash.
            ledTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
            ledTimer.Tick += new EventHandler(ledTimer_Tick);

            vm.SelectedLanguage = GetLanguageFromConfig();
            // Bound only now: the language box's first selection change applies the saved language
            // and saves the settings, which by then are all read.
            this.DataContext = vm;

            // Started last, once the pages, port and settings exist.
            StartConsumptionThread();
        }

        /// <summary>
        /// One-shot handler: it resets the TX indicator and stops its own timer.
        /// </summary>
        void ledTimer_Tick(object sender, EventArgs e)
        {
            statusBarTxStatus.Fill = (System.Windows.Media.Brush)Brushes.Gray;
            ledTimer.Stop();
        }

        /// <summary>
        /// Order matters: serialSetupWindow and connectionParametersWindow are created before
        /// DeviceSetup, which takes both. A fresh dictionary is built each call, so Add never meets
        /// a duplicate key.
        /// </summary>
        private void InitializeModBusSlaveFunctionsHandlers()
        {
            measureWindow = new Measure(this);
            serialSetupWindow = new SerialSetup(this, _AppSetupParameters);
            connectionParametersWindow = new ConnectionParameters(this);
            deviceSetupWindow = new DeviceSetup(this, serialSetupWindow, connectionParametersWindow);
            firmwareUpgrade = new FirmwareUpgrade(this);

            _dictionaryTreeModBusSlaveFunctionsHandler = new Dictionary<ModBusSlaveFunctions, UserControl>();
            _dictionaryTreeModBusSlaveFunctionsHandler.Add(ModBusSlaveFunctions.SerialSetup, serialSetupWindow);
            _dictionaryTreeModBusSlaveFunctionsHandler.Add(ModBusSlaveFunctions.DeviceSetup, deviceSetupWindow);
            _dictionaryTreeModBusSlaveFunctionsHandler.Add(ModBusSlaveFunctions.Measure, measureWindow);
            _dictionaryTreeModBusSlaveFunctionsHandler.Add(ModBusSlaveFunctions.ConnectionParameters, connectionParametersWindow);
            _dictionaryTreeModBusSlaveFunctionsHandler.Add(ModBusSlaveFunctions.FirmwareUpgrade, firmwareUpgrade);
        }

        /// <summary>
        /// Shows the authentication dialog modally above this window. Only a true result grants
        /// administrator rights; false, or null when the dialog is closed otherwise, revokes them.
        /// The result is returned as well.
        /// </summary>
        private bool AdministratorAuthentication()
        {
            Windows.AuthenticationWindow authenticationWindow = new Windows.AuthenticationWindow();
            authenticationWindow.Owner = this;

            bool? dialogResult = authenticationWindow.ShowDialog();

            if (dialogResult == true)
            {
                isAdministrator = true;
                return true;
            }
            else
            {
                isAdministrator = false;
                return false;
            }

        }

        /// <summary>
        /// The port is created with default settings and is not opened here; SerialSetup applies
        /// the saved name and speed later.
        /// </summary>
        private void InitializeCOMPort()
        {
            _COMPort = new System.IO.Ports.SerialPort();
            SerialComPort = _COMPort;
        }

        /// <summary>
        /// This stores the settings, writes them to the config file and then, on the UI thread,
        /// updates the modem status bar and refreshes the port label if the port is open.
        /// </summary>
        public void SetSerialCOMPortParameters(string PortName, int BaudRate, bool UseModem, bool GSMModem,
                                                string PhoneNumber, string ModemInitialization)
        {
            // Port settings go to the settings object and modem settings to the static Modem
            // fields, so both are current before the file is written.
            _AppSetupParameters.COMPortName = PortName;
            _AppSetupParameters.COMBaudRate = BaudRate;
            Modem.UseModem = UseModem;
            Modem.PhoneNumber = PhoneNumber;
            Modem.GSMModem = GSMModem;
            Modem.Initialization = ModemInitialization;

            // A temporary SerialPort that only carries name and baud rate to ConfigFile; it is
            // never opened.
            SerialPort xmlSerialPort = new SerialPort(_AppSetupParameters.COMPortName, _AppSetupParameters.COMBaudRate);

            ConfigFile(xmlSerialPort, null, String.Empty, false);

            // Dispatcher.Invoke lets callers on worker threads change the status bar.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Both branches hide the same transient modem states. They differ only in the
                // modem panel and signal level (Visible or Collapsed, which frees layout space)
                // and in the closed indicator.
                if (Modem.UseModem)
                {
                    statusBarModem.Visibility = Visibility.Visible;
                    statusBarModemStatusClosed.Visibility = Visibility.Visible;
                    statusBarModemStatusClosing.Visibility = Visibility.Hidden;
                    statusBarModemStatusConnected.Visibility = Visibility.Hidden;
                    statusBarModemStatusConnecting.Visibility = Visibility.Hidden;
                    statusBarModemStatusDialing.Visibility = Visibility.Hidden;
                    statusBarModemDialNumber.Visibility = Visibility.Hidden;
                    statusBarModemStatusSyncing.Visibility = Visibility.Hidden;
                    statusBarModemSignalLevel.Visibility = Visibility.Visible;
                }
                else
                {
                    statusBarModem.Visibility = Visibility.Collapsed;
                    statusBarModemStatusClosed.Visibility = Visibility.Hidden;
                    statusBarModemStatusClosing.Visibility = Visibility.Hidden;
                    statusBarModemStatusConnected.Visibility = Visibility.Hidden;
                    statusBarModemStatusConnecting.Visibility = Visibility.Hidden;
                    statusBarModemStatusDialing.Visibility = Visibility.Hidden;
                    statusBarModemDialNumber.Visibility = Visibility.Hidden;
                    statusBarModemStatusSyncing.Visibility = Visibility.Hidden;
                    statusBarModemSignalLevel.Visibility = Visibility.Collapsed;
                }    

                // With the port closed, the port label keeps its current state.
                if (_COMPort.IsOpen)
                {
                    statusBarPortStatusClosed.Visibility = Visibility.Hidden;

                    // The status text is made visible only if its parent label statusBarPort is
                    // itself shown.
                    if (statusBarPort.Visibility == Visibility.Visible)
                        statusBarPortStatus.Visibility = Visibility.Visible;
                
                    // For example, COM3 at 9600 shows "COM3/9600bps".
                    statusBarPortStatus.Text = PortName + "/" + BaudRate.ToString() + "bps";
                }
            }));
        }

        /// <summary>
        /// Replaces the list entry with the same Id, then re-enables the navigation and device
        /// controls. The device must already be in DeviceList: with no match, i ends at
        /// DeviceList.Count and the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetCommunicationDeviceParameters(Device SettedDevice)
        {
            int i = 0;

            foreach (Device dev in DeviceList)
            {
                if (dev.Id == SettedDevice.Id)
                    break;

                i++;
            }

            DeviceList[i] = SettedDevice;

            treeView1.IsEnabled = true;
            tabItemGen.IsEnabled = true;
            tabItemMeasure.IsEnabled = true;
            buttonAddDevice.IsEnabled = true;
            buttonConnect.IsEnabled = true;

            // Removing devices stays an administrator-only action.
            if (isAdministrator)
                buttonRemoveDevice.IsEnabled = true;
        }

        /// <summary>
        /// The lambda captures the parameters and _dev, the DeviceList entry with the same Id. The
        /// group layout comes from _MeasDevice, while the registers and read limits come from _dev.
        /// </summary>
        public void QueryDevice(Device _MeasDevice, int CurrentGroup)
        {
            QueryThread = null;
            Device _dev = GetDeviceFromList(_MeasDevice.Id);
            QueryThread = new Thread(() => AsyncQueryDevice(_MeasDevice, CurrentGroup, _dev));
            QueryThread.Start();
        }

        /// <summary>
        /// Reads the selected group of the page's device, run by run, over and over until the
        /// thread is aborted (ResetThreadsAndSemaphores, a new query, the page unloading). A run
        /// holds registers whose addresses follow on, within the device's read limit for its
        /// mode, because the reply is decoded register after register.
        /// </summary>
        private void AsyncQueryDevice(Device _MeasDevice, int CurrentGroup, Device _dev)
        {
            // group.Start and group.End index into _dev.MBRegisters, so both device objects must
            // share the same register table.
            ModbusRegisterGroup group = _MeasDevice.ModbusRegisterGroups[CurrentGroup];
            // RTU's limit is the default, so RTUOverTCP, which matches neither branch, also uses
            // MaxReadRTU.
            int maxWords = _dev.MaxReadRTU;

            if (_dev.ModbusMode == Device.ModbusModes.ASCII)
                maxWords = _dev.MaxReadASCII;
            else if (_dev.ModbusMode == Device.ModbusModes.MODBUSTCP)
                maxWords = _dev.MaxReadTCP;

            // There is no exit condition; the loop ends only when an exception such as
            // ThreadAbortException leaves the thread.
            while (true)
            {
                // Example: group.Start 0, End 2, maxWords 125, registers at addresses 100 (2
                // words), 102 (1) and 104 (2). Address 102 equals 100 + 2, so words becomes 3 and
                // end moves to 1. Address 104 is not 102 + 1, so the first run is 0..1 and the
                // next starts at 2.
                for (int start = group.Start, end; start <= group.End; start = end + 1)
                {
                    // The first register always opens a run, even if its own size exceeds
                    // maxWords.
                    int words = _dev.MBRegisters[start].SizeInWords;

                    // Stopping at end < group.End keeps end + 1 inside the group.
                    for (end = start; end < group.End; end++)
                    {
                        ModbusRegister next = _dev.MBRegisters[end + 1];

                        if (next.Address != _dev.MBRegisters[end].Address + _dev.MBRegisters[end].SizeInWords ||
                            words + next.SizeInWords > maxWords)
                            break;

                        words += next.SizeInWords;
                    }

                    // start and end are inclusive indices into MBRegisters.
                    UpdateMeasurements(_dev, start, end, 3);

                    // A run that got no reply waits a second, so that a silent instrument does not
                    // keep the thread spinning; the Abort that stops the polling also ends it.
                    if (ReceivedBytes == 0)
                        Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Sets the ref port from the serial_port section and the static Modem and admin password
        /// from theirs. curReg remembers the last section element, so "name" sets the port only
        /// inside serial_port. It stays null without a serial_port element, or if anything throws,
        /// for example name or baudrate appearing before serial_port. Modem values already read are
        /// kept even then.
        /// </summary>
        public static void GetComPortFromConfigFile(ref System.IO.Ports.SerialPort xmlSerialPort)
        {
            xmlSerialPort = null;

            XmlRegion curReg = XmlRegion.SerialPort;

            using (XmlTextReader reader = new XmlTextReader(GetAppConfigPath()))
            {
                if (reader != null)
                {
                    reader.XmlResolver = null;

                    try
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (reader.Name)
                                    {
                                        case "serial_port":
                                            curReg = XmlRegion.SerialPort;
                                            xmlSerialPort = new SerialPort();
                                            break;

                                        case "modem":
                                            curReg = XmlRegion.Modem;
                                            break;

                                        case "device":
                                            curReg = XmlRegion.Device;
                                            break;

                                        case "name":
                                            // Moves to the element's text. A value starting with
                                            // CRLF is layout whitespace around child elements, not
                                            // content, so it is skipped.
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            switch (curReg)
                                            {
                                                case XmlRegion.SerialPort:
                                                    xmlSerialPort.PortName = reader.Value;
                                                    break;
                                            }
                                            break;

                                        case "baudrate":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            // Read in any section; a non-numeric value throws, and
                                            // the catch then nulls the port.
                                            xmlSerialPort.BaudRate = Int32.Parse(reader.Value);
                                            break;

                                        case "use_modem":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            if (reader.Value == "true")
                                                Modem.UseModem = true;
                                            else
                                                Modem.UseModem = false;
                                            break;

                                        case "gsm_modem":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            if (reader.Value == "true")
                                                Modem.GSMModem = true;
                                            else
                                                Modem.GSMModem = false;
                                            break;

                                        case "phone_number":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            Modem.PhoneNumber = reader.Value;
                                            break;

                                        case "modem_init":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            Modem.Initialization = reader.Value;
                                            break;

                                        case "password":

                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            // Stored in a static field because this method is
                                            // static.
                                            adminPassword = reader.Value;
                                            break;
                                    }
                                    break;
                            }
                        }

                        reader.Close();
                    }
                    catch
                    {
                        xmlSerialPort = null;
                    }
                }
            }

            // Without a stored password, the default from the assembly's ApplicationPassword
            // attribute is hashed from its UTF-8 bytes. First() throws if the attribute is absent.
            if (String.IsNullOrEmpty(adminPassword))
            {
                IEnumerable<ApplicationPassword> atts = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(ApplicationPassword), false).Cast<ApplicationPassword>();
                string pass = atts.First().defaultPassword;
                adminPassword = Utility.Hash(Encoding.UTF8.GetBytes(pass));
            }
        }

        /// <summary>
        /// Returns a fixed array of 32 slots; unused ones stay null, so callers must skip nulls.
        /// Each "id" starts a device and each "port" closes it by advancing Pos, even when its
        /// value is whitespace. Fields before any id, or a 33rd id, throw; the empty catch then
        /// returns the devices read so far.
        /// </summary>
        public static Device[] GetDevicesFromConfigFile()
        {
            Device[] readDevices = new Device[32];

            XmlRegion curReg = XmlRegion.SerialPort;

            int Pos = 0;

            using (XmlTextReader reader = new XmlTextReader(GetAppConfigPath()))
            {
                if (reader != null)
                {
                    reader.XmlResolver = null;

                    try
                    {
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    switch (reader.Name)
                                    {
                                        case "serial_port":
                                            curReg = XmlRegion.SerialPort;
                                            break;

                                        case "device":
                                            curReg = XmlRegion.Device;
                                            break;

                                        case "id":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            // A record without a port element is overwritten here
                                            // by the next id, since Pos has not moved.
                                            readDevices[Pos] = new Device();
                                            readDevices[Pos].Id = Int32.Parse(reader.Value);
                                            break;

                                        case "name":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            switch (curReg)
                                            {
                                                case XmlRegion.Device:
                                                    readDevices[Pos].Name = reader.Value;
                                                    break;
                                            }
                                            break;

                                        case "type":
                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            readDevices[Pos].Type = reader.Value;
                                            // Loads the register table for the type, so
                                            // MBRegisters depends on this element.
                                            readDevices[Pos].SetModbusRegisters(readDevices[Pos].Type);
                                            break;

                                        case "address":

                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            // Byte.Parse accepts only 0 to 255; anything else ends
                                            // reading through the catch.
                                            readDevices[Pos].ModbusAddress = Byte.Parse(reader.Value);
                                            break;

                                        case "mode":

                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            // An unlisted mode string leaves the device's
                                            // ModbusMode unchanged.
                                            switch (reader.Value)
                                            {
                                                case "rtu":
                                                    readDevices[Pos].ModbusMode = Device.ModbusModes.RTU;
                                                    break;

                                                case "ascii":
                                                    readDevices[Pos].ModbusMode = Device.ModbusModes.ASCII;
                                                    break;

                                                case "tcp":
                                                    readDevices[Pos].ModbusMode = Device.ModbusModes.MODBUSTCP;
                                                    break;

                                                case "rtu_tcp":
                                                    readDevices[Pos].ModbusMode = Device.ModbusModes.RTUOverTCP;
                                                    break;
                                            }
                                            break;

                                        case "ip":

                                            reader.Read();

                                            if (reader.Value.StartsWith("\r\n"))
                                                break;

                                            // An invalid address throws and ends reading with the
                                            // devices read so far.
                                            readDevices[Pos].IPAddress = IPAddress.Parse(reader.Value);
                                            break;

                                        case "port":

                                            reader.Read();

                                            if (!reader.Value.StartsWith("\r\n"))
                                                readDevices[Pos].TCPPort = Int32.Parse(reader.Value);

                                            Pos++;
                                            break;

                                    }
                                    break;
                            }
                        }

                        reader.Close();
                    }
                    catch { }
                }
            }

            return readDevices;
        }

        /// <summary>
        /// Creates the WintoolNET folder under LocalApplicationData on first use, then returns the
        /// path of app.config inside it. Both config readers call it on every read.
        /// </summary>
        private static string GetAppConfigPath()
        {
            string userProfile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            if (!Directory.Exists(userProfile + "\\WintoolNET"))
            {
                Directory.CreateDirectory(userProfile + "\\WintoolNET");
            }

            return userProfile + "\\WintoolNET\\app.config";
        }

        /// <summary>
        /// Stops all polling. Invoke blocks until the UI thread has grayed both indicators. The
        /// stop events are set before the aborts. Each step has its own try, so a thread that is
        /// null or already finished cannot skip the steps after it.
        /// </summary>
        public void ResetThreadsAndSemaphores()
        {

            this.Dispatcher.Invoke(new System.Action(() =>
            {
                statusBarRxStatus.Fill = (System.Windows.Media.Brush)Brushes.Gray;
                statusBarTxStatus.Fill = (System.Windows.Media.Brush)Brushes.Gray;
            }));

            try { threadStop.Set(); }
            catch { }

            try { tcpThreadStop.Set(); }
            catch { }

            try { QueryThread.Abort(); }
            catch { }

            try { DeviceSetup.SetupQueryThread.Abort(); }
            catch { }

            try { WintoolNET209.Measure.MeasureInitThread.Abort(); }
            catch { }

            try { initModemThread.Abort(); }
            catch { }

            try { closeModemThread.Abort(); }
            catch { }

        }
    }

}
