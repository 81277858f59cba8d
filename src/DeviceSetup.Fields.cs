/*
 * A WPF user control's fields, its constructor and a once-a-second clock that advances the date
 * and time text boxes. The constructor casts the parent notification interface to MainWindow and
 * keeps both references plus the two setup windows. It builds the ControlChangedState table and
 * starts a background thread. It then registers text-change handlers on four combo boxes and gives
 * a new GUIHandler back-references to this control and the main window. The clock thread marshals
 * every tick onto the UI thread through the Dispatcher, so it reads and writes the text boxes only
 * there.
 */
namespace WintoolNET209
{
    using MaskedTextBox.Control;
    using Ookii.Dialogs.Wpf;
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using WintoolNET209.Windows;


    /// <summary>
    /// Interaction logic for DeviceSetup.xaml
    /// </summary>
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        #region Global Variables

        /// <summary>
        /// DispatcherTimer raises Tick on the UI thread; no interval or start is set in this
        /// constructor.
        /// </summary>
        DispatcherTimer recordingsRefreshTimer = new DispatcherTimer();

		/// <summary>
		/// Set by the constructor from the hosting window.
		/// </summary>
		MainWindow                         ParentMainWindow;
        private Thread DateTimeControlThread;

		SerialSetup 					   serialSetupWindow;
		ConnectionParameters               connectionParametersWindow;
		                    
		IUserControlNotification           _ParentWindow;
		GUIHandler							 _gui;
		
	    CustomHashTable ControlChangedState;

        #region GUI Handler Addition

        public bool RecordsDownloading { get; set; }
        public Device CurrentDevice { get; set; }
        public bool RecEcAvailable { get; set; }
        public bool RecAvailable { get; set; }
        public bool RecErasable { get; set; }
        public bool RecEcErasable { get; set; }

        #endregion

        CheckBox[] CheckBoxMondayScheduleArray = new CheckBox[12];
        CheckBox[] CheckBoxTuesdayScheduleArray = new CheckBox[12];
        CheckBox[] CheckBoxWednesdayScheduleArray = new CheckBox[12];
        CheckBox[] CheckBoxThursdayScheduleArray = new CheckBox[12];
        CheckBox[] CheckBoxFridayScheduleArray = new CheckBox[12];
        CheckBox[] CheckBoxSaturdayScheduleArray = new CheckBox[12];
        CheckBox[] CheckBoxSundayScheduleArray = new CheckBox[12];

        /// <summary>
        /// Twenty rows of two combo boxes each, indexed [row, column].
        /// </summary>
        ComboBox[,] ComboBoxHolidays = new ComboBox[20, 2];

        CheckBox[] CheckBoxRecordings = new CheckBox[8];
        internal StackPanel[] stackPanelRecordings = new StackPanel[8];
        internal Label[] LabelRecordings = new Label[8];


        /// <summary>
        /// Initial count 1 and maximum 1, so this works as a lock that starts free.
        /// </summary>
        public Semaphore updateWiringModeSemaphore = new System.Threading.Semaphore(1, 1);

        ComboBox[] cbRTmAM_RCParameterVariable = new ComboBox[24];
        Label[] labelRTmAM_RC = new Label[24];
        internal StackPanel[] stackPanelRTmAM_EC = new StackPanel[24];
        internal System.Windows.Controls.ComboBox itemsPowerRecordingsRate = new ComboBox();
        /// <summary>
        /// A Mutex is owned by the thread that acquires it and must be released by that same
        /// thread.
        /// </summary>
        readonly Mutex _downloadingRecordingsMutex = new Mutex();
        /// <summary>
        /// Starts at 0, so the first WaitOne blocks until some code calls Release.
        /// </summary>
        Semaphore ControlsChangedManuallySemaphore = new Semaphore(0, 1);
        Semaphore RTCLostSemaphore = new Semaphore(1, 1);
        /// <summary>
        /// Created unsignalled, so waiting on it blocks until Set is called.
        /// </summary>
        ManualResetEvent stopDownloadEvent = new ManualResetEvent(false);
        #endregion

        #region Constructor
        /// <summary>
        /// ParentWindow must be a MainWindow, otherwise the cast below throws InvalidCastException.
        /// </summary>
        public DeviceSetup(IUserControlNotification ParentWindow, SerialSetup _serialSetupWindow, ConnectionParameters _connectionParametersWindow)
        {
            this.InitializeComponent();

            // Make sure that the Loading Control stays on the top of the User Control:
            System.Windows.Controls.Panel.SetZIndex(LoadingControl, 1);
            // Put the stackPanelControl below the Loading Control: (default)
            System.Windows.Controls.Panel.SetZIndex(stackPanelControls, 0);

            // Store the ParentWindow:
            ParentMainWindow = (MainWindow)ParentWindow;
            this.serialSetupWindow = _serialSetupWindow;
            this.connectionParametersWindow = _connectionParametersWindow;
            this._ParentWindow = ParentWindow;
            // Prepare a hash table for storing the "default" values of all controls:
            ControlChangedState = new CustomHashTable();
            FillControlChangedHashTable();

            // Start a thread that will update the date/time box every second:
            DateTimeControlThread = new Thread(new ThreadStart(DateTimeControl));
            // A background thread, so that it does not keep a closing process alive.
            DateTimeControlThread.IsBackground = true;
            // The thread's first Dispatcher.Invoke waits until the UI thread is free, so its first
            // tick can't run while the constructor is still running on that thread.
            DateTimeControlThread.Start();

            // Add aditional Value Changed Event Handler to a few controls for auto refresh:
            DependencyPropertyDescriptor comboBoxTextPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(System.Windows.Controls.ComboBox.TextProperty, typeof(System.Windows.Controls.ComboBox));

            // A descriptor value-changed handler fires on every Text change, whether the user or
            // code made it.
            comboBoxTextPropertyDescriptor.AddValueChanged(cbDemandCalculationMode, cbDemandCalculationMode_TextChanged);
            comboBoxTextPropertyDescriptor.AddValueChanged(cbWiringMode, cbWiringMode_TextChanged);
            comboBoxTextPropertyDescriptor.AddValueChanged(cbDigitalOutputVariable, cbDigitalOutputVariable_TextChanged);
            comboBoxTextPropertyDescriptor.AddValueChanged(cbAnalogOutputVariable, cbAnalogOutputVariable_TextChanged);

            // Initialize that record download has started:
            RecordsDownloading = false;

            // Handlers Instantiation
            _gui = new GUIHandler();
            // Set after ParentMainWindow is assigned, so the handler never receives a null main
            // window.
            _gui.DeviceSetup = this;
            _gui.MainWindow = ParentMainWindow;
        }
        #endregion

        #region Date/Time Control
        private void DateTimeControl()
        {
            // The loop has no exit condition; it ends only when the process ends.
            while (true)
            {
                // Make the fuction synchnronous:
                this.Dispatcher.Invoke(new Action(delegate
                {
                    try
                    {
                        // The date text is read as dd/MM/yy by character position and rebuilt as
                        // an ISO-like string. For example, "05/03/24" with "13:59:59" parses as
                        // 2024-03-05 13:59:59 and becomes 14:00:00 after one second. Text shorter
                        // than eight characters or text that won't parse throws, and the empty
                        // catch skips that tick.
                        DateTime dt = DateTime.Parse("20" + txtGeneralDate.Text[6] + txtGeneralDate.Text[7] + "-" + txtGeneralDate.Text[3] + txtGeneralDate.Text[4] + "-" + txtGeneralDate.Text[0] + txtGeneralDate.Text[1] + " " + txtGeneralTime.Text);

                        dt = dt.AddSeconds(1);

                        // While either box has focus, the new value is thrown away, so the clock
                        // pauses. When focus leaves, counting resumes from whatever the user
                        // typed.
                        if ((txtGeneralDate.IsFocused == false) && (txtGeneralTime.IsFocused == false))
                        {
                            txtGeneralDate.Text =
                                dt.Date.ToString("dd") + "/" +
                                dt.Date.ToString("MM") + "/" +
                                dt.Date.ToString("yy");

                            txtGeneralTime.Text =
                                dt.Hour.ToString("00") + ":" +
                                dt.Minute.ToString("00") + ":" +
                                dt.Second.ToString("00");


                        }
                    }
                    catch (Exception)
                    {
                    }

                }));

                // The sleep runs outside Invoke, so the UI thread is not held; each tick takes one
                // second plus dispatch time.
                Thread.Sleep(1000);

            }
        }
        #endregion

    }
}
