/*
 * Builds the DeviceSetup control's whole visual tree in code. Every control is a field, and these
 * are nested in group boxes, wrap panels, stack panels and grids under ten tab pages. The
 * constructor calls InitializeComponent, which adds the tabs in display order, runs one build
 * method per tab group, then HookEvents, and finally names every control after its field. The
 * build methods share two helpers: Fill appends children to a panel in argument order, and
 * FillRows gives each child its own auto-height grid row. BuildTimeOfUseTabs also stores the 84
 * calendar check boxes in the seven day-schedule arrays, so those arrays hold the same instances
 * that are on screen.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Interop;
using Ookii.Dialogs.Wpf;
using MaskedTextBoxControl = MaskedTextBox.Control.MaskedTextBox;

namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke
    {
        /// <summary>
        /// Shares the root grid's only cell with stackPanelControls. Neither gets a row or column,
        /// so both cover the same area. Because this one is added to the grid first, WPF draws it
        /// underneath the panel when both are visible.
        /// </summary>
        internal Viewbox LoadingControl = new Viewbox();
        /// <summary>
        /// Holds only tabControlSetup. As the root grid's second child it is drawn above
        /// LoadingControl, so whichever of the two is visible decides what the user sees in that
        /// shared cell.
        /// </summary>
        internal StackPanel stackPanelControls = new StackPanel();
        /// <summary>
        /// InitializeComponent adds the ten tab pages to its Items in on-screen order, from
        /// tabSetupGeneral to tabReset. Reordering those Add calls reorders the tabs but does not
        /// change what each tab contains.
        /// </summary>
        internal TabControl tabControlSetup = new TabControl();

        // General
        internal TabItem tabSetupGeneral = new TabItem();
        /// <summary>
        /// The wrap panel holds the address box, the three protocol radio buttons, the baud-rate
        /// and port combos and btnApplyChanges. In HookEvents only the address box,
        /// cbChangeBaudRate and btnApplyChanges get handlers; cbCOMPort and the radio buttons get
        /// none there.
        /// </summary>
        internal GroupBox gbSerialCOMSetup = new GroupBox();
        /// <summary>
        /// HookEvents sends its TextChanged to txtGeneric_TextChanged through a TextBoxBase cast.
        /// The same cast and handler serve every masked box on the general tab that gets a handler.
        /// </summary>
        internal MaskedTextBoxControl txtBoxChangeModbusAddress = new MaskedTextBoxControl();
        internal Label label1 = new Label();
        internal Label label2 = new Label();
        /// <summary>
        /// None of the three protocol radio buttons gets a GroupName here, so WPF groups them by
        /// their shared parent, the wrap panel built in BuildGeneralTab. Checking one clears the
        /// other two. Moving one into a different panel would take it out of that group.
        /// </summary>
        internal RadioButton rbChangeRTU = new RadioButton();
        internal RadioButton rbChangeASCII = new RadioButton();
        internal RadioButton rbChangeTCP = new RadioButton();
        internal Label label3 = new Label();
        internal ComboBox cbChangeBaudRate = new ComboBox();
        internal ComboBox cbCOMPort = new ComboBox();
        internal Button btnApplyChanges = new Button();
        /// <summary>
        /// Holds the general measurement settings in one wrap panel of 41 children. A wrap panel
        /// lays children out left to right in argument order and wraps at the available width. A
        /// label therefore sits beside its control only where the two are adjacent in the Fill
        /// call, as label6 and cbWiringMode are; label43 through label49 come out as one run of
        /// labels.
        /// </summary>
        internal GroupBox groupBox3 = new GroupBox();
        internal Label label6 = new Label();
        internal ComboBox cbWiringMode = new ComboBox();
        internal Label label22 = new Label();
        internal ComboBox cbCurrentInput = new ComboBox();
        internal Label label7 = new Label();
        internal ComboBox cbDemandIntegrationTime = new ComboBox();
        internal Label label43 = new Label();
        internal Label label44 = new Label();
        internal Label label45 = new Label();
        internal Label label46 = new Label();
        internal Label label47 = new Label();
        internal Label label48 = new Label();
        internal Label label49 = new Label();
        internal ComboBox cbSynchronizationMode = new ComboBox();
        internal Label label50 = new Label();
        /// <summary>
        /// Its TextChanged goes to the shared txtGeneric_TextChanged, as the VT, CT and PT ratio
        /// boxes do.
        /// </summary>
        internal MaskedTextBoxControl txtSynchronizationHz = new MaskedTextBoxControl();
        internal Label label88 = new Label();
        internal ComboBox cbVoltageInput = new ComboBox();
        internal Label label119 = new Label();
        internal MaskedTextBoxControl txtVTPrimaryValue = new MaskedTextBoxControl();
        internal Label label120 = new Label();
        internal MaskedTextBoxControl txtVTSecondaryValue = new MaskedTextBoxControl();
        internal Label label121 = new Label();
        internal ComboBox cbVTMultiplier = new ComboBox();
        internal Label label122 = new Label();
        internal ComboBox cbEnergyCountersSpeed = new ComboBox();
        internal Label label20 = new Label();
        internal ComboBox cbDemandCalculationMode = new ComboBox();
        internal Label label127 = new Label();
        internal Label label4 = new Label();
        /// <summary>
        /// Not hooked in HookEvents, while its neighbour cbFSAValue is sent to the shared selection
        /// handler. A change here therefore raises no handler from that wiring.
        /// </summary>
        internal ComboBox cbFSAIndex = new ComboBox();
        internal Label lblCTPrimary = new Label();
        internal Label lblFSA = new Label();
        internal MaskedTextBoxControl txtCTRatio = new MaskedTextBoxControl();
        internal ComboBox cbFSAValue = new ComboBox();
        internal Label lblCTSecondary = new Label();
        internal ComboBox cbCTRatioSec = new ComboBox();
        internal Label lblPTPrimary = new Label();
        internal MaskedTextBoxControl txtPTRatio = new MaskedTextBoxControl();
        internal Label lblPTSecondary = new Label();
        internal MaskedTextBoxControl txtPTRatioSec = new MaskedTextBoxControl();
        /// <summary>
        /// Holds the backlight, date, time, day-of-week, language and format settings. Its three
        /// masked boxes go to txtGeneric_TextChanged and its four combos to the shared selection
        /// handler. btnSyncDateTime and btnGeneralUpdate each have a Click handler of their own.
        /// </summary>
        internal GroupBox groupBox4 = new GroupBox();
        internal Label label21 = new Label();
        internal MaskedTextBoxControl txtBackLightOnTime = new MaskedTextBoxControl();
        internal Label label23 = new Label();
        internal MaskedTextBoxControl txtGeneralDate = new MaskedTextBoxControl();
        internal Label label24 = new Label();
        internal Label label25 = new Label();
        internal MaskedTextBoxControl txtGeneralTime = new MaskedTextBoxControl();
        internal ComboBox cbGeneralDayOfWeek = new ComboBox();
        internal Label label40 = new Label();
        internal ComboBox cbLanguage = new ComboBox();
        internal ComboBox cbDateFormat = new ComboBox();
        internal ComboBox cbTimeFormat = new ComboBox();
        internal Label label12 = new Label();
        internal Label label13 = new Label();
        /// <summary>
        /// Placed next to btnGeneralUpdate at the end of groupBox4's wrap panel, so the two buttons
        /// wrap together after the format combos.
        /// </summary>
        internal Button btnSyncDateTime = new Button();
        internal Button btnGeneralUpdate = new Button();

        // Min/Avg/Max recording
        internal TabItem tabSetupMinAvgMaxRecording = new TabItem();
        /// <summary>
        /// Assigned directly as the Min/Avg/Max tab's content with no outer stack panel, so it is
        /// that TabItem's only child. Each of the eight variable combos follows its own label in
        /// the Fill call, so label26 sits just before cbRecordingVariable1.
        /// </summary>
        internal GroupBox groupBox7 = new GroupBox();
        internal Label label26 = new Label();
        internal ComboBox cbRecordingVariable1 = new ComboBox();
        internal Label label27 = new Label();
        internal ComboBox cbRecordingVariable2 = new ComboBox();
        internal Label label28 = new Label();
        internal ComboBox cbRecordingVariable3 = new ComboBox();
        internal Label label29 = new Label();
        internal ComboBox cbRecordingVariable4 = new ComboBox();
        internal Label label30 = new Label();
        internal ComboBox cbRecordingVariable5 = new ComboBox();
        internal Label label31 = new Label();
        internal ComboBox cbRecordingVariable6 = new ComboBox();
        internal Label label32 = new Label();
        internal ComboBox cbRecordingVariable7 = new ComboBox();
        internal Label label33 = new Label();
        internal ComboBox cbRecordingVariable8 = new ComboBox();
        internal Label label34 = new Label();
        internal ComboBox cbRecordingMode = new ComboBox();
        internal Label label35 = new Label();
        internal ComboBox cbRecordingAvgIntegrationTime = new ComboBox();
        /// <summary>
        /// The four period labels are listed as one block before the four period boxes. In the wrap
        /// panel all four labels therefore come first, then all four boxes, rather than label and
        /// box in pairs.
        /// </summary>
        internal Label lblRecordingFirstPeriodStart = new Label();
        internal Label lblRecordingFirstPeriodStop = new Label();
        internal Label lblRecordingSecondPeriodStart = new Label();
        internal Label lblRecordingSecondPeriodStop = new Label();
        /// <summary>
        /// None of the four period boxes gets a TextChanged handler in HookEvents; only the
        /// recording tab's combos and its two buttons are hooked.
        /// </summary>
        internal MaskedTextBoxControl txtRecordingFirstPeriodStart = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtRecordingFirstPeriodStop = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtRecordingSecondPeriodStart = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtRecordingSecondPeriodStop = new MaskedTextBoxControl();
        internal Label label51 = new Label();
        internal ComboBox cbRecordingStartStopMode = new ComboBox();
        internal Label label41 = new Label();
        internal ComboBox cbRecordingMaxDMDValuesReset = new ComboBox();
        internal Button btnRecProgrammingUpdate = new Button();
        /// <summary>
        /// Has its own Click handler, btnRecordingReset_Click, which is separate from btnReset on
        /// the reset tab.
        /// </summary>
        internal Button btnRecordingReset = new Button();

        // Waveform capture
        internal TabItem tabWaveformCaptureRecording = new TabItem();
        /// <summary>
        /// Becomes the waveform tab's whole content. In HookEvents, txtNumberOfPeriods and
        /// cbBitResolution get no handler. cbNumberOfSamples and cbTriggerTypeSecond use the shared
        /// selection handler, and cbTriggerTypeFirst has its own.
        /// </summary>
        internal GroupBox gbWaveformCaptureRecording = new GroupBox();
        internal Label label58 = new Label();
        internal MaskedTextBoxControl txtNumberOfPeriods = new MaskedTextBoxControl();
        internal Label label62 = new Label();
        internal ComboBox cbNumberOfSamples = new ComboBox();
        internal Label label36 = new Label();
        internal ComboBox cbBitResolution = new ComboBox();
        internal Label label37 = new Label();
        /// <summary>
        /// The only combo in HookEvents with a selection handler of its own,
        /// cbTriggerTypeFirst_SelectionChanged. Every other hooked combo, cbTriggerTypeSecond
        /// included, shares cbAvoidRouting_SelectionChanged.
        /// </summary>
        internal ComboBox cbTriggerTypeFirst = new ComboBox();
        internal ComboBox cbTriggerTypeSecond = new ComboBox();
        internal Button btnWaveformCaptureRecordingUpdateAll = new Button();

        // Outputs
        internal TabItem tabSetupOutput = new TabItem();
        /// <summary>
        /// First of the three groups stacked vertically on the outputs tab. It holds the digital
        /// output's variable, mode, pulse, hysteresis and delay controls, the two programming radio
        /// buttons, two value labels and btnOutputUpdate.
        /// </summary>
        internal GroupBox gbDigitalOutput = new GroupBox();
        internal Label label10 = new Label();
        internal Label lblPulseDuration = new Label();
        internal ComboBox cbDigitalOutputVariable = new ComboBox();
        internal MaskedTextBoxControl txtDigitalOutputPulseDuration = new MaskedTextBoxControl();
        internal Label label9 = new Label();
        /// <summary>
        /// The only masked box hooked to a handler of its own,
        /// txtDigitalOutputPulseCoefficient_TextChanged. The pulse duration and hysteresis boxes
        /// get no handler in HookEvents, and neither does the cbDigitalOutput selector.
        /// </summary>
        internal MaskedTextBoxControl txtDigitalOutputPulseCoefficient = new MaskedTextBoxControl();
        internal Label lblPulseCoeff = new Label();
        internal ComboBox cbDigitalOutputMode = new ComboBox();
        internal ComboBox cbDigitalOutput = new ComboBox();
        internal MaskedTextBoxControl txtDigitalOutputHysteresis = new MaskedTextBoxControl();
        internal Label lblHysteresis = new Label();
        internal ComboBox cbDigitalOutputDelay = new ComboBox();
        /// <summary>
        /// Shares a wrap panel with rbDigitalOutputThresholdProgramming and has no GroupName, so
        /// the two are mutually exclusive. Both send Checked to one handler. Checked fires only on
        /// the button being checked, never on the one being cleared, so each switch of mode raises
        /// the handler exactly once, with the newly checked button as sender.
        /// </summary>
        internal RadioButton rbDigitalOutputPulseProgramming = new RadioButton();
        internal RadioButton rbDigitalOutputThresholdProgramming = new RadioButton();
        internal Label lblDigitalOutputPulseCoefficientMultiplier = new Label();
        internal Label lblDigitalOutputSignalValue = new Label();
        internal Button btnOutputUpdate = new Button();
        /// <summary>
        /// Stacked second on the outputs tab. Its variable and mode combos use the shared selection
        /// handler, cbAnalogOutput gets none, and btnAnalogOutputUpdate has its own Click handler.
        /// </summary>
        internal GroupBox gbAnalogOutput = new GroupBox();
        internal Label label11 = new Label();
        internal Label label14 = new Label();
        internal ComboBox cbAnalogOutputVariable = new ComboBox();
        internal Label label17 = new Label();
        internal Label label18 = new Label();
        internal ComboBox cbAnalogOutputMode = new ComboBox();
        internal ComboBox cbAnalogOutput = new ComboBox();
        internal Button btnAnalogOutputUpdate = new Button();
        /// <summary>
        /// Both sliders share sliderValue_ValueChanged and sliderValue_MouseWheel, so each handler
        /// gets the moved slider as sender. No range, step or starting value is set here.
        /// </summary>
        internal Slider sliderAOMinValue = new Slider();
        internal Slider sliderAOMaxValue = new Slider();
        internal Label lblAORange = new Label();
        /// <summary>
        /// Stacked last on the outputs tab. It has no button of its own. Only its variable and mode
        /// combos are hooked; the two threshold boxes and cbExternalModule get no handler in
        /// HookEvents.
        /// </summary>
        internal GroupBox gbExternalModule = new GroupBox();
        internal Label label123 = new Label();
        internal Label label124 = new Label();
        internal ComboBox cbExternalModuleVariable = new ComboBox();
        internal MaskedTextBoxControl txtExternalModuleMinThreshold = new MaskedTextBoxControl();
        internal Label label125 = new Label();
        internal MaskedTextBoxControl txtExternalModuleMaxThreshold = new MaskedTextBoxControl();
        internal Label label126 = new Label();
        internal ComboBox cbExternalModuleMode = new ComboBox();
        internal ComboBox cbExternalModule = new ComboBox();

        // Inputs
        internal TabItem tabSetupInput = new TabItem();
        /// <summary>
        /// The inputs tab's whole content. Its mode and multiplier combos use the shared selection
        /// handler and btnInputUpdate has its own. The pulse coefficient box and the cbDigitalInput
        /// selector get no handler.
        /// </summary>
        internal GroupBox gbDigitalInput = new GroupBox();
        internal Label label15 = new Label();
        internal Label label16 = new Label();
        internal ComboBox cbDigitalInputMode = new ComboBox();
        internal MaskedTextBoxControl txtDigitalInputPulseCoefficient = new MaskedTextBoxControl();
        internal Label label42 = new Label();
        internal ComboBox cbDigitalInputMultiplier = new ComboBox();
        internal ComboBox cbDigitalInput = new ComboBox();
        internal Button btnInputUpdate = new Button();

        // Set points
        internal TabItem tabSetPoint = new TabItem();
        /// <summary>
        /// The set point tab's whole content. Only cbSetPointVariable and btnSetPointUpdateAll are
        /// hooked; cbSetPoint and the delay, hysteresis and percentage boxes get no handler in
        /// HookEvents.
        /// </summary>
        internal GroupBox gbSetPoint = new GroupBox();
        internal ComboBox cbSetPointVariable = new ComboBox();
        internal MaskedTextBoxControl txtSetPointDelay = new MaskedTextBoxControl();
        internal Label label54 = new Label();
        internal MaskedTextBoxControl txtSetPointHysteresis = new MaskedTextBoxControl();
        internal Label label55 = new Label();
        internal ComboBox cbSetPoint = new ComboBox();
        internal MaskedTextBoxControl txtSetPointPercentageValue = new MaskedTextBoxControl();
        internal Label label56 = new Label();
        internal Label label38 = new Label();
        internal Button btnSetPointUpdateAll = new Button();

        // Time of use
        internal TabItem tabTimeOfUse = new TabItem();
        /// <summary>
        /// Its wrap panel holds the first eight periods and their rate combos, the schedule combo,
        /// btnTimeOfUseUpdate and, last, the three grids built earlier in BuildTimeOfUseTabs. Each
        /// of the fifteen rate combos uses the shared selection handler. No period box is hooked.
        /// </summary>
        internal GroupBox gbTimeOfUse = new GroupBox();
        internal MaskedTextBoxControl txtTimeOfUsePeriod1 = new MaskedTextBoxControl();
        internal ComboBox cbTimeOfUseSchedule = new ComboBox();
        internal Label label57 = new Label();
        internal Label label39 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod2 = new MaskedTextBoxControl();
        internal Label label52 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod3 = new MaskedTextBoxControl();
        internal Label label53 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod4 = new MaskedTextBoxControl();
        internal Label label59 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod5 = new MaskedTextBoxControl();
        internal Label label60 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod6 = new MaskedTextBoxControl();
        internal Label label61 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod7 = new MaskedTextBoxControl();
        internal Label label63 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod8 = new MaskedTextBoxControl();
        internal Label label64 = new Label();
        internal Label label72 = new Label();
        internal Label label65 = new Label();
        internal ComboBox cbTimeOfUsePeriod1Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod2Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod3Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod4Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod5Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod6Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod7Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod8Rate = new ComboBox();
        internal Label label73 = new Label();
        internal Button btnTimeOfUseUpdate = new Button();
        /// <summary>
        /// Filled by FillRows, so its 21 children stack one per row in a single column. The seven
        /// period boxes and labels alternate first, and the seven rate combos follow in rows 14 to
        /// 20.
        /// </summary>
        internal Grid gridTimeOfUseExtensionRegisters = new Grid();
        internal MaskedTextBoxControl txtTimeOfUsePeriod9 = new MaskedTextBoxControl();
        internal Label label112 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod10 = new MaskedTextBoxControl();
        internal Label label113 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod11 = new MaskedTextBoxControl();
        internal Label label114 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod12 = new MaskedTextBoxControl();
        internal Label label115 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod13 = new MaskedTextBoxControl();
        internal Label label116 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod14 = new MaskedTextBoxControl();
        internal Label label117 = new Label();
        internal MaskedTextBoxControl txtTimeOfUsePeriod15 = new MaskedTextBoxControl();
        internal Label label118 = new Label();
        internal ComboBox cbTimeOfUsePeriod9Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod10Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod11Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod12Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod13Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod14Rate = new ComboBox();
        internal ComboBox cbTimeOfUsePeriod15Rate = new ComboBox();
        /// <summary>
        /// Holds 25 rows: seven labels, gridCalendar in row 7, twelve more labels, then the start
        /// date labels and combos. Only the start date day and month combos are hooked, both to the
        /// shared selection handler.
        /// </summary>
        internal Grid gridTimeOfUseCalendarAll = new Grid();
        internal Label label74 = new Label();
        internal Label label66 = new Label();
        internal Label label67 = new Label();
        internal Label label68 = new Label();
        internal Label label69 = new Label();
        internal Label label70 = new Label();
        internal Label label71 = new Label();
        /// <summary>
        /// Gets seven auto rows and twelve auto columns in BuildTimeOfUseTabs. It is the only grid
        /// here with explicit columns, and it places its check boxes itself instead of going
        /// through FillRows.
        /// </summary>
        internal Grid gridCalendar = new Grid();
        /// <summary>
        /// Index 0 of the calendar array, so it lands in row 0, column 0 and in slot 0 of
        /// CheckBoxMondayScheduleArray. None of the 84 calendar check boxes gets a handler in
        /// HookEvents.
        /// </summary>
        internal CheckBox chbTimeOfUseJanMon = new CheckBox();
        internal CheckBox chbTimeOfUseFebMon = new CheckBox();
        internal CheckBox chbTimeOfUseMarMon = new CheckBox();
        internal CheckBox chbTimeOfUseAprMon = new CheckBox();
        internal CheckBox chbTimeOfUseMayMon = new CheckBox();
        internal CheckBox chbTimeOfUseJunMon = new CheckBox();
        internal CheckBox chbTimeOfUseJulMon = new CheckBox();
        internal CheckBox chbTimeOfUseAugMon = new CheckBox();
        internal CheckBox chbTimeOfUseSepMon = new CheckBox();
        internal CheckBox chbTimeOfUseOctMon = new CheckBox();
        internal CheckBox chbTimeOfUseNovMon = new CheckBox();
        internal CheckBox chbTimeOfUseDecMon = new CheckBox();
        internal CheckBox chbTimeOfUseJanTue = new CheckBox();
        internal CheckBox chbTimeOfUseFebTue = new CheckBox();
        internal CheckBox chbTimeOfUseMarTue = new CheckBox();
        internal CheckBox chbTimeOfUseAprTue = new CheckBox();
        internal CheckBox chbTimeOfUseMayTue = new CheckBox();
        internal CheckBox chbTimeOfUseJunTue = new CheckBox();
        internal CheckBox chbTimeOfUseJulTue = new CheckBox();
        internal CheckBox chbTimeOfUseAugTue = new CheckBox();
        internal CheckBox chbTimeOfUseSepTue = new CheckBox();
        internal CheckBox chbTimeOfUseOctTue = new CheckBox();
        internal CheckBox chbTimeOfUseNovTue = new CheckBox();
        internal CheckBox chbTimeOfUseDecTue = new CheckBox();
        internal CheckBox chbTimeOfUseJanWed = new CheckBox();
        internal CheckBox chbTimeOfUseFebWed = new CheckBox();
        internal CheckBox chbTimeOfUseMarWed = new CheckBox();
        internal CheckBox chbTimeOfUseAprWed = new CheckBox();
        internal CheckBox chbTimeOfUseMayWed = new CheckBox();
        internal CheckBox chbTimeOfUseJunWed = new CheckBox();
        internal CheckBox chbTimeOfUseJulWed = new CheckBox();
        internal CheckBox chbTimeOfUseAugWed = new CheckBox();
        internal CheckBox chbTimeOfUseSepWed = new CheckBox();
        internal CheckBox chbTimeOfUseOctWed = new CheckBox();
        internal CheckBox chbTimeOfUseNovWed = new CheckBox();
        internal CheckBox chbTimeOfUseDecWed = new CheckBox();
        internal CheckBox chbTimeOfUseJanThu = new CheckBox();
        internal CheckBox chbTimeOfUseFebThu = new CheckBox();
        internal CheckBox chbTimeOfUseMarThu = new CheckBox();
        internal CheckBox chbTimeOfUseAprThu = new CheckBox();
        internal CheckBox chbTimeOfUseMayThu = new CheckBox();
        internal CheckBox chbTimeOfUseJunThu = new CheckBox();
        internal CheckBox chbTimeOfUseJulThu = new CheckBox();
        internal CheckBox chbTimeOfUseAugThu = new CheckBox();
        internal CheckBox chbTimeOfUseSepThu = new CheckBox();
        internal CheckBox chbTimeOfUseOctThu = new CheckBox();
        internal CheckBox chbTimeOfUseNovThu = new CheckBox();
        internal CheckBox chbTimeOfUseDecThu = new CheckBox();
        internal CheckBox chbTimeOfUseJanFri = new CheckBox();
        internal CheckBox chbTimeOfUseFebFri = new CheckBox();
        internal CheckBox chbTimeOfUseMarFri = new CheckBox();
        internal CheckBox chbTimeOfUseAprFri = new CheckBox();
        internal CheckBox chbTimeOfUseMayFri = new CheckBox();
        internal CheckBox chbTimeOfUseJunFri = new CheckBox();
        internal CheckBox chbTimeOfUseJulFri = new CheckBox();
        internal CheckBox chbTimeOfUseAugFri = new CheckBox();
        internal CheckBox chbTimeOfUseSepFri = new CheckBox();
        internal CheckBox chbTimeOfUseOctFri = new CheckBox();
        internal CheckBox chbTimeOfUseNovFri = new CheckBox();
        internal CheckBox chbTimeOfUseDecFri = new CheckBox();
        internal CheckBox chbTimeOfUseJanSat = new CheckBox();
        internal CheckBox chbTimeOfUseFebSat = new CheckBox();
        internal CheckBox chbTimeOfUseMarSat = new CheckBox();
        internal CheckBox chbTimeOfUseAprSat = new CheckBox();
        internal CheckBox chbTimeOfUseMaySat = new CheckBox();
        internal CheckBox chbTimeOfUseJunSat = new CheckBox();
        internal CheckBox chbTimeOfUseJulSat = new CheckBox();
        internal CheckBox chbTimeOfUseAugSat = new CheckBox();
        internal CheckBox chbTimeOfUseSepSat = new CheckBox();
        internal CheckBox chbTimeOfUseOctSat = new CheckBox();
        internal CheckBox chbTimeOfUseNovSat = new CheckBox();
        internal CheckBox chbTimeOfUseDecSat = new CheckBox();
        internal CheckBox chbTimeOfUseJanSun = new CheckBox();
        internal CheckBox chbTimeOfUseFebSun = new CheckBox();
        internal CheckBox chbTimeOfUseMarSun = new CheckBox();
        internal CheckBox chbTimeOfUseAprSun = new CheckBox();
        internal CheckBox chbTimeOfUseMaySun = new CheckBox();
        internal CheckBox chbTimeOfUseJunSun = new CheckBox();
        internal CheckBox chbTimeOfUseJulSun = new CheckBox();
        internal CheckBox chbTimeOfUseAugSun = new CheckBox();
        internal CheckBox chbTimeOfUseSepSun = new CheckBox();
        internal CheckBox chbTimeOfUseOctSun = new CheckBox();
        internal CheckBox chbTimeOfUseNovSun = new CheckBox();
        internal CheckBox chbTimeOfUseDecSun = new CheckBox();
        internal Label label75 = new Label();
        internal Label label76 = new Label();
        internal Label label77 = new Label();
        internal Label label78 = new Label();
        internal Label label79 = new Label();
        internal Label label80 = new Label();
        internal Label label81 = new Label();
        internal Label label82 = new Label();
        internal Label label83 = new Label();
        internal Label label84 = new Label();
        internal Label label85 = new Label();
        internal Label label86 = new Label();
        internal Label lblTimeOfUseStartDate = new Label();
        internal Label lblTimeOfUseStartDateMonth = new Label();
        internal ComboBox cbTimeOfUseStartDateDay = new ComboBox();
        internal Label lblTimeOfUseStartDateDay = new Label();
        internal ComboBox cbTimeOfUseStartDateMonth = new ComboBox();
        /// <summary>
        /// Gets its 20 check boxes one per row through FillRows: seven weekdays, the holiday box,
        /// then the twelve months. These boxes are not put into the day-schedule arrays and get no
        /// handler here.
        /// </summary>
        internal Grid gridTimeOfUseCalendar3100 = new Grid();
        internal CheckBox chbTimeOfUseMonday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseTuesday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseWednesday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseThursday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseFriday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseSaturday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseSunday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseHoliday3100 = new CheckBox();
        internal CheckBox chbTimeOfUseJanuary3100 = new CheckBox();
        internal CheckBox chbTimeOfUseFebruary3100 = new CheckBox();
        internal CheckBox chbTimeOfUseMarch3100 = new CheckBox();
        internal CheckBox chbTimeOfUseApril3100 = new CheckBox();
        internal CheckBox chbTimeOfUseMay3100 = new CheckBox();
        internal CheckBox chbTimeOfUseJune3100 = new CheckBox();
        internal CheckBox chbTimeOfUseJuly3100 = new CheckBox();
        internal CheckBox chbTimeOfUseAugust3100 = new CheckBox();
        internal CheckBox chbTimeOfUseSeptember3100 = new CheckBox();
        internal CheckBox chbTimeOfUseOctober3100 = new CheckBox();
        internal CheckBox chbTimeOfUseNovember3100 = new CheckBox();
        internal CheckBox chbTimeOfUseDecember3100 = new CheckBox();

        // Time of use holidays
        internal TabItem tabTimeOfUseHolidays = new TabItem();
        /// <summary>
        /// Wraps gridTimeOfUseHolidays and is itself the holidays tab's whole content.
        /// </summary>
        internal GroupBox groupBox1 = new GroupBox();
        /// <summary>
        /// FillRows gives its 69 children one row each in a single column, in argument order, so
        /// rows follow the Fill call and not the holiday numbers.
        /// </summary>
        internal Grid gridTimeOfUseHolidays = new Grid();
        internal ComboBox cbTimeOfUseHolidaysSchedule = new ComboBox();
        internal Label label87 = new Label();
        internal Label lblTimeOfUseHolidaysSchedule = new Label();
        internal Label label89 = new Label();
        internal Label label90 = new Label();
        internal Label label91 = new Label();
        internal Label label92 = new Label();
        internal Label label93 = new Label();
        internal Label label94 = new Label();
        internal Label label95 = new Label();
        internal Label label103 = new Label();
        internal ComboBox cbTimeOfUseHolidaysHoliday1Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday2Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday3Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday4Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday5Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday6Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday7Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday8Day = new ComboBox();
        internal Label label105 = new Label();
        /// <summary>
        /// Sits in row 20 of the holidays grid and gets no handler in HookEvents. None of the
        /// twenty holiday month combos is hooked either; only the schedule combo and the day combos
        /// are.
        /// </summary>
        internal CheckBox chbTimeOfUseHolidaysEnabled = new CheckBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday2Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday3Month = new ComboBox();
        /// <summary>
        /// Listed third among the first eight month combos, after Holiday2Month and Holiday3Month.
        /// In the holidays grid it therefore lands in row 23, below Holiday2Month in row 21 and
        /// Holiday3Month in row 22.
        /// </summary>
        internal ComboBox cbTimeOfUseHolidaysHoliday1Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday5Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday6Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday7Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday8Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday4Month = new ComboBox();
        internal Label label96 = new Label();
        internal Label label97 = new Label();
        internal ComboBox cbTimeOfUseHolidaysHoliday9Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday10Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday10Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday9Month = new ComboBox();
        internal Label label98 = new Label();
        internal Label label99 = new Label();
        internal Label label100 = new Label();
        internal Label label101 = new Label();
        internal Label label102 = new Label();
        internal Label label104 = new Label();
        internal Label label106 = new Label();
        internal Label label107 = new Label();
        internal Label label108 = new Label();
        internal ComboBox cbTimeOfUseHolidaysHoliday11Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday12Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday13Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday14Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday15Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday16Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday17Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday18Day = new ComboBox();
        internal Label label109 = new Label();
        internal ComboBox cbTimeOfUseHolidaysHoliday12Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday13Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday11Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday15Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday16Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday17Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday18Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday14Month = new ComboBox();
        internal Label label110 = new Label();
        internal Label label111 = new Label();
        internal ComboBox cbTimeOfUseHolidaysHoliday19Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday20Day = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday20Month = new ComboBox();
        internal ComboBox cbTimeOfUseHolidaysHoliday19Month = new ComboBox();
        internal Button btnTimeOfUseHolidaysUpdate = new Button();
        /// <summary>
        /// The holidays grid's last child, in row 68, just after btnTimeOfUseHolidaysUpdate.
        /// </summary>
        internal CheckBox chbTimeOfUseHolidaysSaturdayAndSundayEnabled = new CheckBox();

        // Recordings
        internal TabItem tabSetupRecordings = new TabItem();
        /// <summary>
        /// Stacked first on the recordings tab. It wraps gridSetupRecordings, whose ten rows hold
        /// the rate, mode and power selectors, three parameter panels and btnRecSetupUpdate.
        /// </summary>
        internal GroupBox gbSetupRecordings_mAM = new GroupBox();
        /// <summary>
        /// FillRows puts its ten children in rows 0 to 9; stackPanelRecordingsParameters takes row
        /// 6 and btnRecSetupUpdate row 9.
        /// </summary>
        internal Grid gridSetupRecordings = new Grid();
        internal Label label134 = new Label();
        internal Label label135 = new Label();
        internal ComboBox cbSetupRecordingsRate = new ComboBox();
        internal ComboBox cbSetupRecordingsMode = new ComboBox();
        internal ComboBox cbRecordingPowerSelect = new ComboBox();
        internal Label lblRecordingPowers = new Label();
        /// <summary>
        /// Gets no children here. Its row is auto-height, so it takes no space until something is
        /// added to it.
        /// </summary>
        internal StackPanel stackPanelRecordingsParameters = new StackPanel();
        /// <summary>
        /// Gets stackPanel1 and stackPanel2, each a label over a combo, because stack panels
        /// default to vertical orientation. stackPanelRTmAM_ECParameters2 is built the same way
        /// from stackPanel13 and stackPanel14.
        /// </summary>
        internal StackPanel stackPanelRTmAM_ECParameters = new StackPanel();
        internal StackPanel stackPanel1 = new StackPanel();
        internal Label label174 = new Label();
        /// <summary>
        /// comboBox1, comboBox2, comboBox15, comboBox16 and cbRecordingPowerSelect get no handler
        /// in HookEvents; only the rate and mode combos of this group are hooked.
        /// </summary>
        internal ComboBox comboBox1 = new ComboBox();
        internal StackPanel stackPanel2 = new StackPanel();
        internal Label label175 = new Label();
        internal ComboBox comboBox2 = new ComboBox();
        internal StackPanel stackPanelRTmAM_ECParameters2 = new StackPanel();
        internal StackPanel stackPanel13 = new StackPanel();
        internal Label label176 = new Label();
        internal ComboBox comboBox15 = new ComboBox();
        internal StackPanel stackPanel14 = new StackPanel();
        internal Label label177 = new Label();
        internal ComboBox comboBox16 = new ComboBox();
        /// <summary>
        /// Shares btnRecSetupUpdate_Click with btnRecSetupUpdateEC, so the handler receives the
        /// clicked button as sender. The two buttons carry different Names once the naming loop in
        /// InitializeComponent has run.
        /// </summary>
        internal Button btnRecSetupUpdate = new Button();
        /// <summary>
        /// Stacked second on the recordings tab. Its grid has three rows: label172,
        /// cbSetupRecordingsRateEC, then btnRecSetupUpdateEC.
        /// </summary>
        internal GroupBox gbSetupRecordingsEC = new GroupBox();
        internal Grid gridSetupRecordingsEC = new Grid();
        internal Label label172 = new Label();
        internal ComboBox cbSetupRecordingsRateEC = new ComboBox();
        internal Button btnRecSetupUpdateEC = new Button();
        /// <summary>
        /// Stacked third on the recordings tab. Its three record boxes get no handler here, and its
        /// download and erase buttons share their handlers with the matching buttons in
        /// gbRecordingsEC.
        /// </summary>
        internal GroupBox gbRecordings_mAM = new GroupBox();
        internal Label label136 = new Label();
        internal Label label137 = new Label();
        internal Label label138 = new Label();
        internal MaskedTextBoxControl txtBoxSetupRecordingsNumberOfRecords = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtBoxSetupRecordingsOldestRecord = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtBoxSetupRecordingsLastRecord = new MaskedTextBoxControl();
        /// <summary>
        /// Hooked to btnRecDownload_Click together with btnRecDownloadEC; btnRecErase and
        /// btnRecEraseEC likewise share btnRecErase_Click.
        /// </summary>
        internal Button btnRecDownload = new Button();
        internal Button btnRecErase = new Button();
        internal GroupBox gbRecordingsEC = new GroupBox();
        internal Label label141 = new Label();
        internal Label label170 = new Label();
        internal Label label171 = new Label();
        internal MaskedTextBoxControl txtBoxSetupRecordingsNumberOfRecordsEC = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtBoxSetupRecordingsOldestRecordEC = new MaskedTextBoxControl();
        internal MaskedTextBoxControl txtBoxSetupRecordingsLastRecordEC = new MaskedTextBoxControl();
        internal Button btnRecDownloadEC = new Button();
        internal Button btnRecEraseEC = new Button();
        /// <summary>
        /// Stacked last on the recordings tab, holding the download status label, the progress bar
        /// and the download-all and erase-all buttons.
        /// </summary>
        internal GroupBox gbRecordingsAll = new GroupBox();
        internal Label lblRecordingDownloadStatus = new Label();
        /// <summary>
        /// No range or value is set here; it is only placed in gbRecordingsAll's wrap panel, after
        /// lblRecordingDownloadStatus.
        /// </summary>
        internal ProgressBar progressBarRecordsDownload = new ProgressBar();
        internal Button btnRecDownloadAll = new Button();
        internal Button btnRecEraseAll = new Button();

        // Reset
        internal TabItem tabReset = new TabItem();
        /// <summary>
        /// The reset tab's whole content. All seven of its combos go to the shared selection
        /// handler, and btnReset is its only button.
        /// </summary>
        internal GroupBox groupBox2 = new GroupBox();
        internal ComboBox cbEnergyCounterReset = new ComboBox();
        internal Label label8 = new Label();
        /// <summary>
        /// Placed third in the reset wrap panel, right after cbEnergyCounterReset and label8, so it
        /// wraps with the energy counter selection and not after the last combo.
        /// </summary>
        internal Button btnReset = new Button();
        internal ComboBox cbValuesReset = new ComboBox();
        internal Label lblValuesReset = new Label();
        internal ComboBox cbPartialECSelection = new ComboBox();
        internal Label label128 = new Label();
        internal ComboBox cbPartialECSet = new ComboBox();
        internal ComboBox cbMaxReset = new ComboBox();
        internal Label label131 = new Label();
        internal ComboBox cbMinReset = new ComboBox();
        internal Label label132 = new Label();
        internal ComboBox cbDMDReset = new ComboBox();
        internal Label label133 = new Label();

        /// <summary>
        /// Field initializers run before the constructor body, so every field already holds a new
        /// control when InitializeComponent starts building the tree.
        /// </summary>
        public DeviceSetup()
        {
            // Must run once per instance. A second call would add the same control instances to
            // panels again, and WPF refuses to give an element a second parent.
            InitializeComponent();
        }

        /// <summary>
        /// After the tabs are added and built and the handlers hooked, the naming loop walks every
        /// non-public instance field. BindingFlags.NonPublic takes in these internal fields, while
        /// fields holding null or a non-element value fail the pattern and are skipped. The root
        /// grid and the unnamed wrap and stack panels built inline are not fields, so they stay
        /// without a Name. Loaded cannot fire while the constructor is still running, so every name
        /// is set before QuerySetupRegisters runs.
        /// </summary>
        private void InitializeComponent()
        {
            Grid root = new Grid();
            root.Children.Add(LoadingControl);
            root.Children.Add(stackPanelControls);
            stackPanelControls.Children.Add(tabControlSetup);
            Content = root;

            tabControlSetup.Items.Add(tabSetupGeneral);
            tabControlSetup.Items.Add(tabSetupMinAvgMaxRecording);
            tabControlSetup.Items.Add(tabWaveformCaptureRecording);
            tabControlSetup.Items.Add(tabSetupOutput);
            tabControlSetup.Items.Add(tabSetupInput);
            tabControlSetup.Items.Add(tabSetPoint);
            tabControlSetup.Items.Add(tabTimeOfUse);
            tabControlSetup.Items.Add(tabTimeOfUseHolidays);
            tabControlSetup.Items.Add(tabSetupRecordings);
            tabControlSetup.Items.Add(tabReset);

            BuildGeneralTab();
            BuildRecordingTabs();
            BuildInputOutputTabs();
            BuildTimeOfUseTabs();
            BuildRecordingsTab();
            BuildResetTab();
            HookEvents();

            // Change tracking, run and InterpretAnswer find controls and tabs by Name: each control
            // takes its field's name.
            foreach (System.Reflection.FieldInfo field in typeof(DeviceSetup).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                if (field.GetValue(this) is FrameworkElement element)
                    element.Name = field.Name;
        }

        /// <summary>
        /// Builds the general tab as a stack panel of three group boxes, serial setup above
        /// measurement settings above display and clock settings. Each group uses one wrap panel.
        /// </summary>
        private void BuildGeneralTab()
        {
            // Fill returns the panel it was given, so the new wrap panel can be assigned to
            // Content in the same statement.
            gbSerialCOMSetup.Content = Fill(new WrapPanel(),
                txtBoxChangeModbusAddress, label1, label2, rbChangeRTU, rbChangeASCII, rbChangeTCP,
                label3, cbChangeBaudRate, cbCOMPort, btnApplyChanges);
            groupBox3.Content = Fill(new WrapPanel(),
                label6, cbWiringMode, label22, cbCurrentInput, label7, cbDemandIntegrationTime,
                label43, label44, label45, label46, label47, label48, label49,
                cbSynchronizationMode, label50, txtSynchronizationHz, label88, cbVoltageInput,
                label119, txtVTPrimaryValue, label120, txtVTSecondaryValue, label121, cbVTMultiplier,
                label122, cbEnergyCountersSpeed, label20, cbDemandCalculationMode, label127, label4,
                cbFSAIndex, lblCTPrimary, lblFSA, txtCTRatio, cbFSAValue, lblCTSecondary, cbCTRatioSec,
                lblPTPrimary, txtPTRatio, lblPTSecondary, txtPTRatioSec);
            groupBox4.Content = Fill(new WrapPanel(),
                label21, txtBackLightOnTime, label23, txtGeneralDate, label24, label25, txtGeneralTime,
                cbGeneralDayOfWeek, label40, cbLanguage, cbDateFormat, cbTimeFormat, label12, label13,
                btnSyncDateTime, btnGeneralUpdate);
            // The three group boxes must already have their content, since this line only stacks
            // them. Their order here is their top-to-bottom order on the tab.
            tabSetupGeneral.Content = Fill(new StackPanel(), gbSerialCOMSetup, groupBox3, groupBox4);
        }

        /// <summary>
        /// Builds the Min/Avg/Max and waveform tabs. Each has one group box filled through a wrap
        /// panel, and that group box becomes the tab's content directly.
        /// </summary>
        private void BuildRecordingTabs()
        {
            groupBox7.Content = Fill(new WrapPanel(),
                label26, cbRecordingVariable1, label27, cbRecordingVariable2, label28, cbRecordingVariable3,
                label29, cbRecordingVariable4, label30, cbRecordingVariable5, label31, cbRecordingVariable6,
                label32, cbRecordingVariable7, label33, cbRecordingVariable8, label34, cbRecordingMode,
                label35, cbRecordingAvgIntegrationTime,
                lblRecordingFirstPeriodStart, lblRecordingFirstPeriodStop,
                lblRecordingSecondPeriodStart, lblRecordingSecondPeriodStop,
                txtRecordingFirstPeriodStart, txtRecordingFirstPeriodStop,
                txtRecordingSecondPeriodStart, txtRecordingSecondPeriodStop,
                label51, cbRecordingStartStopMode, label41, cbRecordingMaxDMDValuesReset,
                btnRecProgrammingUpdate, btnRecordingReset);
            tabSetupMinAvgMaxRecording.Content = groupBox7;

            // Ends with btnWaveformCaptureRecordingUpdateAll, the only button on the waveform tab,
            // so it wraps after the trigger combos.
            gbWaveformCaptureRecording.Content = Fill(new WrapPanel(),
                label58, txtNumberOfPeriods, label62, cbNumberOfSamples, label36, cbBitResolution,
                label37, cbTriggerTypeFirst, cbTriggerTypeSecond, btnWaveformCaptureRecordingUpdateAll);
            tabWaveformCaptureRecording.Content = gbWaveformCaptureRecording;
        }

        /// <summary>
        /// Builds the outputs, inputs and set point tabs. The outputs tab stacks three group boxes,
        /// and the other two use a single group box as their content.
        /// </summary>
        private void BuildInputOutputTabs()
        {
            gbDigitalOutput.Content = Fill(new WrapPanel(),
                label10, lblPulseDuration, cbDigitalOutputVariable, txtDigitalOutputPulseDuration, label9,
                txtDigitalOutputPulseCoefficient, lblPulseCoeff, cbDigitalOutputMode, cbDigitalOutput,
                txtDigitalOutputHysteresis, lblHysteresis, cbDigitalOutputDelay,
                rbDigitalOutputPulseProgramming, rbDigitalOutputThresholdProgramming,
                lblDigitalOutputPulseCoefficientMultiplier, lblDigitalOutputSignalValue, btnOutputUpdate);
            gbAnalogOutput.Content = Fill(new WrapPanel(),
                label11, label14, cbAnalogOutputVariable, label17, label18, cbAnalogOutputMode,
                cbAnalogOutput, btnAnalogOutputUpdate, sliderAOMinValue, sliderAOMaxValue, lblAORange);
            gbExternalModule.Content = Fill(new WrapPanel(),
                label123, label124, cbExternalModuleVariable, txtExternalModuleMinThreshold, label125,
                txtExternalModuleMaxThreshold, label126, cbExternalModuleMode, cbExternalModule);
            // Digital output, analog output and external module groups, top to bottom.
            tabSetupOutput.Content = Fill(new StackPanel(), gbDigitalOutput, gbAnalogOutput, gbExternalModule);

            gbDigitalInput.Content = Fill(new WrapPanel(),
                label15, label16, cbDigitalInputMode, txtDigitalInputPulseCoefficient, label42,
                cbDigitalInputMultiplier, cbDigitalInput, btnInputUpdate);
            tabSetupInput.Content = gbDigitalInput;

            gbSetPoint.Content = Fill(new WrapPanel(),
                cbSetPointVariable, txtSetPointDelay, label54, txtSetPointHysteresis, label55, cbSetPoint,
                txtSetPointPercentageValue, label56, label38, btnSetPointUpdateAll);
            tabSetPoint.Content = gbSetPoint;
        }

        /// <summary>
        /// Builds the time of use tab, its holidays tab and the calendar grids. It also links the
        /// calendar check boxes into the seven day-schedule arrays. The grids are filled first and
        /// then placed into gbTimeOfUse's wrap panel.
        /// </summary>
        private void BuildTimeOfUseTabs()
        {
            // Fills the extension grid with periods 9 to 15, each box followed by its label, and
            // then their seven rate combos.
            FillRows(gridTimeOfUseExtensionRegisters,
                txtTimeOfUsePeriod9, label112, txtTimeOfUsePeriod10, label113, txtTimeOfUsePeriod11, label114,
                txtTimeOfUsePeriod12, label115, txtTimeOfUsePeriod13, label116, txtTimeOfUsePeriod14, label117,
                txtTimeOfUsePeriod15, label118,
                cbTimeOfUsePeriod9Rate, cbTimeOfUsePeriod10Rate, cbTimeOfUsePeriod11Rate, cbTimeOfUsePeriod12Rate,
                cbTimeOfUsePeriod13Rate, cbTimeOfUsePeriod14Rate, cbTimeOfUsePeriod15Rate);

            // Listed day by day, Monday to Sunday, with the twelve months in order within each
            // day. That order is what lets i / 12 pick the day and i % 12 the month below.
            CheckBox[] calendar =
            {
                chbTimeOfUseJanMon, chbTimeOfUseFebMon, chbTimeOfUseMarMon, chbTimeOfUseAprMon, chbTimeOfUseMayMon, chbTimeOfUseJunMon,
                chbTimeOfUseJulMon, chbTimeOfUseAugMon, chbTimeOfUseSepMon, chbTimeOfUseOctMon, chbTimeOfUseNovMon, chbTimeOfUseDecMon,
                chbTimeOfUseJanTue, chbTimeOfUseFebTue, chbTimeOfUseMarTue, chbTimeOfUseAprTue, chbTimeOfUseMayTue, chbTimeOfUseJunTue,
                chbTimeOfUseJulTue, chbTimeOfUseAugTue, chbTimeOfUseSepTue, chbTimeOfUseOctTue, chbTimeOfUseNovTue, chbTimeOfUseDecTue,
                chbTimeOfUseJanWed, chbTimeOfUseFebWed, chbTimeOfUseMarWed, chbTimeOfUseAprWed, chbTimeOfUseMayWed, chbTimeOfUseJunWed,
                chbTimeOfUseJulWed, chbTimeOfUseAugWed, chbTimeOfUseSepWed, chbTimeOfUseOctWed, chbTimeOfUseNovWed, chbTimeOfUseDecWed,
                chbTimeOfUseJanThu, chbTimeOfUseFebThu, chbTimeOfUseMarThu, chbTimeOfUseAprThu, chbTimeOfUseMayThu, chbTimeOfUseJunThu,
                chbTimeOfUseJulThu, chbTimeOfUseAugThu, chbTimeOfUseSepThu, chbTimeOfUseOctThu, chbTimeOfUseNovThu, chbTimeOfUseDecThu,
                chbTimeOfUseJanFri, chbTimeOfUseFebFri, chbTimeOfUseMarFri, chbTimeOfUseAprFri, chbTimeOfUseMayFri, chbTimeOfUseJunFri,
                chbTimeOfUseJulFri, chbTimeOfUseAugFri, chbTimeOfUseSepFri, chbTimeOfUseOctFri, chbTimeOfUseNovFri, chbTimeOfUseDecFri,
                chbTimeOfUseJanSat, chbTimeOfUseFebSat, chbTimeOfUseMarSat, chbTimeOfUseAprSat, chbTimeOfUseMaySat, chbTimeOfUseJunSat,
                chbTimeOfUseJulSat, chbTimeOfUseAugSat, chbTimeOfUseSepSat, chbTimeOfUseOctSat, chbTimeOfUseNovSat, chbTimeOfUseDecSat,
                chbTimeOfUseJanSun, chbTimeOfUseFebSun, chbTimeOfUseMarSun, chbTimeOfUseAprSun, chbTimeOfUseMaySun, chbTimeOfUseJunSun,
                chbTimeOfUseJulSun, chbTimeOfUseAugSun, chbTimeOfUseSepSun, chbTimeOfUseOctSun, chbTimeOfUseNovSun, chbTimeOfUseDecSun
            };
            // One auto-height row per weekday.
            for (int day = 0; day < 7; day++)
                gridCalendar.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // One auto-width column per month.
            for (int month = 0; month < 12; month++)
                gridCalendar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // Maps a flat index to a cell. For example, i = 13 gives row 1, column 1, which is
            // chbTimeOfUseFebTue. i = 83 gives row 6, column 11, which is chbTimeOfUseDecSun. An
            // index of 84 or more would get a row past the last definition, and WPF would clamp it
            // into the Sunday row.
            // The same order fills the day schedule arrays that the tariff writer sends, one
            // month per word.
            CheckBox[][] schedules =
            {
                CheckBoxMondayScheduleArray, CheckBoxTuesdayScheduleArray, CheckBoxWednesdayScheduleArray,
                CheckBoxThursdayScheduleArray, CheckBoxFridayScheduleArray, CheckBoxSaturdayScheduleArray,
                CheckBoxSundayScheduleArray
            };
            // Each of the 84 check boxes gets a cell, becomes a child of gridCalendar and is
            // stored in its day's array, all in one pass over the same index.
            for (int i = 0; i < calendar.Length; i++)
            {
                Grid.SetRow(calendar[i], i / 12);
                Grid.SetColumn(calendar[i], i % 12);
                gridCalendar.Children.Add(calendar[i]);
                // For i = 30 this stores chbTimeOfUseJulWed in slot 6 of
                // CheckBoxWednesdayScheduleArray, the same box shown in row 2, column 6. Each day
                // array is indexed from 0 to 11 here, so it must exist with at least twelve slots
                // before this method runs.
                schedules[i / 12][i % 12] = calendar[i];
            }

            // gridCalendar goes in as an ordinary child, so the whole 7 by 12 check box grid takes
            // row 7 of gridTimeOfUseCalendarAll.
            FillRows(gridTimeOfUseCalendarAll,
                label74, label66, label67, label68, label69, label70, label71, gridCalendar,
                label75, label76, label77, label78, label79, label80, label81, label82, label83, label84, label85, label86,
                lblTimeOfUseStartDate, lblTimeOfUseStartDateMonth, cbTimeOfUseStartDateDay,
                lblTimeOfUseStartDateDay, cbTimeOfUseStartDateMonth);

            // Weekdays first, then the holiday box, then January to December, one per row in rows
            // 0 to 19.
            FillRows(gridTimeOfUseCalendar3100,
                chbTimeOfUseMonday3100, chbTimeOfUseTuesday3100, chbTimeOfUseWednesday3100, chbTimeOfUseThursday3100,
                chbTimeOfUseFriday3100, chbTimeOfUseSaturday3100, chbTimeOfUseSunday3100, chbTimeOfUseHoliday3100,
                chbTimeOfUseJanuary3100, chbTimeOfUseFebruary3100, chbTimeOfUseMarch3100, chbTimeOfUseApril3100,
                chbTimeOfUseMay3100, chbTimeOfUseJune3100, chbTimeOfUseJuly3100, chbTimeOfUseAugust3100,
                chbTimeOfUseSeptember3100, chbTimeOfUseOctober3100, chbTimeOfUseNovember3100, chbTimeOfUseDecember3100);

            // The three grids are listed last, so they wrap after btnTimeOfUseUpdate. Each one
            // must not already have a parent, so none of them may also appear in another Fill or
            // FillRows call.
            gbTimeOfUse.Content = Fill(new WrapPanel(),
                txtTimeOfUsePeriod1, cbTimeOfUseSchedule, label57, label39, txtTimeOfUsePeriod2, label52,
                txtTimeOfUsePeriod3, label53, txtTimeOfUsePeriod4, label59, txtTimeOfUsePeriod5, label60,
                txtTimeOfUsePeriod6, label61, txtTimeOfUsePeriod7, label63, txtTimeOfUsePeriod8, label64,
                label72, label65,
                cbTimeOfUsePeriod1Rate, cbTimeOfUsePeriod2Rate, cbTimeOfUsePeriod3Rate, cbTimeOfUsePeriod4Rate,
                cbTimeOfUsePeriod5Rate, cbTimeOfUsePeriod6Rate, cbTimeOfUsePeriod7Rate, cbTimeOfUsePeriod8Rate,
                label73, btnTimeOfUseUpdate,
                gridTimeOfUseExtensionRegisters, gridTimeOfUseCalendarAll, gridTimeOfUseCalendar3100);
            tabTimeOfUse.Content = gbTimeOfUse;

            // Rows follow this argument order exactly. Day and month combos for one holiday are
            // not kept next to each other, and the month combos within each block are listed out
            // of numeric order.
            FillRows(gridTimeOfUseHolidays,
                cbTimeOfUseHolidaysSchedule, label87, lblTimeOfUseHolidaysSchedule,
                label89, label90, label91, label92, label93, label94, label95, label103,
                cbTimeOfUseHolidaysHoliday1Day, cbTimeOfUseHolidaysHoliday2Day, cbTimeOfUseHolidaysHoliday3Day,
                cbTimeOfUseHolidaysHoliday4Day, cbTimeOfUseHolidaysHoliday5Day, cbTimeOfUseHolidaysHoliday6Day,
                cbTimeOfUseHolidaysHoliday7Day, cbTimeOfUseHolidaysHoliday8Day,
                label105, chbTimeOfUseHolidaysEnabled,
                cbTimeOfUseHolidaysHoliday2Month, cbTimeOfUseHolidaysHoliday3Month, cbTimeOfUseHolidaysHoliday1Month,
                cbTimeOfUseHolidaysHoliday5Month, cbTimeOfUseHolidaysHoliday6Month, cbTimeOfUseHolidaysHoliday7Month,
                cbTimeOfUseHolidaysHoliday8Month, cbTimeOfUseHolidaysHoliday4Month,
                label96, label97,
                cbTimeOfUseHolidaysHoliday9Day, cbTimeOfUseHolidaysHoliday10Day,
                cbTimeOfUseHolidaysHoliday10Month, cbTimeOfUseHolidaysHoliday9Month,
                label98, label99, label100, label101, label102, label104, label106, label107, label108,
                cbTimeOfUseHolidaysHoliday11Day, cbTimeOfUseHolidaysHoliday12Day, cbTimeOfUseHolidaysHoliday13Day,
                cbTimeOfUseHolidaysHoliday14Day, cbTimeOfUseHolidaysHoliday15Day, cbTimeOfUseHolidaysHoliday16Day,
                cbTimeOfUseHolidaysHoliday17Day, cbTimeOfUseHolidaysHoliday18Day,
                label109,
                cbTimeOfUseHolidaysHoliday12Month, cbTimeOfUseHolidaysHoliday13Month, cbTimeOfUseHolidaysHoliday11Month,
                cbTimeOfUseHolidaysHoliday15Month, cbTimeOfUseHolidaysHoliday16Month, cbTimeOfUseHolidaysHoliday17Month,
                cbTimeOfUseHolidaysHoliday18Month, cbTimeOfUseHolidaysHoliday14Month,
                label110, label111,
                cbTimeOfUseHolidaysHoliday19Day, cbTimeOfUseHolidaysHoliday20Day,
                cbTimeOfUseHolidaysHoliday20Month, cbTimeOfUseHolidaysHoliday19Month,
                btnTimeOfUseHolidaysUpdate, chbTimeOfUseHolidaysSaturdayAndSundayEnabled);
            // The grid goes straight into the group box, with no wrap panel between them.
            groupBox1.Content = gridTimeOfUseHolidays;
            tabTimeOfUseHolidays.Content = groupBox1;
        }

        /// <summary>
        /// Builds the recordings tab. The innermost stack panels are filled first, then the panels
        /// that contain them, then the two setup grids, and finally the five group boxes are
        /// stacked on the tab.
        /// </summary>
        private void BuildRecordingsTab()
        {
            // The return value is discarded because stackPanel1 is a field that is used further
            // down by reference.
            Fill(stackPanel1, label174, comboBox1);
            Fill(stackPanel2, label175, comboBox2);
            Fill(stackPanelRTmAM_ECParameters, stackPanel1, stackPanel2);
            Fill(stackPanel13, label176, comboBox15);
            Fill(stackPanel14, label177, comboBox16);
            Fill(stackPanelRTmAM_ECParameters2, stackPanel13, stackPanel14);
            // The two parameter panels filled above become rows 7 and 8 of this grid.
            FillRows(gridSetupRecordings,
                label134, label135, cbSetupRecordingsRate, cbSetupRecordingsMode, cbRecordingPowerSelect,
                lblRecordingPowers, stackPanelRecordingsParameters, stackPanelRTmAM_ECParameters,
                stackPanelRTmAM_ECParameters2, btnRecSetupUpdate);
            gbSetupRecordings_mAM.Content = gridSetupRecordings;

            // Three rows: label172 in row 0, the EC rate combo in row 1, the update button in row
            // 2.
            FillRows(gridSetupRecordingsEC, label172, cbSetupRecordingsRateEC, btnRecSetupUpdateEC);
            gbSetupRecordingsEC.Content = gridSetupRecordingsEC;

            gbRecordings_mAM.Content = Fill(new WrapPanel(),
                label136, label137, label138, txtBoxSetupRecordingsNumberOfRecords,
                txtBoxSetupRecordingsOldestRecord, txtBoxSetupRecordingsLastRecord, btnRecDownload, btnRecErase);
            gbRecordingsEC.Content = Fill(new WrapPanel(),
                label141, label170, label171, txtBoxSetupRecordingsNumberOfRecordsEC,
                txtBoxSetupRecordingsOldestRecordEC, txtBoxSetupRecordingsLastRecordEC, btnRecDownloadEC, btnRecEraseEC);
            gbRecordingsAll.Content = Fill(new WrapPanel(),
                lblRecordingDownloadStatus, progressBarRecordsDownload, btnRecDownloadAll, btnRecEraseAll);

            // Setup groups first, record groups next, and the combined download and erase group at
            // the bottom.
            tabSetupRecordings.Content = Fill(new StackPanel(),
                gbSetupRecordings_mAM, gbSetupRecordingsEC, gbRecordings_mAM, gbRecordingsEC, gbRecordingsAll);
        }

        /// <summary>
        /// Builds the reset tab from one group box and its wrap panel, with each reset combo paired
        /// with a label.
        /// </summary>
        private void BuildResetTab()
        {
            groupBox2.Content = Fill(new WrapPanel(),
                cbEnergyCounterReset, label8, btnReset, cbValuesReset, lblValuesReset, cbPartialECSelection,
                label128, cbPartialECSet, cbMaxReset, label131, cbMinReset, label132, cbDMDReset, label133);
            tabReset.Content = groupBox2;
        }

        /// <summary>
        /// Attaches every event handler for this control. Masked boxes are cast to TextBoxBase, so
        /// each subscription binds to the WPF TextBoxBase.TextChanged event and not to any
        /// same-named member the masked control may declare. Controls not named here, such as the
        /// calendar check boxes and most masked boxes, get no handler from this method.
        /// </summary>
        private void HookEvents()
        {
            // WPF may raise Loaded more than once, for example when the control is taken out of
            // the visual tree and put back, and QuerySetupRegisters runs each time.
            Loaded += QuerySetupRegisters;

            ((TextBoxBase)txtBoxChangeModbusAddress).TextChanged += txtGeneric_TextChanged;
            // SelectionChanged is a bubbling routed event. A change in any of these combos
            // therefore travels up through tabControlSetup, which raises the same event when the
            // tab changes.
            cbChangeBaudRate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbWiringMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbCurrentInput.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbDemandIntegrationTime.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbSynchronizationMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            ((TextBoxBase)txtSynchronizationHz).TextChanged += txtGeneric_TextChanged;
            cbVoltageInput.SelectionChanged += cbAvoidRouting_SelectionChanged;
            ((TextBoxBase)txtVTPrimaryValue).TextChanged += txtGeneric_TextChanged;
            ((TextBoxBase)txtVTSecondaryValue).TextChanged += txtGeneric_TextChanged;
            cbVTMultiplier.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbEnergyCountersSpeed.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbDemandCalculationMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            ((TextBoxBase)txtCTRatio).TextChanged += txtGeneric_TextChanged;
            cbFSAValue.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbCTRatioSec.SelectionChanged += cbAvoidRouting_SelectionChanged;
            ((TextBoxBase)txtPTRatio).TextChanged += txtGeneric_TextChanged;
            ((TextBoxBase)txtPTRatioSec).TextChanged += txtGeneric_TextChanged;
            ((TextBoxBase)txtBackLightOnTime).TextChanged += txtGeneric_TextChanged;
            ((TextBoxBase)txtGeneralDate).TextChanged += txtGeneric_TextChanged;
            ((TextBoxBase)txtGeneralTime).TextChanged += txtGeneric_TextChanged;
            cbGeneralDayOfWeek.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbLanguage.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbDateFormat.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeFormat.SelectionChanged += cbAvoidRouting_SelectionChanged;
            // Both date and time buttons of groupBox4 and the serial apply button each get a
            // distinct Click handler.
            btnSyncDateTime.Click += btnSyncDateTime_Click;
            btnGeneralUpdate.Click += btnGeneralUpdate_Click;
            btnApplyChanges.Click += btnApplyChanges_Click;

            cbRecordingVariable1.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable2.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable3.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable4.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable5.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable6.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable7.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingVariable8.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingAvgIntegrationTime.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingStartStopMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbRecordingMaxDMDValuesReset.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnRecProgrammingUpdate.Click += btnRecProgrammingUpdate_Click;
            btnRecordingReset.Click += btnRecordingReset_Click;

            cbNumberOfSamples.SelectionChanged += cbAvoidRouting_SelectionChanged;
            // The only combo hooked to a handler of its own; see the field comment on
            // cbTriggerTypeFirst.
            cbTriggerTypeFirst.SelectionChanged += cbTriggerTypeFirst_SelectionChanged;
            cbTriggerTypeSecond.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnWaveformCaptureRecordingUpdateAll.Click += btnWaveformCaptureRecordingUpdateAll_Click;

            cbDigitalOutputVariable.SelectionChanged += cbAvoidRouting_SelectionChanged;
            ((TextBoxBase)txtDigitalOutputPulseCoefficient).TextChanged += txtDigitalOutputPulseCoefficient_TextChanged;
            cbDigitalOutputMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbDigitalOutputDelay.SelectionChanged += cbAvoidRouting_SelectionChanged;
            // Both programming radio buttons use one Checked handler, which tells them apart by
            // sender.
            rbDigitalOutputPulseProgramming.Checked += rbDigitalOutputProgrammingSelected_Checked;
            rbDigitalOutputThresholdProgramming.Checked += rbDigitalOutputProgrammingSelected_Checked;
            btnOutputUpdate.Click += btnOutputUpdate_Click;
            cbAnalogOutputVariable.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbAnalogOutputMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnAnalogOutputUpdate.Click += btnAnalogOutputUpdate_Click;
            // Min and max sliders share both handlers, for value changes and for wheel input.
            sliderAOMinValue.ValueChanged += sliderValue_ValueChanged;
            sliderAOMinValue.MouseWheel += sliderValue_MouseWheel;
            sliderAOMaxValue.ValueChanged += sliderValue_ValueChanged;
            sliderAOMaxValue.MouseWheel += sliderValue_MouseWheel;
            cbExternalModuleVariable.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbExternalModuleMode.SelectionChanged += cbAvoidRouting_SelectionChanged;

            cbDigitalInputMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbDigitalInputMultiplier.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnInputUpdate.Click += btnInputUpdate_Click;

            cbSetPointVariable.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnSetPointUpdateAll.Click += btnSetPointUpdateAll_Click;

            cbTimeOfUsePeriod1Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod2Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod3Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod4Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod5Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod6Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod7Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod8Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnTimeOfUseUpdate.Click += btnTimeOfUseUpdate_Click;
            cbTimeOfUsePeriod9Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod10Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod11Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod12Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod13Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod14Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUsePeriod15Rate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseStartDateDay.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseStartDateMonth.SelectionChanged += cbAvoidRouting_SelectionChanged;

            cbTimeOfUseHolidaysSchedule.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday1Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday2Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday3Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday4Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday5Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday6Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday7Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday8Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday9Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday10Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday11Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday12Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday13Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday14Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday15Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday16Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday17Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday18Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday19Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbTimeOfUseHolidaysHoliday20Day.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnTimeOfUseHolidaysUpdate.Click += btnTimeOfUseHolidaysUpdate_Click;

            // Only the rate and mode combos of the recordings setup group are hooked; the power
            // and parameter combos are not.
            cbSetupRecordingsRate.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbSetupRecordingsMode.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnRecSetupUpdate.Click += btnRecSetupUpdate_Click;
            cbSetupRecordingsRateEC.SelectionChanged += cbAvoidRouting_SelectionChanged;
            // Same handler as btnRecSetupUpdate.
            btnRecSetupUpdateEC.Click += btnRecSetupUpdate_Click;
            btnRecDownload.Click += btnRecDownload_Click;
            btnRecErase.Click += btnRecErase_Click;
            // The EC download and erase buttons reuse the handlers of the first record group, told
            // apart by sender.
            btnRecDownloadEC.Click += btnRecDownload_Click;
            btnRecEraseEC.Click += btnRecErase_Click;
            // Download-all and erase-all each run the single-kind handler for both kinds.
            btnRecDownloadAll.Click += btnRecDownloadALL_Click;
            btnRecEraseAll.Click += btnRecEraseALL_Click;

            // Every combo on the reset tab uses the shared selection handler, and btnReset is its
            // only button.
            cbEnergyCounterReset.SelectionChanged += cbAvoidRouting_SelectionChanged;
            btnReset.Click += btnReset_Click;
            cbValuesReset.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbPartialECSelection.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbPartialECSet.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbMaxReset.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbMinReset.SelectionChanged += cbAvoidRouting_SelectionChanged;
            cbDMDReset.SelectionChanged += cbAvoidRouting_SelectionChanged;
        }

        /// <summary>
        /// Appends children in argument order and returns the same panel, so a call can sit on the
        /// right of a Content assignment. With no children it returns the panel unchanged. A child
        /// that already has a parent makes WPF throw, so each control can go through Fill or
        /// FillRows only once.
        /// </summary>
        private static Panel Fill(Panel panel, params UIElement[] children)
        {
            foreach (UIElement child in children)
                panel.Children.Add(child);
            return panel;
        }

        /// <summary>
        /// Stacks children vertically, each in a new auto-height row and all in column 0, since no
        /// columns are added. A grid that already has rows keeps them, and new children start below
        /// them. With no children the grid is left as it was.
        /// </summary>
        private static void FillRows(Grid grid, params UIElement[] children)
        {
            foreach (UIElement child in children)
            {
                // The row count taken before the new definition is added is the new row's index.
                // The first child gets row 0, and in a grid that already has two rows the next
                // child gets row 2.
                Grid.SetRow(child, grid.RowDefinitions.Count);
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.Children.Add(child);
            }
        }
    }
}
