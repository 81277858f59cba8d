/*
 * Displays measurement texts of a metering device, one tab per register group, each tab a grid of
 * text cells, with bar charts for UPM209 harmonics. QueryMeasure starts a worker thread that, for
 * UPM209, reads configuration registers through the main window into _Device: model, version,
 * firmware, CT and PT values, wiring, options and register tables. It then builds the tabs on the
 * UI thread. A tab change stores the tab index in _Device and asks the parent window to query that
 * group, while SetValues, callable from any thread, parses each "label: value unit" text into its
 * cell. The static helpers turn raw register values into padded display strings and scale limits,
 * and the cell layout is shared: QueryMeasure creates CellsPerGroup cells per group in group
 * order, and SetValues computes its offsets the same way.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using WintoolNET209.DeviceTypes;
using Harmonics = WintoolNET209.DeviceTypes.UPM209.Harmonics;
using HarmonicsView = WintoolNET209.DeviceTypes.UPM209.HarmonicsView;


namespace WintoolNET209
{
    /// <summary>
    /// Logica di interazione per Measure.xaml
    /// </summary>
    public partial class Measure : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// The same object as _ParentWindow, cast to MainWindow in the constructor. It supplies
        /// ReadRegisters, the shared receive buffer and byte count, the main tab control, the COM
        /// port and the message flag used below.
        /// </summary>
        private MainWindow ParentMainWindow;
        /// <summary>
        /// Flat array of value cells, CellsPerGroup per register group in group order. It stays
        /// null until the UI step of QueryMeasure builds it, which is why SetDevice checks it
        /// before clearing cells.
        /// </summary>
        private TextBlock[] RegisterLabels;
        /// <summary>
        /// Harmonic bars indexed by [(int)Harmonics value, order 0 to 15]. The array is recreated
        /// by each QueryMeasure, and only the entries of charts actually built there get a
        /// Rectangle; Harmonics_SetValue resizes these.
        /// </summary>
        private Rectangle[,] harmonics;
        /// <summary>
        /// Plotting height in pixels of a harmonics chart with up to three rows. It is static, so
        /// it is shared by every Measure instance. It stays 0 until a UPM209 wiring code of 1 to 3
        /// has been read, and chart rows built from a 0 height are only 15 px high.
        /// </summary>
        private static int Harm_3Chart_FS = 0;
        /// <summary>
        /// Plotting height used when a chart has four rows, that is for currents with three CTs and
        /// the neutral. It is also static and 0 until a wiring code sets it.
        /// </summary>
        private static int Harm_4Chart_FS = 0;
        /// <summary>
        /// Standard heights: three rows of 125 px, or four smaller rows of 85 px when a fourth row
        /// is needed.
        /// </summary>
        private const int Harm_3Chart_FS_Standard = 125;
        private const int Harm_4Chart_FS_Standard = 85;
        // Label cells each group gets: room for the largest group, UPM307's 90 harmonics.
        private const int CellsPerGroup = 90;

        /// <summary>
        /// Grids of the "Coils" and "Device" tabs of an EnergyCounter device, published statically
        /// by QueryMeasure. They keep the last assigned grid until the next build for such a
        /// device.
        /// </summary>
        public static Grid OutOfRangeCoilGrid;
        public static Grid ECparamsGrid;
        

        /// <summary>
        /// Parent seen through its notification interface; tab changes are forwarded to its
        /// QueryDevice.
        /// </summary>
        IUserControlNotification _ParentWindow;

        /// <summary>
        /// Device whose measurements are shown. SetDevice sets it, and the worker thread, the UI
        /// build, SetValues and the tab handler all read it, so it must be set before any of them
        /// runs.
        /// </summary>
        internal Device _Device;
        /// <summary>
        /// Static handle to the last worker started by QueryMeasure, kept so that
        /// UserControl_Unloaded can abort it. A second call replaces the handle.
        /// </summary>
        public static Thread MeasureInitThread;

        #region CONSTRUCTOR
        /// <summary>
        /// Keeps the parent twice, once by interface and once as MainWindow. The cast throws
        /// InvalidCastException if the parent is any other IUserControlNotification.
        /// </summary>
        public Measure(IUserControlNotification ParentWindow)
        {
            this.InitializeComponent();

            _ParentWindow = ParentWindow;
            ParentMainWindow = (MainWindow)ParentWindow;
            
        
        }

        #endregion CONSTRUCTOR

        #region INTERFACE

        /// <summary>
        /// Switches the control to another device. Before the first QueryMeasure there are no
        /// cells, so only the device is stored. Afterwards every cell is reset to "." and the tab
        /// saved in the device is selected again.
        /// </summary>
        public void SetDevice(Device SettedDevice)
        {
            this._Device = SettedDevice;

            if (RegisterLabels != null)
            {
                // ResetDevice
                for (int i = 0; i < RegisterLabels.Length; i++)
                {
                    RegisterLabels[i].Text = ".";
                }

                // The handler is detached while the index is set, so this restore neither
                // overwrites MeasureTabIndex nor starts a query. It is attached again right after.
                tabControlGroups.SelectionChanged -= tabControlGroups_SelectionChanged;
                tabControlGroups.SelectedIndex = _Device.MeasureTabIndex;
                tabControlGroups.SelectionChanged += tabControlGroups_SelectionChanged;
            }
        }

        /// <summary>
        /// The single-argument overload does nothing; every value shown goes through the overload
        /// that also takes a register index.
        /// </summary>
        public void SetValues(string Value)
        {
        }
        /// <summary>
        /// Writes one measurement text into its cell. The work is marshalled to the UI thread with
        /// Dispatcher.Invoke, so a caller on a worker thread waits until the cell is written. Any
        /// exception inside, such as a text without ':' or without a space before the unit, is
        /// swallowed and leaves the cell as it was.
        /// </summary>
        public void SetValues(string Values, int RegisterIndex)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                try
                {

                    // Label is everything before the first ':', so a TIME value "hh:mm:ss" stays
                    // whole. For "V1N: 230.1 V" this gives Label "V1N", Value " 230.1" and Unit
                    // " V". Unit keeps its leading space, so label, value and unit can be joined
                    // without adding separators.
                    String Label = Values.Substring(0, Values.IndexOf(':'));
                    String Value = Values.Substring(Label.Length + 1);
                    // Cutting at the last space makes the unit the final space-separated word.
                    // With no space at all LastIndexOf gives -1, Substring throws, and the text is
                    // dropped by the catch below.
                    Value = Value.Substring(0, Value.LastIndexOf(' '));
                    // The unit is whatever follows the label, the ':' and the value, found from
                    // the lengths taken so far.
                    String Unit = Values.Substring(Label.Length + 1 + Value.Length);
                    String GroupName = "";
                    // GroupStart stays 0 and GroupName empty when no group contains RegisterIndex.
                    int GroupStart = 0;
                    int localRegisterIndex = 0;

                    // Check for harmonics
                    if (Label.Contains("-Ha"))
                    {
                        String HPhase = Label.Substring(0, Label.IndexOf("-"));
                        String HIndex = Label.Substring(Label.IndexOf("-Ha") + 3);

                        // A phase text that matches no case below falls back to V1N.
                        Harmonics harm_phase = Harmonics.V1N;

                        // Orders 0 to 9 make the label one character shorter, as in "V1N-Ha7"
                        // against "V1N-Ha12". One space before the value keeps values in the same
                        // column of the monospaced font.
                        if (int.Parse(HIndex) < 10)
                        {
                            Value = " " + Value;
                        }

                        switch (HPhase)
                        {
                            case "V1N":
                                harm_phase = Harmonics.V1N;
                                break;
                            case "V2N":
                                harm_phase = Harmonics.V2N;
                                break;
                            case "V3N":
                                harm_phase = Harmonics.V3N;
                                break;
                            case "V12":
                                harm_phase = Harmonics.V12;
                                break;
                            case "V23":
                                harm_phase = Harmonics.V23;
                                break;
                            case "V31":
                                harm_phase = Harmonics.V31;
                                break;
                            case "A1":
                                harm_phase = Harmonics.A1;
                                break;
                            case "A2":
                                harm_phase = Harmonics.A2;
                                break;
                            case "A3":
                                harm_phase = Harmonics.A3;
                                break;
                            case "AN":
                                harm_phase = Harmonics.AN;
                                break;
                        }

                        // The value must be a whole number. int.Parse accepts the leading spaces
                        // added above, but a text such as "12.5" throws, and the catch then skips
                        // the text cell as well. FormatString's "-Ha" branch produces whole
                        // numbers of this form.
                        Harmonics_SetValue(harm_phase, int.Parse(HIndex), int.Parse(Value));

                    }

                    // Each register group owns a fixed block of CellsPerGroup labels, in the same
                    // order in which QueryMeasure created the tabs. The matching group's position
                    // times CellsPerGroup is the offset of its first label. Example: a match in
                    // the third group gives offset 180. If no group contains RegisterIndex,
                    // GroupName stays empty and the offset grows to groups*CellsPerGroup.
                    for (int i = 0; i < _Device.ModbusRegisterGroups.Length; i++)
                    {
                        // Group ranges are inclusive at both ends, and the first group that
                        // contains the index is taken.
                        if ((RegisterIndex >= _Device.ModbusRegisterGroups[i].Start) && (RegisterIndex <= _Device.ModbusRegisterGroups[i].End))
                        {
                            GroupName = _Device.ModbusRegisterGroups[i].Name;
                            GroupStart = _Device.ModbusRegisterGroups[i].Start;
                            break;
                        }
                        // Each group that did not match moves the offset on by one block of
                        // CellsPerGroup cells.
                        localRegisterIndex += CellsPerGroup;
                    }

                    // RegisterIndex is reused here as the index within the group, not as the
                    // Modbus address. UPM209 cells follow its measurement layout: GetIndex returns
                    // -1 when the label is unknown or hidden, and then nothing is drawn, and Label
                    // is passed by ref and may come back changed. The other models' tables hold
                    // names of their own, so each register gets the cell of its place in its group.
                    if ((RegisterIndex = (_Device.Type == "UPM209") ? Classes.MeasurementParameter.GetIndex(ref Label, _Device, GroupName) : RegisterIndex - GroupStart) != -1)
                    {
                        // Example: in the second group, cell 4 within the group becomes 90 + 4 =
                        // 94 in RegisterLabels.
                        RegisterIndex += localRegisterIndex;
                        // Clearing first replaces the previous label, value and unit runs instead
                        // of appending to them.
                        RegisterLabels[RegisterIndex].Inlines.Clear();

                        // The monospaced font keeps the padded values aligned from cell to cell.
                        // It is loaded from the application's Fonts resource folder on every
                        // update.
                        FontFamily m_myfont = new FontFamily(new Uri("pack://application:,,,/WintoolNET209;component/Fonts/"), "./#Droid Sans Mono");

                        // case of system = single phase
                        if (_Device.wiringMode == Device.WiringMode.Phase1 && Label.Contains("SYS"))
                        {
                            Label = Label.Replace("SYS", "1");
                            Value = "  " + Value;
                        }

                        // Three runs in the same font: the label with ':', the value in bold, then
                        // the unit with its leading space.
                        RegisterLabels[RegisterIndex].Inlines.Add(new Run()
                        {
                            FontFamily = m_myfont,
                            Text = Label + ":"
                        });
                        RegisterLabels[RegisterIndex].Inlines.Add(new Run()
                        {
                            FontFamily = m_myfont,
                            FontWeight = FontWeights.Bold,
                            Text = Value
                        });
                        RegisterLabels[RegisterIndex].Inlines.Add(new Run()
                        {
                            FontFamily = m_myfont,
                            Text = Unit
                        });
                    }
                }
                catch
                {
                }})
                ,null
                );
        }

        /// <summary>
        /// Prefix that FormatString puts before the unit: none, "k" or "M".
        /// </summary>
        private enum Multiplier { None, K, M }

        /// <summary>
        /// Formats a raw value for names FormatString does not handle. Energy units are divided by
        /// 10 and everything else by 1000. The decimals then shrink as the whole part grows, so at
        /// least five digits are shown. Example: 230150 with "V" gives 230.15, a three-digit whole
        /// part, so "230.15 V". 123456 with "Wh" gives 12345.6, five digits, so it is rounded to
        /// "12346 Wh".
        /// </summary>
        public static string FormatShowedString(double SignalValue, string MeasureUnit)
        {
            string FormattedOutput = "";
            string FractionFormat = "";

            // pre scaler
            if ((MeasureUnit == "-") || (MeasureUnit == "%") )
                SignalValue /= 1000.0;
            else if ((MeasureUnit == "Wh") || (MeasureUnit == "VAh") || (MeasureUnit == "varh"))
                SignalValue /= 10.0;
            else
                SignalValue /= 1000.0;
            

            //Make fraction format
            double x = Math.Abs(Math.Floor(SignalValue)); // x is whole part
            // The digit count of the whole part picks the decimals: one digit gives four decimals,
            // four digits give one, five or more give none. Math.Abs of the floor counts a
            // negative value by its magnitude: -3.2 floors to -4, which is one digit.
            switch (x.ToString().Length)
            {
                case 1:
                    FormattedOutput = SignalValue.ToString("0.0000", CultureInfo.InvariantCulture);
                    break;
                case 2:
                    FormattedOutput = SignalValue.ToString("0.000", CultureInfo.InvariantCulture);
                    break;
                case 3:
                    FormattedOutput = SignalValue.ToString("0.00", CultureInfo.InvariantCulture);
                    break;
                case 4:
                    FormattedOutput = SignalValue.ToString("0.0", CultureInfo.InvariantCulture);
                    break;
                default:
                    FormattedOutput = SignalValue.ToString("0", CultureInfo.InvariantCulture);
                    break;
            }


            //Apply fraction format to output string
            if (FormattedOutput != "")
            {
                // Every case of the switch gives a non-empty string, so a space always separates
                // the number from the unit.
                FormattedOutput += " ";
                if (FractionFormat != "")
                {
                    FormattedOutput += FractionFormat;
                }
                // Unit "-" marks a value without unit and is left out, so the text then ends with
                // the separating space.
                if (MeasureUnit != "-")
                {
                    FormattedOutput += MeasureUnit;
                }
                
            }

            return FormattedOutput;
        }

        #endregion INTERFACE

        #region MEASURE
        /// <summary>
        /// Builds the measurement view for the current device on a new worker thread. For UPM209
        /// the worker first reads the configuration; for other types it goes straight to the UI
        /// step. The reads are ordered: model and firmware must be known before the CT values are
        /// translated, and the option register picks the register groups that the UI step turns
        /// into tabs. The UI step runs through Dispatcher.Invoke, so the worker waits until every
        /// tab exists.
        /// </summary>
        public void QueryMeasure(object sender, RoutedEventArgs e)
        {
            // The delegate ignores its parameter, and Start is called without one.
            MeasureInitThread = new Thread(new ParameterizedThreadStart(delegate(object param)
            {
                if (_Device.Type == "UPM209")
                {
                    // Register data is assembled big-endian into aux: the bytes 00 00 01 2C give
                    // 300.
                    long aux;

                    // Second value of each CT pair; it is only used for the neutral test below.
                    long[] CTvalue = new long[3];

                    // Reads four registers from 0x200A. Only the first four data bytes, taken from
                    // index 3 of the receive buffer, are used.
                    ParentMainWindow.ReadRegisters(_Device, 0x200A, 4, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                    // Each read is checked on its own. Without a reply the fields it would set
                    // keep their earlier values.
                    if (ParentMainWindow.ReceivedBytes > 0)
                    {
                        aux = 0;
                        for (int i1 = 0; i1 < 4; i1++)
                        {
                           aux = (aux << 8) + (int)ParentMainWindow.ReceivedData[3 + i1];
                        }
                        // Codes 1 to 15 set the model: codes divisible by 3 (3, 6, 9, 12, 15) give
                        // Model 0, all others Model 1. Example: code 6 is case 5, so Model 0, and
                        // code 4 is case 3, so Model 1. Codes outside 1 to 15 leave Model as it
                        // was.
                        if ((aux <= 15) && (aux >= 1))
                        {
                            switch (aux - 1)
                            {
                                case 0:
                                case 1:
                                case 3:
                                case 4:
                                case 6:
                                case 7:
                                case 9:
                                case 10:
                                case 12:
                                case 13:
                                    _Device.Model = 1;
                                    break;

                                case 2:
                                case 5:
                                case 8:
                                case 11:
                                case 14:
                                    _Device.Model = 0;
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Within the 1 to 15 range tested next, the int cast leaves the value
                        // unchanged.
                        aux = (int)aux;

                        // The same code picks the version: 1 to 9 give Basic, 10 to 15 Enhanced.
                        // Example: code 11 is case 10, so Enhanced. The version later decides
                        // whether harmonics tabs are shown.
                        if ((aux <= 15) && (aux >= 1))
                        {
                            switch (aux - 1)
                            {
                                case 0:
                                case 1:
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 8:
                                    _Device.options.version = Classes.Options.Version.Basic;
                                    break;

                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                case 14:
                                    _Device.options.version = Classes.Options.Version.Enhanced;
                                    break;
                            }
                        }


                    }

                    

                    // Two registers from 0x2006 form the firmware number. It is compared with 220
                    // when the CT values are translated, so it has to be read before that block.
                    ParentMainWindow.ReadRegisters(_Device, 0x2006, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                    if (ParentMainWindow.ReceivedBytes > 0)
                    {
                        aux = 0;
                        for (int i1 = 0; i1 < 4; i1++)
                        {
                            aux = (aux << 8) + (int)ParentMainWindow.ReceivedData[3 + i1];
                        }
                        _Device.fw_ver = (int)aux;
                    }


                    // Eighteen registers from 0x202C hold nine 32-bit values, value i1 at bytes 3
                    // + 4*i1 to 6 + 4*i1. Values 0, 2 and 4 go to CT[0..2] and 1, 3 and 5 to the
                    // local CTvalue array. Values 6 and 7 are the PT primary and secondary, and 8
                    // is the wiring code.
                    ParentMainWindow.ReadRegisters(_Device, 0x202C, 18, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                    if (ParentMainWindow.ReceivedBytes > 0)
                    {
                        for (int i1 = 0; i1 < 9; i1++)
                        {
                            aux = 0;
                            for (int i2 = 0; i2 < 4; i2++)
                            {
                                aux = (aux << 8) + (int)ParentMainWindow.ReceivedData[3 + i1 * 4 + i2];
                            }

                            switch (i1)
                            {
                                case 0:
                                case 2:
                                case 4:
                                    // Only on Model 0 are the three CT values translated, through
                                    // a table that depends on the firmware; values not in the
                                    // table pass through. Example: 3000 becomes 4200 below
                                    // firmware 220, while from 220 on 4000 becomes 4200 and 3000
                                    // is kept.
                                    if (_Device.Model == 0)
                                    {
                                        if (_Device.fw_ver < 220)
                                        {
                                            // A old firmware
                                            switch (aux)
                                            {
                                                case 70:
                                                    aux = 100;
                                                    break;
                                                case 500:
                                                    aux = 700;
                                                    break;
                                                case 3000:
                                                    aux = 4200;
                                                    break;
                                                case 25000:
                                                    aux = 35500;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // A new firmwares
                                            switch (aux)
                                            {
                                                case 500:
                                                    aux = 700;
                                                    break;
                                                case 4000:
                                                    aux = 4200;
                                                    break;
                                                case 20000:
                                                    aux = 35500;
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }

                            switch (i1)
                            {
                                case 0:
                                    _Device.CT[0] = aux;
                                    break;
                                case 1:
                                    CTvalue[0] = aux;
                                    break;
                                case 2:
                                    _Device.CT[1] = aux;
                                    break;
                                case 3:
                                    CTvalue[1] = aux;
                                    break;
                                case 4:
                                    _Device.CT[2] = aux;
                                    break;
                                case 5:
                                    CTvalue[2] = aux;
                                    break;
                                case 6:
                                    _Device.PT_Prim = aux;
                                    break;
                                case 7:
                                    _Device.PT_Sec = aux;
                                    break;
                                case 8:                                    
                                    // Wiring code 1 means three phases, four wires and three CTs,
                                    // 2 means three wires and two CTs, and 3 single phase. Each
                                    // also sets the static chart heights. Any other code leaves
                                    // both the wiring mode and the heights unchanged.
                                    switch (aux-1)
                                    {
                                        case 0:
                                            _Device.wiringMode = Device.WiringMode.Phase3_Wires4_CT3;
                                            Harm_3Chart_FS = Harm_3Chart_FS_Standard;
                                            Harm_4Chart_FS = Harm_4Chart_FS_Standard;                                            
                                            break;
                                        case 1:
                                            Harm_3Chart_FS = Harm_3Chart_FS_Standard;
                                            // With two CTs no chart has four rows, and
                                            // Harmonics_SetValue uses the four-row height only for
                                            // four-wire wiring. Both heights therefore get the
                                            // three-row value here.
                                            Harm_4Chart_FS = Harm_3Chart_FS_Standard;
                                            _Device.wiringMode = Device.WiringMode.Phase3_Wires3_CT2;
                                            break;
                                        case 2:
                                            Harm_3Chart_FS = Harm_3Chart_FS_Standard;
                                            Harm_4Chart_FS = Harm_4Chart_FS_Standard;
                                            _Device.wiringMode = Device.WiringMode.Phase1;
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }


                        // Neutral availability: Model 1 needs all three CT values and all three
                        // CTvalue entries equal, Model 0 only the CT values. Example: CT 100, 100,
                        // 100 with CTvalue 5, 5, 1 gives false on Model 1 but true on Model 0. The
                        // result decides whether the current chart gets a neutral row.
                        if (_Device.Model == 1)
                        {
                            if ((_Device.CT[0] == _Device.CT[1]) && (_Device.CT[0] == _Device.CT[2]) && (CTvalue[0] == CTvalue[1]) && (CTvalue[0] == CTvalue[2]))
                            {
                                _Device.NeutralAvailable = true;
                            }
                            else
                            {
                                _Device.NeutralAvailable = false;
                            }
                        }
                        else
                        {
                            if ((_Device.CT[0] == _Device.CT[1]) && (_Device.CT[0] == _Device.CT[2]))
                            {
                                _Device.NeutralAvailable = true;
                            }
                            else
                            {
                                _Device.NeutralAvailable = false;
                            }

                        }
                    }


                    // The option register at 0x2018 is a bit field: bits 0-1 demand mode, 2-3
                    // register tables and apparent counters, 4-5 THD and harmonics, 8-9 recording
                    // mode, 10-12 recording memory, 15 sign mode. Example: 0x0115 gives
                    // FixedSlide, the LC tables, THD, Basic recording, 512K and BitSign. A field
                    // value with no case keeps the previous setting.
                    ParentMainWindow.ReadRegisters(_Device, 0x2018, 2, ref ParentMainWindow.ReceivedData, ref ParentMainWindow.ReceivedBytes, 2);
                    if (ParentMainWindow.ReceivedBytes > 0)
                    {
                        
                        aux = 0;
                        for (int i1 = 0; i1 < 4; i1++)
                        {
                            aux = (aux << 8) + (int)ParentMainWindow.ReceivedData[3 + i1];
                        }

                        
                        switch ((aux & 3))
                        {
                            case 0:
                                _Device.options.demandMode = Classes.Options.DemandMode.Fixed;
                                break;
                            case 1:
                                _Device.options.demandMode = Classes.Options.DemandMode.FixedSlide;
                                break;
                            case 2:
                                _Device.options.demandMode = Classes.Options.DemandMode.FixedSlideDISync;
                                break;
                            case 3:
                                _Device.options.demandMode = Classes.Options.DemandMode.FixedDISync;
                                break;
                        }

                        // This field decides which register tables and groups the device uses, and
                        // so which tabs the UI step builds and how SetValues maps register
                        // indexes. Values 2 and 3 keep the current tables.
                        switch ((aux >> 2) & 3)
                        {
                            case 0:
                                // Register list, register groups and variable list are switched
                                // together, so the tabs built later and the indexes SetValues
                                // receives come from the same table set.
                                _Device.MBRegisters = DeviceTypes.UPM209.MBRegisters;
                                _Device.ModbusRegisterGroups = DeviceTypes.UPM209.ModbusRegisterGroups;
                                _Device.options.apparentCounters = Classes.Options.ApparentCounters.Total;
                                _Device.VariableList = DeviceTypes.UPM209.VariableList;
                                break;
                            case 1:
                                _Device.MBRegisters = DeviceTypes.UPM209.MBRegistersLC;
                                _Device.ModbusRegisterGroups = DeviceTypes.UPM209.ModbusRegisterGroupsLC;
                                _Device.options.apparentCounters = Classes.Options.ApparentCounters.SeparateLC;
                                _Device.VariableList = DeviceTypes.UPM209.VariableListLC;
                                break;
                        }



                        switch ((aux >> 4) & 3)
                        {
                            case 0:
                                _Device.options.thdHarmonics = Classes.Options.THDHarmonics.None;
                                break;
                            case 1:
                                _Device.options.thdHarmonics = Classes.Options.THDHarmonics.THD;
                                break;
                            case 2:
                                _Device.options.thdHarmonics = Classes.Options.THDHarmonics.THDHarmCosFi;
                                break;
                        }

                        switch ((aux >> 8) & 3)
                        {
                            case 0:
                                _Device.options.recordingMode = Classes.Options.RecordingMode.None;
                                break;
                            case 1:
                                _Device.options.recordingMode = Classes.Options.RecordingMode.Basic;
                                break;
                            case 2:
                                _Device.options.recordingMode = Classes.Options.RecordingMode.Extended;
                                break;
                        }

                        switch ((aux >> 10) & 7)
                        {
                            case 0:
                                _Device.options.recordingMemory = Classes.Options.RecordingMemory._512K;
                                break;
                            case 1:
                                _Device.options.recordingMemory = Classes.Options.RecordingMemory._1MB;
                                break;
                            case 2:
                                _Device.options.recordingMemory = Classes.Options.RecordingMemory._2MB;
                                break;
                            case 3:
                                _Device.options.recordingMemory = Classes.Options.RecordingMemory._4MB;
                                break;
                            case 4:
                                _Device.options.recordingMemory = Classes.Options.RecordingMemory._8MB;
                                break;
                        }

                        // Bit 15 alone selects the sign mode, so both cases are covered.
                        switch ((aux>>15)&1)
                        {
                            case 0:
                                _Device.options.signMode = Classes.Options.SignMode.BitSign;
                                break;
                            case 1:
                                _Device.options.signMode = Classes.Options.SignMode.TwosComplement;
                                break;
                        }
                    }

                    

                }

            // The UI step runs for every device type on the UI thread, after any UPM209 reads. An
            // exception while building is swallowed, leaving the tabs added up to that point.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                {
                    // Add pages and refresh device
                    // Insert TabGroup Headers
                    tabControlGroups.SelectionChanged -= tabControlGroups_SelectionChanged;
                    // The handler is detached so that clearing and refilling the tabs neither
                    // stores indexes nor starts queries. At the end QueryMeasure calls it once
                    // itself and then attaches it again.
                    tabControlGroups.Items.Clear();

                    try
                    {
                        // Running index of the next cell; after the group at position g it equals
                        // (g + 1) * CellsPerGroup.
                        int RegisterCount = 0;
                        // Number of chart rows, one per phase, on a harmonics tab; it stays 0 on
                        // other tabs.
                        int PhaseTabVPositionIndex;
                        // Chart geometry in pixels: the grid spans x 30 to 800, with 5 px kept
                        // free at the top and bottom of the plotting area. CTTab_StepY is the
                        // plotting height, taken per tab from the static heights.
                        int CTTab_Y1 = 5;
                        int CTTab_X2 = 800;
                        int CTTab_StepY = 0;
                        int CTTab_X1 = 30;
                        int CTTab_Y2 = 5;
                        int HarmChart_FS = 0;

                        // CellsPerGroup label cells per group, packed in group order. A cell's
                        // global index is group position * CellsPerGroup + cell. SetValues relies
                        // on this layout.
                        RegisterLabels = new TextBlock[_Device.ModbusRegisterGroups.Length * CellsPerGroup];

                        // Recreated on each build, so only the bars created for the charts below
                        // are non-null.
                        harmonics = new Rectangle[10, 16];

                        int TabItemIndex = 0;

                        // The array was just allocated, so with at least one group its first entry
                        // is null and the build runs. With no groups the index throws and the
                        // catch leaves the tab control empty.
                        if (RegisterLabels[0] == null)
                        {
                            foreach (ModbusRegisterGroup group in _Device.ModbusRegisterGroups)
                            {

                                TabItem tabItem = new TabItem();

                                // The header comes from a resource whose key is the group name, so
                                // its text can be translated. All matching below still uses
                                // group.Name.
                                tabItem.SetResourceReference(HeaderedContentControl.HeaderProperty, group.Name);
                                tabItem.Content = new Grid();
                                

                                tabControlGroups.Items.Add(tabItem);

                                Grid m_grid = tabItem.Content as Grid;

                                PhaseTabVPositionIndex = 0;

                                // Reset for every tab, so a tab that follows a harmonics tab
                                // starts without its row height.
                                HarmChart_FS = 0;

                                HarmonicsView HarmView = HarmonicsView.VLN;

                                Harmonics HarmIndex = Harmonics.V1N;

                                // A harmonics tab holds two overlaid grids, a table and a chart,
                                // both placed 25 px down to clear the radio buttons. Only one is
                                // visible at a time. The grid names contain "tableGrid" or
                                // "chartGrid", which is how rbViewSelection_Checked finds them.
                                // Only UPM209's "Harm VLN/VLL/A" groups are built this way; other
                                // models' harmonics groups are plain groups.
                                if (_Device.Type == "UPM209" && group.Name.Contains("Harm"))
                                {
                                    // Both buttons share the tab's grid as parent. WPF makes radio
                                    // buttons with the same parent and no GroupName exclusive, so
                                    // checking one unchecks the other.
                                    RadioButton tableViewRB = new RadioButton()
                                    {
                                        Name = "rbTableView",
                                        IsChecked = true,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Margin = new Thickness(5, 5, 0, 0)
                                    };

                                    tableViewRB.SetResourceReference(ContentControl.ContentProperty, "rbTable");
                                    // The handler looks up the grids by name in the currently
                                    // selected tab, which is the tab holding the clicked button.
                                    tableViewRB.Checked += rbViewSelection_Checked;
                                    m_grid.Children.Add(tableViewRB);

                                    

                                    RadioButton chartViewRB = new RadioButton()
                                    {
                                        Name = "rbChartView",
                                        IsChecked = false,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Margin = new Thickness(80, 5, 0, 0)
                                    };

                                    chartViewRB.SetResourceReference(ContentControl.ContentProperty, "rbChart");
                                    chartViewRB.Checked += rbViewSelection_Checked;
                                    m_grid.Children.Add(chartViewRB);


                                    // The names include the tab position to keep them distinct.
                                    // rbViewSelection_Checked only tests whether they contain
                                    // "tableGrid" or "chartGrid".
                                    Grid tableGrid = new Grid()
                                    {
                                        Name = "tableGrid" + TabItemIndex.ToString(),
                                        Margin = new Thickness(0,25,0,0)
                                    };
                                    m_grid.Children.Add(tableGrid);

                                    // The chart starts hidden, matching the table button that
                                    // starts checked.
                                    Grid chartGrid = new Grid()
                                    {
                                        Name = "chartGrid" + TabItemIndex.ToString(),
                                        Margin = new Thickness(0, 25, 0, 0),
                                        Visibility = System.Windows.Visibility.Hidden
                                    };
                                    m_grid.Children.Add(chartGrid);


                                    // From here on the value cells go into the table grid, not
                                    // directly into the tab.
                                    m_grid = tableGrid;

                                    // The text five characters after "Harm" is the view: "Harm
                                    // VLN" gives "VLN" and "Harm A" gives "A". Any other text
                                    // leaves PhaseTabVPositionIndex at 0, so the chart gets no
                                    // rows.
                                    switch (group.Name.Substring(group.Name.IndexOf("Harm") + 5))
                                    {
                                        case "VLN":
                                            PhaseTabVPositionIndex = 3;
                                            HarmView = HarmonicsView.VLN;
                                            break;
                                        case "VLL":
                                            PhaseTabVPositionIndex = 3;
                                            HarmView = HarmonicsView.VLL;
                                            break;
                                        case "A":
                                            // Rows of the current chart: two (A1 and A3) with two
                                            // CTs, four with the neutral, three otherwise.
                                            if (_Device.wiringMode == Device.WiringMode.Phase3_Wires3_CT2)
                                            {
                                                PhaseTabVPositionIndex = 2;
                                            }
                                            else
                                            {
                                                if (_Device.NeutralAvailable)
                                                {
                                                    PhaseTabVPositionIndex = 4;
                                                }
                                                else
                                                {
                                                    PhaseTabVPositionIndex = 3;
                                                }
                                            }                                    
                                            HarmView = HarmonicsView.A;
                                            break;
                                    }

                                    // Single-phase wiring overrides every harmonics tab to one
                                    // row, whatever the view.
                                    if (_Device.wiringMode == Device.WiringMode.Phase1)
                                    {
                                        PhaseTabVPositionIndex = 1;
                                    }
                                    

                                    

                                    // CTTab_StepY is the plotting height and HarmChart_FS the row
                                    // height, 15 px more for the order numbers under the axis.
                                    // Example: three rows with the standard 125 px give rows of
                                    // 140 px, and four rows give 100 px.
                                    switch (PhaseTabVPositionIndex)
                                    {
                                        case 1:
                                        case 2:
                                        case 3:
                                            HarmChart_FS = Harm_3Chart_FS + 15;
                                            CTTab_StepY = Harm_3Chart_FS;
                                            break;
                                        case 4:
                                            HarmChart_FS = Harm_4Chart_FS + 15;
                                            CTTab_StepY = Harm_4Chart_FS;
                                            break;
                                    }

                                    // Each phase takes two grid rows: a 25 px spacer, then its
                                    // chart at row i*2+1. The phase label gets a -20 top margin,
                                    // which moves it up towards the spacer.
                                    for (int i = 0; i < PhaseTabVPositionIndex; i++)
                                    {
                                        RowDefinition row = new RowDefinition()
                                        {
                                            Height = new GridLength(25)
                                        };
                                        chartGrid.RowDefinitions.Add(row);

                                        row = new RowDefinition()
                                        {
                                            Height = new GridLength(HarmChart_FS)
                                        };
                                        chartGrid.RowDefinitions.Add(row);

                                        //Insert Labels for phases
                                        {
                                            Label lb = new Label();

                                            // The label text and HarmIndex follow the view and the
                                            // row. HarmIndex picks which bars of the harmonics
                                            // array this row owns and its colour: red for phase 1,
                                            // orange for 2, blue for 3 and black for the neutral.
                                            switch (HarmView)
                                            {
                                                case HarmonicsView.VLN:
                                                    lb.Content = "V" + (i + 1) + "N,%";
                                                    switch (i)
                                                    {
                                                        case 0: HarmIndex = Harmonics.V1N; break;
                                                        case 1: HarmIndex = Harmonics.V2N; break;
                                                        case 2: HarmIndex = Harmonics.V3N; break;
                                                    }
                                                    break;

                                                case HarmonicsView.A:
                                                    // With two rows the second current row is A3,
                                                    // matching the two CTs.
                                                    if (PhaseTabVPositionIndex == 2)
                                                    {                                                        
                                                        switch (i)
                                                        {
                                                            case 0: HarmIndex = Harmonics.A1; lb.Content = "A1,%"; break;
                                                            case 1: HarmIndex = Harmonics.A3; lb.Content = "A3,%"; break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lb.Content = "A" + (i + 1) + ",%";
                                                        switch (i)
                                                        {
                                                            case 0: HarmIndex = Harmonics.A1; break;
                                                            case 1: HarmIndex = Harmonics.A2; break;
                                                            case 2: HarmIndex = Harmonics.A3; break;
                                                            case 3: lb.Content = "AN,%";HarmIndex = Harmonics.AN; break;
                                                        }                                                        
                                                    }
                                                    break;                                                

                                                case HarmonicsView.VLL:
                                                    switch (i)
                                                    {
                                                        case 0: lb.Content = "V12,%"; HarmIndex = Harmonics.V12; break;
                                                        case 1: lb.Content = "V23,%"; HarmIndex = Harmonics.V23; break;
                                                        case 2: lb.Content = "V31,%"; HarmIndex = Harmonics.V31; break;
                                                    }
                                                    break;
                                            }

                                            switch (HarmIndex)
                                            {
                                                case Harmonics.V1N:
                                                case Harmonics.V12:
                                                case Harmonics.A1:
                                                    lb.Foreground = System.Windows.Media.Brushes.Red;
                                                    break;
                                                case Harmonics.V2N:
                                                case Harmonics.V23:
                                                case Harmonics.A2:
                                                    lb.Foreground = System.Windows.Media.Brushes.Orange;
                                                    break;
                                                case Harmonics.V3N:
                                                case Harmonics.V31:
                                                case Harmonics.A3:
                                                    lb.Foreground = System.Windows.Media.Brushes.Blue;
                                                    break;
                                                case Harmonics.AN:
                                                    lb.Foreground = System.Windows.Media.Brushes.Black;
                                                    break;
                                            }

                                            lb.FontWeight = FontWeights.Bold;
                                            lb.VerticalAlignment = VerticalAlignment.Top;
                                            lb.HorizontalAlignment = HorizontalAlignment.Left;
                                            lb.Margin = new Thickness(30, -20, 0, 0);
                                            Grid.SetRow(lb, i * 2 + 1);
                                            chartGrid.Children.Add(lb);
                                        }

                                        //Insert Vertical Lines

                                        for (int j = 0; j < 18; j++)
                                        {
                                            // Eighteen vertical lines at x = 30 + j*770/17 in
                                            // integer pixels: 30, 75, 120 and so on up to 800.
                                            // They run from y 5 to StepY - 5, which is 5 to 120
                                            // for a 125 px chart.
                                            Line l = new Line()
                                            {
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Stroke = System.Windows.Media.Brushes.Black,
                                                StrokeThickness = 1,
                                                X1 = (CTTab_X1 + j * (CTTab_X2 - CTTab_X1) / (15 + 2)),
                                                Y1 = CTTab_Y1,
                                                X2 = (CTTab_X1 + j * (CTTab_X2 - CTTab_X1) / (15 + 2)),
                                                Y2 = (CTTab_StepY - CTTab_Y2)
                                            };

                                            if ((j >= 1) && (j <= 16))
                                            {
                                                Label lb = new Label()
                                                {
                                                    HorizontalAlignment = HorizontalAlignment.Left,
                                                    VerticalAlignment = VerticalAlignment.Top
                                                };

                                                // The order number is moved 10 px left of its line
                                                // and placed at StepY - 10, under the plotting area.
                                                lb.Margin = new Thickness((l.X1 - 10), (CTTab_StepY - CTTab_Y2 - CTTab_Y1), 0, 0);
                                                lb.Content = (j - 1).ToString();
                                                Grid.SetRow(lb, i * 2 + 1);
                                                chartGrid.Children.Add(lb);

                                                harmonics[(int)HarmIndex, j - 1] = new Rectangle();
                                                // Bar width is 770/17/2 - 5 in integer arithmetic:
                                                // 45 / 2 = 22, minus 5, so 17 px.
                                                harmonics[(int)HarmIndex, j - 1].Width = ((CTTab_X2 - CTTab_X1) / (15 + 2) / 2 - 5);
                                                switch (HarmIndex)
                                                {
                                                    case Harmonics.V1N:
                                                    case Harmonics.V12:
                                                    case Harmonics.A1:
                                                        harmonics[(int)HarmIndex, j - 1].Fill = System.Windows.Media.Brushes.Red;
                                                        break;
                                                    case Harmonics.V2N:
                                                    case Harmonics.V23:
                                                    case Harmonics.A2:
                                                        harmonics[(int)HarmIndex, j - 1].Fill = System.Windows.Media.Brushes.Orange;
                                                        break;
                                                    case Harmonics.V3N:
                                                    case Harmonics.V31:
                                                    case Harmonics.A3:
                                                        harmonics[(int)HarmIndex, j - 1].Fill = System.Windows.Media.Brushes.Blue;
                                                        break;
                                                    case Harmonics.AN:
                                                        harmonics[(int)HarmIndex, j - 1].Fill = System.Windows.Media.Brushes.Black;
                                                        break;
                                                }

                                                // Bars are bottom-aligned, with the right edge 1 px
                                                // left of line j. The bottom margin HarmChart_FS -
                                                // StepY + 6 = 21 px puts the base at StepY - 6, one
                                                // pixel above the 0 line at StepY - 5.
                                                harmonics[(int)HarmIndex, j - 1].Margin = new Thickness(l.X1 - harmonics[(int)HarmIndex, j - 1].Width - 1, 0, 0, (HarmChart_FS-CTTab_StepY+CTTab_Y2+1));
                                                harmonics[(int)HarmIndex, j - 1].VerticalAlignment = VerticalAlignment.Bottom;
                                                harmonics[(int)HarmIndex, j - 1].HorizontalAlignment = HorizontalAlignment.Left;
                                                // Canvas.ZIndexProperty is the Panel.ZIndex
                                                // property, so the grid draws the bars above the
                                                // lines added to the same row.
                                                harmonics[(int)HarmIndex, j - 1].SetValue(Canvas.ZIndexProperty, 1);

                                                // Each bar starts with no height and the tooltip
                                                // "0%".
                                                Harmonics_SetValue(HarmIndex, j - 1, 0);

                                                Grid.SetRow(harmonics[(int)HarmIndex, j - 1], i * 2 + 1);
                                                chartGrid.Children.Add(harmonics[(int)HarmIndex, j - 1]);
                                            }


                                            Grid.SetRow(l, i * 2 + 1);
                                            chartGrid.Children.Add(l);

                                        }

                                        // Horizontal lines on a log scale at y = (StepY - 5) -
                                        // log10(j*10) * (StepY - 10) / 2. With StepY 125, 10% lies
                                        // at 62.5, 50% at about 22.3 and 100% at 5, the top. j = 0
                                        // draws the base line at 120, where log10 of 1% lands.
                                        for (int j = 10; j >= 0; j--)
                                        {
                                            Line l = new Line()
                                            {
                                                VerticalAlignment = VerticalAlignment.Top,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Stroke = System.Windows.Media.Brushes.Black,
                                                StrokeThickness = 1,
                                                X1 = CTTab_X1
                                            };
                                                if (j != 0)
                                                {
                                                    l.Y1 = (float)(CTTab_StepY - CTTab_Y2) - (Math.Log(j * 10, 10) * (CTTab_StepY - CTTab_Y2 - CTTab_Y1) / (2));
                                                }
                                                else
                                                {
                                                    l.Y1 = (CTTab_StepY - CTTab_Y2);
                                                }
                                            l.X2 = CTTab_X2;
                                            l.Y2 = l.Y1;


                                            // Only the 10, 50 and 100 lines get a label, drawn at
                                            // the left edge and moved 13 px up to sit on the line.
                                            switch (j)
                                            {
                                                case 1:
                                                case 5:
                                                case 10:
                                                    Label lb = new Label()
                                                    {
                                                        HorizontalAlignment = HorizontalAlignment.Left,
                                                        VerticalAlignment = VerticalAlignment.Top
                                                    };

                                                    lb.Margin = new Thickness(0, (l.Y1 - 13), 0, 0);
                                                    lb.Content = (j * 10).ToString();
                                                    Grid.SetRow(lb, i * 2 + 1);
                                                    chartGrid.Children.Add(lb);
                                                    break;
                                            }


                                            Grid.SetRow(l, i * 2 + 1);
                                            chartGrid.Children.Add(l);

                                        }


                                    }

                                    // A final auto-height row closes the chart grid.
                                    RowDefinition rowAux = new RowDefinition()
                                    {
                                        Height = GridLength.Auto
                                    };
                                    chartGrid.RowDefinitions.Add(rowAux);

                                    // Harmonics tabs are shown only on Enhanced devices with the
                                    // THDHarmCosFi option. Then VLN is hidden for two-CT wiring
                                    // and VLL for single phase, and the "A" tab matches no case
                                    // and stays visible. Collapsed tabs still exist, so tab
                                    // positions keep matching group positions.
                                    if (_Device.options.version == Classes.Options.Version.Enhanced)
                                    {
                                        if (_Device.options.thdHarmonics == Classes.Options.THDHarmonics.THDHarmCosFi)
                                        {
                                            switch (group.Name.Substring(group.Name.IndexOf("Harm") + 5))
                                            {
                                                case "VLN":
                                                    if (_Device.wiringMode == Device.WiringMode.Phase3_Wires3_CT2)
                                                    {
                                                        tabItem.Visibility = System.Windows.Visibility.Collapsed;
                                                    }
                                                    else
                                                    {
                                                        tabItem.Visibility = System.Windows.Visibility.Visible;
                                                    }
                                                    break;
                                                case "VLL":
                                                    if (_Device.wiringMode == Device.WiringMode.Phase1)
                                                    {
                                                        tabItem.Visibility = System.Windows.Visibility.Collapsed;
                                                    }
                                                    else
                                                    {
                                                        tabItem.Visibility = System.Windows.Visibility.Visible;
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            tabItem.Visibility = System.Windows.Visibility.Collapsed;
                                        }
                                    }
                                    else
                                    {
                                        // Basic devices hide every UPM209 harmonics tab, though
                                        // its cells and charts are still built.
                                        tabItem.Visibility = System.Windows.Visibility.Collapsed;
                                    }

                                }

                                // These grids are exposed statically for use outside this control.
                                // They are matched by the group name, not by the translated header.
                                if (_Device.Type == "EnergyCounter")
                                {
                                    if (group.Name == "Device")
                                    {
                                        ECparamsGrid = m_grid;
                                    }else if (group.Name == "Coils")
                                    {
                                        OutOfRangeCoilGrid = m_grid;
                                    }
                                }


                                // "Device Info" uses three columns of 275 px because its texts are
                                // longer. Every other group uses four columns of 205 px. Both
                                // always create exactly CellsPerGroup cells so that the group
                                // offsets in SetValues stay valid. Each cell overlaps its
                                // neighbour by 5 px so that the borders touch.
                                if (group.Name == "Device Info")
                                {
                                    // Cell i goes to column i % 3 and row i / 3, so cell 7 sits at
                                    // x 275, y 50. The 90 cells fill 30 rows, and every odd row is
                                    // shaded light gray.
                                    for (int i = 0; i < CellsPerGroup; i++)
                                    {
                                        Grid tempGrid = new Grid()
                                        {
                                            VerticalAlignment = VerticalAlignment.Top,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            Margin = new Thickness(275 * (i % 3), 25 * (i / 3), 0, 0),
                                            Height = 25,
                                            Width = 280
                                        };
                                        Border border = new Border()
                                        {
                                            BorderThickness = new Thickness(0.5),
                                            BorderBrush = System.Windows.Media.Brushes.Black
                                        };
                                        if (((i / 3) % 2) == 1)
                                        {
                                            tempGrid.Background = System.Windows.Media.Brushes.LightGray;
                                        }
                                        else
                                        {
                                            tempGrid.Background = System.Windows.Media.Brushes.White;
                                        }
                                        tempGrid.ShowGridLines = true;
                                        m_grid.Children.Add(tempGrid);
                                        tempGrid.Children.Add(border);

                                        // RegisterCount equals group position * CellsPerGroup + i
                                        // here, the index SetValues computes for this cell.
                                        RegisterLabels[RegisterCount] = new TextBlock()
                                        {
                                            Margin = new Thickness(2, 4, 0, 0)
                                        };

                                        tempGrid.Children.Add(RegisterLabels[RegisterCount]);

                                        RegisterCount++;
                                    }
                                }
                                else
                                {
                                    // Cell i goes to column i % 4 and row i / 4, so cell 7 sits at
                                    // x 615, y 25 on a gray row. The 90 cells fill 22 full rows
                                    // plus two cells of a 23rd.
                                    for (int i = 0; i < CellsPerGroup; i++)
                                    {
                                        Grid tempGrid = new Grid()
                                        {
                                            VerticalAlignment = VerticalAlignment.Top,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            Margin = new Thickness(205 * (i % 4), 25 * (i / 4), 0, 0),
                                            Height = 25,
                                            Width = 210
                                        };
                                        Border border = new Border()
                                        {
                                            BorderThickness = new Thickness(0.5),
                                            BorderBrush = System.Windows.Media.Brushes.Black
                                        };
                                        if (((i / 4) % 2) == 1)
                                        {
                                            tempGrid.Background = System.Windows.Media.Brushes.LightGray;
                                        }
                                        else
                                        {
                                            tempGrid.Background = System.Windows.Media.Brushes.White;
                                        }
                                        tempGrid.ShowGridLines = true;
                                        m_grid.Children.Add(tempGrid);
                                        tempGrid.Children.Add(border);

                                        RegisterLabels[RegisterCount] = new TextBlock()
                                        {
                                            Margin = new Thickness(2, 4, 0, 0)
                                        };

                                        tempGrid.Children.Add(RegisterLabels[RegisterCount]);

                                        RegisterCount++;
                                    }
                                }

                                // Some models disable tabs the device cannot serve. A disabled tab
                                // stays in place, so the tab indexes are unchanged.
                                switch (_Device.Type)
                                {
                                    case "UPM310":
                                    case "UPM3060":
                                    case "UPM315":
                                    case "UPM3080":
                                        // For these models a group marked EnhancedOnly is disabled
                                        // when UPM315.IsEnhancedAvailable reports false for the
                                        // device flags.
                                        if ((group.RegisterAvailability == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) && (DeviceTypes.UPM315.IsEnhancedAvailable(_Device.Flags) == false))
                                        {
                                            tabItem.IsEnabled = false;
                                        }
                                        break;
                                    case "UPM3100":
                                        // For UPM3100, bit 6 of Flags decides the "Harmonics A
                                        // NEUTRAL" tab: Flags 0x40 keeps it enabled, 0x00 disables
                                        // it.
                                        if (((_Device.Flags >> 6) & 0x01) == 0x00)
                                        {
                                            // neutral not available
                                            if (group.Name == "Harmonics A NEUTRAL")
                                            {
                                                tabItem.IsEnabled = false;
                                            }
                                        }
                                        break;
                                }

                                // Counts the tabs built; the count goes into the chart grid names.
                                TabItemIndex++;

 
                            } // ModbusRegister Groups

                        }

                        // Restores the saved tab, then calls the handler directly with a null
                        // sender so it queries that tab without rewriting MeasureTabIndex.
                        tabControlGroups.SelectedIndex = _Device.MeasureTabIndex;

                        tabControlGroups_SelectionChanged(null, null);
                        tabControlGroups.SelectionChanged += tabControlGroups_SelectionChanged;
                    }
                    catch
                    {
                    }
                }
            }), null
            );
        })); // Thread delegate      

            MeasureInitThread.Start();
        
        } // QueryMeasure

        /// <summary>
        /// Shows either the table grid or the chart grid of the selected tab, depending on which
        /// radio button was checked, and hides the other.
        /// </summary>
        private void rbViewSelection_Checked(object sender, RoutedEventArgs e)
        {
                // The clicked button can only sit on the selected tab, so its grids are looked up
                // there.
                TabItem tabItem = (tabControlGroups.Items[tabControlGroups.SelectedIndex] as TabItem);
                Grid grid = (tabItem.Content as Grid);
                foreach (object item in grid.Children)
                {
                    if (item is Grid)
                    {
                        if ((item as Grid).Name.Contains("tableGrid"))
                        {
                            if ((sender as RadioButton).Name == "rbTableView")
                            {
                                (item as Grid).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as Grid).Visibility = Visibility.Hidden;
                            }
                        }
                        else if ((item as Grid).Name.Contains("chartGrid"))
                        {
                            if ((sender as RadioButton).Name == "rbChartView")
                            {
                                (item as Grid).Visibility = Visibility.Visible;
                            }
                            else
                            {
                                (item as Grid).Visibility = Visibility.Hidden;
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Sets one harmonic bar from a percentage, on the same log scale as the chart lines:
        /// height = log10(Value) * (FS - 10) / 2. FS follows the rule used for the rows, the
        /// four-row height only for currents with four-wire, three-CT wiring and the neutral.
        /// Example with FS 125: 10% gives 57.5 px, 100% gives 115 px and 1% gives 0.
        /// </summary>
        void Harmonics_SetValue(Harmonics harm_phase, int harm_index, int Value)
        {
            int ChartFSglobal = 0;
            switch (harm_phase)
            {
                case Harmonics.A1:
                case Harmonics.A2:
                case Harmonics.A3:
                case Harmonics.AN:
                    // Only 4-wire wiring with three CTs and the neutral available uses the
                    // smaller 4-chart height for currents. This matches the row heights chosen
                    // when the chart was built.
                    if ((_Device.wiringMode == Device.WiringMode.Phase3_Wires4_CT3) && _Device.NeutralAvailable)
                    {
                        ChartFSglobal = Harm_4Chart_FS;
                    }
                    else
                    {
                        ChartFSglobal = Harm_3Chart_FS;
                    }
                    break;
                default:
                    ChartFSglobal = Harm_3Chart_FS;
                    break;
            }


            // Values above 100 are drawn at full height, so 150 becomes 100 and the tooltip then
            // reads "100%".
            if (Value > 100) Value = 100;
            
            // log10(0) is negative infinity, so zero is set to height 0 directly.
            if (Value != 0)
            {
                harmonics[(int)harm_phase, harm_index].Height = (Math.Log(Value, 10) * (ChartFSglobal - 10) / 2);
            }
            else
            {
                harmonics[(int)harm_phase, harm_index].Height = 0;
            }
            harmonics[(int)harm_phase, harm_index].ToolTip = Value + "%";
        }

        #endregion MEASURE

        #region CALLBACKS

        /// <summary>
        /// Runs when the user changes tab, and once from QueryMeasure. It resets the parent's
        /// threads, stores the new tab index and, while the main window shows the Measure tab, asks
        /// the parent to query the group of the selected tab. Any exception is swallowed.
        /// </summary>
        void tabControlGroups_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // e is null on the direct call from QueryMeasure.
            if (e != null)
            {
                // SelectionChanged is a bubbling routed event; marking it handled keeps it from
                // reaching selection handlers of enclosing elements.
                e.Handled = true;
            }

            this.Cursor = Cursors.Arrow;

            // The parent's threads and semaphores are reset on every call, before the checks
            // below, even when no new query follows.
            ParentMainWindow.ResetThreadsAndSemaphores();

            try
            {
                // Only a real selection change stores the index; the direct call passes a null
                // sender.
                if (sender != null)
                {
                    _Device.MeasureTabIndex = tabControlGroups.SelectedIndex;
                }

                // Queries start only while the selected item of the main tab control is the
                // TabItem named "tabItemMeasure".
                if ((ParentMainWindow.tabControlMain.SelectedItem as TabItem).Name == "tabItemMeasure")
                {

                    // Serial modes need the COM port open; Modbus TCP and RTU over TCP skip this
                    // check.
                    if (_Device.ModbusMode != Device.ModbusModes.MODBUSTCP && _Device.ModbusMode != Device.ModbusModes.RTUOverTCP)
                    {
                        if (ParentMainWindow._COMPort.IsOpen == false)
                        {
                            // The closed-port message appears only while the parent's flag is
                            // false, and the flag is set first, so repeated tab changes show it
                            // once.
                            if (ParentMainWindow.SerialPortClosedMessageShowed == false)
                            {
                                ParentMainWindow.SerialPortClosedMessageShowed = true;
                                MessageBox.Show(this.FindResource("messageSerialPortClosed").ToString());
                            }
                            return;
                        }
                    }
                    
                    // The selected tab index is passed as the group index. That holds because tabs
                    // are built one per group in order, collapsed and disabled ones included.
                    _ParentWindow.QueryDevice(_Device, tabControlGroups.SelectedIndex);
                }
            }
            catch
            {

            }


        }

        /// <summary>
        /// Stops both worker threads when the control is unloaded. Each Abort has its own try, so a
        /// failure of the first, for example a thread field that is still null, does not skip the
        /// second.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow.QueryThread.Abort();
            }
            catch
            {
            }
            try
            {
                MeasureInitThread.Abort();
            }
            catch
            {
            }
        }



        #endregion CALLBACKS

        /// <summary>
        /// Lower scale limit for a parameter name, chosen by substring. "F" gives 45 and names
        /// containing "DMD" give 0. Current, power, power factor and TAN names give -FullScale, a
        /// range symmetric around zero, and everything else gives 0. Example: "PSYS" with FullScale
        /// 87000 gives -87000.
        /// </summary>
        public static double GetLowLimit(Device dev, string Parameter, double FullScale)
        {
            double LowLimit = 0;

            // Frequency is matched by exact name, and its 45 pairs with the 65 of GetFullScale.
            if (Parameter == "F")
            {
                return 45;
            }

            // Remove data relative to vector
            if (Parameter.Contains("DMD"))
            {
                // DEMAND
                return 0;
            }
            else if (
                Parameter.Contains("A1") || 
                Parameter.Contains("A2") || 
                Parameter.Contains("A3") || 
                Parameter.Contains("ASYS") || 
                Parameter.Contains("AN") ||
                Parameter.Contains("P1") || 
                Parameter.Contains("S1") || 
                Parameter.Contains("Q1") ||
                Parameter.Contains("P2") || 
                Parameter.Contains("S2") || 
                Parameter.Contains("Q2") ||
                Parameter.Contains("P3") || 
                Parameter.Contains("S3") || 
                Parameter.Contains("Q3") ||
                Parameter.Contains("PSYS") || 
                Parameter.Contains("SSYS") || 
                Parameter.Contains("QSYS")||
                Parameter.Contains("TPF") ||
                Parameter.Contains("DPF") ||
                Parameter.Contains("TAN")
                )
            {
                // Reached only for names without "DMD", since demand names return 0 first even
                // when they contain one of these substrings.
                return -FullScale;
            }

            return LowLimit;
        }

        /// <summary>
        /// Upper scale for a parameter name, from the device's CT and PT values. The branches are
        /// tested in order by substring, so the order matters: a name containing both "THD" and
        /// "V1N" gets 500, and "TAN" is tested before "AN", which it contains. Names that match
        /// nothing get 0, and "PHORD" gets -1.
        /// </summary>
        public static double GetFullScale(Device _Device, string Parameter)
        {
            double FullScale = 0;
            double V_FullScale = 0;
            double Vscaler = 0;


            // Largest of the three CT values, used for system current and system power.
            long I_FullScale = 0; // system @ CT[0]
            for (int i = 0; i < 3; i++)
            {
                if (_Device.CT[i] > I_FullScale)
                {
                    I_FullScale = _Device.CT[i];
                }
            }

            // PT 1 to 1 gives a voltage full scale of 290 with factor 1, so phase voltages reach
            // 290 and line voltages 502.28. Any other ratio uses the PT primary with a 1.2 factor:
            // PT 400/100 gives 480 for phase voltages and about 831 for line voltages.
            if ((_Device.PT_Prim == 1) && (_Device.PT_Sec == 1))
            {
                V_FullScale = 290;
                Vscaler = 1;
            } else {
                V_FullScale = _Device.PT_Prim;
                Vscaler = 1.2;
            }

            // Remove data relative to vector
            if (Parameter.Contains("THD") == true)
            {
                // THD percentages get 500 and TAN 99.99, the largest value FormatString shows
                // before its dashes.
                FullScale = 500;
            }
            else if (Parameter.Contains("TAN") == true)
            {
                FullScale = 99.99;
            }
            else if (Parameter == "F")
            {
                FullScale = 65;
            }
            else if (Parameter == "PHORD")
            {
                FullScale = -1;
            }
            else if ((Parameter.Contains("V1N") == true) || (Parameter.Contains("V2N") == true) || (Parameter.Contains("V3N") == true))
            {
                FullScale = V_FullScale * Vscaler;
            }
            else if ((Parameter.Contains("V12") == true) || (Parameter.Contains("V23") == true) || (Parameter.Contains("V31") == true) || (Parameter.Contains("VSYS") == true))
            {
                FullScale = V_FullScale * 1.732 * Vscaler;
            }
            else if ((Parameter.Contains("A1") == true) || (Parameter.Contains("AN") == true))
            {
                // Currents get 1.2 times their CT value, so CT 100 gives 120. A1 and AN share
                // CT[0].
                FullScale = _Device.CT[0] * 1.2;
            }
            else if (Parameter.Contains("A2") == true)
            {
                FullScale = _Device.CT[1] * 1.2;
            }
            else if (Parameter.Contains("A3") == true)
            {
                FullScale = _Device.CT[2] * 1.2;
            }
            else if (Parameter.Contains("ASYS") == true)
            {
                FullScale = I_FullScale * 1.2;
            }
            else if (Parameter.Contains("P1") || Parameter.Contains("S1") || Parameter.Contains("Q1") || Parameter.Contains("kWh1") || Parameter.Contains("kVAh1") || Parameter.Contains("kvarh1"))
            {
                // Phase power and energy use the voltage full scale times the CT, without the
                // voltage factor: PT 1/1 and CT 5 give 290 * 5 = 1450.
                FullScale = V_FullScale * _Device.CT[0];
            }
            else if (Parameter.Contains("P2") || Parameter.Contains("S2") || Parameter.Contains("Q2") || Parameter.Contains("kWh2") || Parameter.Contains("kVAh2") || Parameter.Contains("kvarh2"))
            {
                FullScale = V_FullScale * _Device.CT[1];
            }
            else if (Parameter.Contains("P3") || Parameter.Contains("S3") || Parameter.Contains("Q3") || Parameter.Contains("kWh3") || Parameter.Contains("kVAh3") || Parameter.Contains("kvarh3"))
            {
                FullScale = V_FullScale * _Device.CT[2];
            }
            else if (Parameter.Contains("PSYS") || Parameter.Contains("SSYS") || Parameter.Contains("QSYS") || Parameter.Contains("kWhSYS") || Parameter.Contains("kVAhSYS") || Parameter.Contains("kvarhSYS") || Parameter.Contains("kWhTOT") || Parameter.Contains("kVAhTOT") || Parameter.Contains("kvarhTOT"))
            {
                // System values are three times the voltage full scale times the largest CT: PT
                // 1/1 with CT 100 gives 87000.
                FullScale = V_FullScale * I_FullScale * 3;
            }
            else if (Parameter.Contains("TPF") == true || Parameter.Contains("DPF") == true)
            {
                // Power factors span 1, and -1 below with GetLowLimit.
                FullScale = 1;
            }

            return FullScale;

        }

        /// <summary>
        /// Truncates toward zero to the given decimals instead of rounding, so the fixed formats
        /// below never round a value up: 12.3456 with 2 gives 12.34, and -12.3456 gives -12.34.
        /// </summary>
        public static double GetDouble(double value, int decimals)
        {
            if (value < 0)
            {
                return ((-1) * (Math.Floor(Math.Abs(value) * Math.Pow(10, decimals)) / Math.Pow(10, decimals)));
            }
            else
            {
                return (Math.Floor(Math.Abs(value) * Math.Pow(10, decimals)) / Math.Pow(10, decimals));
            }
        }

        /// <summary>
        /// Turns a raw register value into a fixed-width display string, the format picked by
        /// substring tests on the parameter name in order. Most values arrive in thousandths,
        /// energies in tenths and harmonics in hundredths. The full scale from GetFullScale picks
        /// the digits and the k or M prefix, so a parameter keeps one width as its value changes.
        /// Example: "V1N" with PT 1/1 and 230150 gives " 230.1 V".
        /// </summary>
        public static string FormatString(Device _Device, string Parameter, double Value, string MeasureUnit)
        {
            string FormattedOutput = "";
            double FullScale = 0;
            bool isReactiveEnergy;

            Multiplier mult = Multiplier.None;

            // Computed once for the name; the voltage branch replaces it with the VSYS value.
            FullScale = GetFullScale(_Device, Parameter);

            //create output string
            if (Parameter.Contains("-Ha"))
            {
                //harmonics
                FormattedOutput += (Value / 100).ToString("000");
            }
            else if (Parameter.Contains("THD"))
            {
                // THD in thousandths with one decimal, truncated: 12345 gives "012.3".
                FormattedOutput += GetDouble((Value / 1000), 1).ToString("000.0", CultureInfo.InvariantCulture);
            }
            else if (Parameter.Contains("TPF") || (Parameter.Contains("TAN")) || (Parameter.Contains("DPF")))
            {
                if (Parameter.Contains("TAN"))
                {
                    if ((Math.Abs(Value / 1000)) >= 100)
                    {
                        // A magnitude of 100 or more does not fit "00.00" and is shown as dashes;
                        // the alignment step still gives them a leading space.
                        FormattedOutput += "-----";
                    }
                    else
                    {
                        // Two decimals, truncated: 1234 gives "01.23".
                        FormattedOutput += GetDouble((Value / 1000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // Power factor width grows with magnitude: 987 gives "0.987" and 12345 gives
                    // "12.34".
                    if ((Math.Abs(Value / 1000)) < 10)
                    {
                        FormattedOutput += GetDouble((Value / 1000), 3).ToString("0.000", CultureInfo.InvariantCulture);
                    }
                    else if ((Math.Abs(Value / 1000)) < 100)
                    {
                        FormattedOutput += GetDouble((Value / 1000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                    }
                    else if ((Math.Abs(Value / 1000)) < 1000)
                    {
                        FormattedOutput += GetDouble((Value / 1000), 1).ToString("000.0", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000), 0).ToString("0000", CultureInfo.InvariantCulture);
                    }
                }
            }
            else if ((Parameter.Contains("FREQ")) || (Parameter == "F"))
            {
                // Frequency with two decimals: 50012 gives "50.01".
                FormattedOutput += GetDouble((Value / 1000), 2).ToString("00.00", CultureInfo.InvariantCulture);
            }
            else if ((Parameter.Contains("A1")) ||
            (Parameter.Contains("A2")) ||
            (Parameter.Contains("A3")) ||
            (Parameter.Contains("ASYS")) ||
            (Parameter.Contains("AN"))
            )
            {
                // The digits follow the current full scale. CT 5 gives 6, so 4567 shows as
                // "4.567". CT 100 gives 120, so 85432 shows as "085.4". CT 5000 gives 6000, so
                // 4567000 becomes 4.567 with the k prefix.
                Value = Value / 1000;
                if (FullScale < 10)
                {
                    FormattedOutput += GetDouble(Value, 3).ToString("0.000", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 100)
                {
                    FormattedOutput += GetDouble(Value, 2).ToString("00.00", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 1000)
                {
                    FormattedOutput += GetDouble(Value, 1).ToString("000.0", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 10000)
                {
                    mult = Multiplier.K;
                    FormattedOutput += GetDouble((Value / 1000), 3).ToString("0.000", CultureInfo.InvariantCulture);
                }
                else
                {
                    mult = Multiplier.K;
                    FormattedOutput += GetDouble((Value / 1000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                }
            }
            else if ((Parameter.Contains("V1N")) || (Parameter.Contains("V2N")) || (Parameter.Contains("V3N")) || (Parameter.Contains("V12")) || (Parameter.Contains("V23")) || (Parameter.Contains("V31")) || (Parameter.Contains("VSYS")))
            {
                Value = Value / 1000;
                // Phase and line voltages both use the line-voltage full scale, so they share one
                // format. Example: PT 20000/100 gives 41568, so 11547000 shows as "11.54" with the
                // k prefix.
                FullScale = GetFullScale(_Device, "VSYS");                

                if (FullScale < 1000)
                {
                    FormattedOutput += GetDouble(Value, 1).ToString("000.0", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 10000)
                {
                    mult = Multiplier.K;
                    FormattedOutput += GetDouble((Value / 1000), 3).ToString("0.000", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 100000)
                {
                    mult = Multiplier.K;
                    FormattedOutput += GetDouble((Value / 1000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 1000000)
                {
                    mult = Multiplier.K;
                    FormattedOutput += GetDouble((Value / 1000), 1).ToString("000.0", CultureInfo.InvariantCulture);
                }
                else if (FullScale < 10000000)
                {
                    mult = Multiplier.M;
                    FormattedOutput += GetDouble((Value / 1000000), 3).ToString("0.000", CultureInfo.InvariantCulture);
                }
                else
                {
                    mult = Multiplier.M;
                    FormattedOutput += GetDouble((Value / 1000000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                }
            }
            else if ((Parameter.Contains("P1")) ||
                (Parameter.Contains("S1")) ||
                (Parameter.Contains("Q1")) ||
                (Parameter.Contains("P2")) ||
                (Parameter.Contains("S2")) ||
                (Parameter.Contains("Q2")) ||
                (Parameter.Contains("P3")) ||
                (Parameter.Contains("S3")) ||
                (Parameter.Contains("Q3")) ||
                (Parameter.Contains("PSYS")) ||
                (Parameter.Contains("SSYS")) ||
                (Parameter.Contains("QSYS")) ||
                (Parameter.Contains("kWh")) ||
                (Parameter.Contains("kVAh")) ||
                (Parameter.Contains("kvarh"))
                )
            {
                // Energy names arrive in tenths and get wider integer parts. isReactiveEnergy is
                // true for every energy name here, kWh and kVAh included.
                isReactiveEnergy = false;
                if ((Parameter.Contains("kWh")) || (Parameter.Contains("kVAh")) || (Parameter.Contains("kvarh")))
                {
                    Value = (Value / 10);
                    isReactiveEnergy = true;
                }
                else{
                    Value = Value / 1000;
                }
                
                // Example with CT 5 and PT 1/1, full scale 1450: "P1" with 1150000 shows as
                // "1.150" with the k prefix, and "kWh1" with 123456 becomes 12.3456 and shows as
                // "00012.345".
                if (FullScale < 10000)
                {
                    mult = Multiplier.K;
                    if (isReactiveEnergy)
                    {
                        FormattedOutput += GetDouble((Value / 1000), 3).ToString("00000.000", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000), 3).ToString("0.000", CultureInfo.InvariantCulture);
                    }
                }
                else if (FullScale < 100000)
                {
                    mult = Multiplier.K;
                    if (isReactiveEnergy)
                    {
                        FormattedOutput += GetDouble((Value / 1000), 2).ToString("000000.00", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                    }
                }
                else if (FullScale < 1000000)
                {
                    mult = Multiplier.K;
                    if (isReactiveEnergy)
                    {
                        FormattedOutput += GetDouble((Value / 1000), 1).ToString("0000000.0", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000), 1).ToString("000.0", CultureInfo.InvariantCulture);
                    }
                }
                else if (FullScale < 10000000)
                {
                    // From a full scale of one million the prefix changes to M and the value is
                    // divided by a million.
                    mult = Multiplier.M;
                    if (isReactiveEnergy)
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 3).ToString("00000.000", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 3).ToString("0.000", CultureInfo.InvariantCulture);
                    }
                }
                else if (FullScale < 100000000)
                {
                    mult = Multiplier.M;
                    if (isReactiveEnergy)
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 2).ToString("000000.00", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 2).ToString("00.00", CultureInfo.InvariantCulture);
                    }
                }
                else if (FullScale < 1000000000)
                {
                    mult = Multiplier.M;
                    if (isReactiveEnergy)
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 1).ToString("0000000.0", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 1).ToString("000.0", CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // The largest full scales drop all decimals: energies show eight integer
                    // digits and other values four.
                    mult = Multiplier.M;
                    if (isReactiveEnergy)
                    {


                        FormattedOutput += GetDouble((Value / 1000000), 0).ToString("00000000", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        FormattedOutput += GetDouble((Value / 1000000), 0).ToString("0000", CultureInfo.InvariantCulture);
                    }
                }

            }
            else
            {
                // Names that match no branch above (the other models' own names) get the
                // general format, aligned as below.
                return (Value < 0 ? "" : " ") + FormatShowedString(Value, MeasureUnit);
            }


            // adjust output alignment
            if ( (FormattedOutput.StartsWith("-") != true) || (FormattedOutput.Contains("-----")) )
                FormattedOutput = " " + FormattedOutput;

            // Add multiplier
            FormattedOutput += " ";
            // A space has already been put in front of non-negative values and of the dashes, so
            // they line up with a minus sign. A separating space follows, then the prefix, then
            // the unit unless it is "-".
            switch (mult)
            {
                case Multiplier.K:
                    FormattedOutput += "k";
                    break;
                case Multiplier.M:
                    FormattedOutput += "M";
                    break;
            }

            // Add MeasureUnit
            if (MeasureUnit != "-")
            {
                FormattedOutput += MeasureUnit;
            } 

            // Example: "A1" with CT 5000, 4567000 and unit "A" gives " 4.567 kA".
            return FormattedOutput;
        }
    }
}
