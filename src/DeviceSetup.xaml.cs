/*
 * Code-behind for a WPF configuration panel that fills combo boxes, sliders and labels according
 * to the selected device model. Most fill methods branch on controlsInfo.SelectedDevice. They take
 * their items either from text properties of the _gui handler, passed through
 * Calculations.GetString, or from lists that TablesData and the GetSupportedValues helpers load
 * into controlsInfo. Flag arrays in GlobalData decide which digital input, digital output and baud
 * rate entries are offered. Selection and slider handlers recompute the dependent ranges and
 * labels, then call CheckUpdateControl so the update controls reflect the current edits. The _gui
 * handler must exist before any fill method that reads its properties runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Threading;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using WintoolNET209.Windows;


namespace WintoolNET209
{
    public partial class DeviceSetup : UserControl, IUserControlInvoke    
    {
        /// <summary>
        /// Runs the setup in a fixed order: the thread culture is set first, then translations are
        /// loaded, the XAML tree is built, and the device-dependent fills run. Only then is the
        /// loading indicator swapped for the controls panel.
        /// </summary>
        public DeviceSetup()
        {            
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;     // MaskedTextBox uses Tread Culture
            UITranslations.LoadTranslations();                                      // if the user has changed language InvariantCulture, 
                                                                                    // translation of the control will work well.
            InitializeComponent();

            // PHASE0
            LoadTranslate();
            // Device setup runs after LoadTranslate, so any text the fill steps look up goes
            // through the translations loaded above.
            InitializeDevices();
            
            // Visibility and the update-control state are evaluated only once the lists hold their
            // items, because CheckUpdateControl looks at the current control contents.
            CheckVisibility();
            CheckUpdateControl();

            // The loading overlay is hidden and the controls stack is shown only after every setup
            // call above has returned, so the panel appears already filled.
            LoadingControl.Visibility = Visibility.Hidden;
            this.stackPanelControls.Visibility = Visibility.Visible;

        }


		private	static Func<Variable, bool> bl = null;
		
		#region GUI HANDLER
		/// <summary>
		/// Creates a new GUIHandler and stores it in _gui, which every later fill method reads for
		/// its item texts. Replacing _gui here does not refresh lists that were filled earlier.
		/// </summary>
		private void InitializeGUI(){
			_gui = new GUIHandler();
			
			gbDigitalInput.Header = _gui.DigitalInputStringHeader;
			gbDigitalOutput.Header = _gui.DigitalOutputStringHeader;
			gbAnalogOutput.Header = _gui.AnalogOutputStringHeader;
			
			gbTimeOfUse.Header = _gui.TimeOfUseHeader;
			gbSetPoint.Header = _gui.SetPointStringHeader;

			// This header is looked up by the enum member's name as the translation key, unlike
			// the other headers, which come ready-made from _gui.
			gbExternalModule.Header = Calculations.GetString(Variable.EXTERNALMODULE.ToString());
		}

		/// <summary>
		/// The mode list is built with value true, which selects the first half of the input
		/// function options, before the input list itself is filled.
		/// </summary>
		private void InitializeInputsBehavior(){
			InitializeDigitalInputModeValues(true);
			FillDigitalInputsCombobox();
		}
		
		private void InitializeAnalogOutputBehavior(){
			FillAnalogOutputCombobox();
			FillAnalogOutputModeCombobox();
		}
		
		/// <summary>
		/// Mode values are built first with the system type (value true), and then the output list
		/// is filled with type true, so every supported output is included.
		/// </summary>
		private void InitializeOutputsBehavior(){
			InitializeDigitalOutputModeValues(true);
			FillDigitalOutputsCombobox(true);
			InitializeDigitalOutputBehavior();
		}

		private void InitializeSetPointBehavior(){
			InitializeSetPointSupportedValuesManual(true);
		}

		/// <summary>
		/// Support is decided from the stored configuration's counter type, not from
		/// controlsInfo.SelectedDevice: only type1000 enables the time-of-use rates and every other
		/// type disables them.
		/// </summary>
		private void InitializeTimeofUseBehavior(){
			bool supported;
            if (Configuration.GetCounterType() == DeviceType.type1000)
		        supported = true;
            else
                supported = false;
			SetTimeOfUseRatesOnModelSupport(supported);
		}

		private void InitializeExtendedRegistersBehavior(bool supported){
		}
		
		#endregion

        private void CheckVisibility()
        {
        }

		#region ANALOG OUTPUT HANDLER
		
		/// <summary>
		/// Derives the slider range for the analog output at position pos. Both selected items are
		/// parsed back into enums by name, so the item strings must match enum member names
		/// exactly; otherwise Enum.Parse throws. The maximum comes from
		/// AnalogOutput.GetMaxValueUnit for the chosen selection, and the step sizes come from the
		/// selection kind.
		/// </summary>
		private void InitializeAnalogOutputValues(UInt16 pos){		
			Variable variable = ((Variable) Enum.Parse(typeof(Variable), (string) cbAnalogOutputVariable.SelectedItem));
			// In the non-P3x41 branch the items of cbAnalogOutput are ValueData.Value strings, so
			// those values also have to be AnalogOutputSelection names for this parse to succeed.
			AnalogOutputSelection selection = (AnalogOutputSelection) Enum.Parse(typeof(AnalogOutputSelection), ((string) cbAnalogOutput.SelectedItem));
			
			// P3x41 and type3100 build the AnalogOutput without a connection. The other models
			// open a TableBehaviour, which the using block disposes once the maximum has been
			// read.
			if((controlsInfo.SelectedDevice == DeviceType.P3x41) || (controlsInfo.SelectedDevice == DeviceType.type3100)){			
				// The mode check works because the item positions in cbAnalogOutputMode line up
				// with the AnalogOutputMode values. The two branches differ only in whether the
				// last argument is an int or a double literal, and that choice steers which
				// constructor overload is bound.
				if((AnalogOutputMode)cbAnalogOutputMode.SelectedIndex == AnalogOutputMode.analogOutputModeControlledByCommunicationSerial)
					sliderAOMinValue.Maximum  = (double)new AnalogOutput(pos, variable, null, 0).GetMaxValueUnit(selection);
				else
					sliderAOMinValue.Maximum  = (double)new AnalogOutput(pos, variable, null, (double) 0).GetMaxValueUnit(selection);
			}
			else{
				// The connection is valid only inside this using block, so the AnalogOutput built
				// from it is used right away and not kept.
				using (TableBehaviour tabb = new TableBehaviour()){	
					if((AnalogOutputMode)cbAnalogOutputMode.SelectedIndex == AnalogOutputMode.analogOutputModeControlledByCommunicationSerial)
						sliderAOMinValue.Maximum  = (double)new AnalogOutput(pos, variable, tabb.Connection, 0).GetMaxValueUnit(selection);
					else
						sliderAOMinValue.Maximum  = (double)new AnalogOutput(pos, variable, tabb.Connection, (double) 0).GetMaxValueUnit(selection);
				}
			}
			
			// AnalogValue steps by whole units (1 and 10), percentages by 0.1 and 1, and any other
			// selection by 0.001 and 0.01. For example, percent mode moves 0.1 per arrow key and 1
			// per page.
			if(selection == AnalogOutputSelection.AnalogValue){
				sliderAOMinValue.SmallChange = 1;
				sliderAOMinValue.LargeChange = 10;
			}
			else if(selection == AnalogOutputSelection.AnalogPercentValue){
				sliderAOMinValue.SmallChange = 0.1;
				sliderAOMinValue.LargeChange = 1;
			}
			else{
				sliderAOMinValue.SmallChange = 0.001;
				sliderAOMinValue.LargeChange = 0.01;	
			}

			// The max slider copies the min slider's range and steps, so both sliders always cover
			// the same scale.
			sliderAOMaxValue.Maximum = sliderAOMinValue.Maximum;
			sliderAOMaxValue.SmallChange = sliderAOMinValue.SmallChange;
			sliderAOMaxValue.LargeChange = sliderAOMinValue.LargeChange;
		}
		
		/// <summary>
		/// P3x41 and type3100 list every AnalogOutputSelection name in enum order. Other models
		/// first reload controlsInfo.analogOutputSelection from the device's supported values and
		/// show each entry's Value, so item index i corresponds to list entry i.
		/// </summary>
		private void FillAnalogOutputCombobox(){
			cbAnalogOutput.Items.Clear();
			
			if((controlsInfo.SelectedDevice == DeviceType.P3x41) || (controlsInfo.SelectedDevice == DeviceType.type3100)){
				foreach(AnalogOutputSelection a in Enum.GetValues(typeof (AnalogOutputSelection))){
					cbAnalogOutput.Items.Add(a.ToString());
				}
				
			} else					{
				GetSupportedValuesAnalogOutput();
				foreach(ValueData item in controlsInfo.analogOutputSelection){
					cbAnalogOutput.Items.Add(item.Value);
				}					
			}
			
			// Setting the index raises cbAnalogOutput_SelectionChanged. In both branches, that
			// handler reads controlsInfo.analogOutputSelection at this index to get the output
			// position.
			cbAnalogOutput.SelectedIndex = 0;
		}

        /// <summary>
        /// The three modes are added in a fixed order because InitializeAnalogOutputValues casts
        /// SelectedIndex straight to AnalogOutputMode. Reordering these lines would change which
        /// mode each item means.
        /// </summary>
        private void FillAnalogOutputModeCombobox()
        {
            this.cbAnalogOutputMode.Items.Clear();
            cbAnalogOutputMode.Items.Add(Calculations.GetString(_gui.AnalogOutputModeWorkModeValue));
            cbAnalogOutputMode.Items.Add(Calculations.GetString(_gui.AnalogOutputModeSerialControlValue));
            cbAnalogOutputMode.Items.Add(Calculations.GetString(_gui.AnalogOutputModeInputControlledValue));
            cbAnalogOutputMode.SelectedIndex = 0;
        }
		
		/// <summary>
		/// In manual mode the current mode is disabled before the update state is rechecked. In
		/// both cases CheckUpdateControl runs, followed by CheckManualMode.
		/// </summary>
		private void btnAnalogOutputUpdate_Click(object sender, RoutedEventArgs e){
			if(IsManualMode()){
				DisableCurrentMode();
				CheckUpdateControl();
			}
			else{
				CheckUpdateControl();
			}
			CheckManualMode();
		}

        private void cbAnalogOutput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both lists must be non-empty, because InitializeAnalogOutputValues parses the
            // selected item of each. The position passed in is taken from the ValueData at the
            // same index as the visible selection.
            if (cbAnalogOutput.Items.Count > 0 && cbAnalogOutputVariable.Items.Count > 0)
                InitializeAnalogOutputValues(((ValueData)controlsInfo.analogOutputSelection[cbAnalogOutput.SelectedIndex]).Position);

            CheckUpdateControl();
        }

        private void cbAnalogOutputVariable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The variable affects the maximum computed by GetMaxValueUnit, so a variable change
            // recomputes the slider range exactly as an output change does.
            if (cbAnalogOutput.Items.Count > 0 && cbAnalogOutputVariable.Items.Count > 0)
                InitializeAnalogOutputValues(((ValueData)controlsInfo.analogOutputSelection[cbAnalogOutput.SelectedIndex]).Position);

            CheckUpdateControl();
        }

		/// <summary>
		/// Normalises both slider values and rebuilds the range label. Changing a Value inside its
		/// own ValueChanged handler raises the event again only when the value actually changes, so
		/// the second pass rounds to the same number and stops. For example, 12.34567 becomes
		/// 12.346 and the label reads "12.346 … 50.000 (W)".
		/// </summary>
		private void sliderAOMinValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
			
            // The check uses a throwaway AnalogOutput at position 0 with no connection, with the
            // variable taken from cbAnalogOutputVariable's SelectedIndex cast to Variable, not
            // from the parsed item text.
            if (new AnalogOutput((UInt16)0, (Variable)cbAnalogOutputVariable.SelectedIndex, null, 0).AnalogOutputSelection != AnalogOutputSelection.AnalogValue)
            {
                sliderAOMinValue.Value = (Math.Round((double)sliderAOMinValue.Value,3));
                sliderAOMaxValue.Value = (Math.Round((double)sliderAOMaxValue.Value,3));
                
                // Formatted with three decimals and the invariant culture, so the decimal
                // separator is a dot whatever the user's language.
                lblAORange.Content = (((double)sliderAOMinValue.Value).ToString("F3",CultureInfo.InvariantCulture)) + " " + Calculations.GetString("txtAT") + " " + (((double)sliderAOMaxValue.Value).ToString("F3",CultureInfo.InvariantCulture)) + " (W)";
            }
            else            {
				try{
					// The values are converted according to the selected variable's name. Any
					// exception from the conversion is swallowed, so the sliders keep their
					// previous values and the label below is still refreshed.
					sliderAOMinValue.Value = ConvertValue.ConvertValueData(cbAnalogOutputVariable.SelectedItem.ToString(), Convert.ToDouble(sliderAOMinValue.Value));
					sliderAOMaxValue.Value = ConvertValue.ConvertValueData(cbAnalogOutputVariable.SelectedItem.ToString(), Convert.ToDouble(sliderAOMaxValue.Value));
				}
				catch(Exception){}
				
                // Whole-number labels use "F0" without an explicit culture, so they follow the
                // thread culture that the constructor set to invariant.
                lblAORange.Content = sliderAOMinValue.Value.ToString("F0") + " " + Calculations.GetString("txtAT") + " " + sliderAOMaxValue.Value.ToString("F0");
            }
			
     
            // Runs after every slider change, so the update controls reflect the new range even
            // when the conversion above failed.
            CheckUpdateControl();
        }


        /// <summary>
        /// Mirrors the min-slider handler: moving either slider normalises both values and rewrites
        /// the same label, so the two handlers must be changed together.
        /// </summary>
        private void sliderAOMaxValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
			
            if (new AnalogOutput((UInt16)0, (Variable)cbAnalogOutputVariable.SelectedIndex, null, 0).AnalogOutputSelection != AnalogOutputSelection.AnalogValue)
            {
                sliderAOMinValue.Value = (Math.Round((double)sliderAOMinValue.Value,3));
                sliderAOMaxValue.Value = (Math.Round((double)sliderAOMaxValue.Value,3));
                
                lblAORange.Content = (((double)sliderAOMinValue.Value).ToString("F3",CultureInfo.InvariantCulture)) + " " + Calculations.GetString("txtAT") + " " + (((double)sliderAOMaxValue.Value).ToString("F3",CultureInfo.InvariantCulture)) + " (W)";
            }
            else            {
				try{
					sliderAOMinValue.Value = ConvertValue.ConvertValueData(cbAnalogOutputVariable.SelectedItem.ToString(), Convert.ToDouble(sliderAOMinValue.Value));
					sliderAOMaxValue.Value = ConvertValue.ConvertValueData(cbAnalogOutputVariable.SelectedItem.ToString(), Convert.ToDouble(sliderAOMaxValue.Value));
				}
				catch(Exception){}
				
                lblAORange.Content = sliderAOMinValue.Value.ToString("F0") + " " + Calculations.GetString("txtAT") + " " + sliderAOMaxValue.Value.ToString("F0");
            }

            
            CheckUpdateControl();
        }



        /// <summary>
        /// Any text edit in the masked box triggers a recheck of the update controls, including
        /// edits made while typing.
        /// </summary>
        private void MaskedRTACOEBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            CheckUpdateControl();
        }
		#endregion
		

		#region AUTOMATIC DATE & TIME HANDLER
		        
		/// <summary>
		/// Each call creates and starts a new thread and stores it in DateTimeControlThread,
		/// replacing any earlier reference.
		/// </summary>
		private void StartTimeRoutine(){
			DateTimeControlThread = new Thread(new ThreadStart(UpdateDateTimeValues));
            DateTimeControlThread.Start();
		}

		/// <summary>
		/// Aborts only the thread held in DateTimeControlThread; the null check covers the case
		/// where StartTimeRoutine never ran.
		/// </summary>
		private void StopTimeRoutine(){
			if (DateTimeControlThread != null)
                DateTimeControlThread.Abort();
		}
		
		/// <summary>
		/// Loops without end, and the loop ends only when the thread is aborted. Dispatcher.Invoke
		/// is synchronous, so each pass waits until ReadDateTime has run on serialSetupWindow's UI
		/// thread before starting the next.
		/// </summary>
		private void UpdateDateTimeValues(){
			while (true)
                serialSetupWindow.Dispatcher.Invoke(new WorkDelegate(ReadDateTime));
		}
		#endregion
		
		#region SERIAL SETTINGS COMBOBOXES
		
		/// <summary>
		/// Fills the port list on each of the three serial tabs (SerialPortTab 0 to 2) with the
		/// names of the ports in GlobalData.serialPortList that are currently open.
		/// </summary>
		private void FillCOM(){
			ComboBox cOMPort;

			for(int i = 0; i < 3; i++){
				cOMPort = GetSerialPort((SerialPortTab) i);
				cOMPort.Items.Clear();
				
				foreach (System.IO.Ports.SerialPort sp in GlobalData.serialPortList){
					// Ports that are not open are skipped, so item positions count only open
					// ports. For example, with a closed first port and two open ones, index 0 is
					// the second port in the global list.
					if(sp.IsOpen)
						cOMPort.Items.Add(sp.PortName);
				}
				
				if(cOMPort.Items.Count > 0){
					// The same configured Port value is used as the index on all three tabs. It is
					// a position in the filtered list of open ports, not a port number.
					cOMPort.SelectedIndex = (int)Configuration.GetCOMConfiguration().Port;
				} else
					cOMPort.SelectedIndex = -1;
			}
		}

        /// <summary>
        /// Builds the baud rate list on each of the three tabs from the Baudrate enum, walking from
        /// the last value to the first. GlobalData.BaudRateCounter gates each entry by the same
        /// position, so it needs at least as many entries as the enum.
        /// </summary>
        private void FillBaudRate()
        {
            int loop;
			string baudrate;

			for(int i = 0; i < 3; i++){
				GetSerialBaudrate((SerialPortTab) i).Items.Clear();
				var BaudData = Enum.GetValues(typeof (Baudrate));
				for (loop = BaudData.Length - 1; loop >= 0; loop--)
				{
					// Worked example: with enum values B0, B1, B2 and flags true, false, true, the
					// items become B2 then B0.
					if (GlobalData.BaudRateCounter[loop] == true)
					{
						baudrate = Calculations.GetString(BaudData.GetValue(loop).ToString());
						// The displayed text is the translated enum name with " bps" removed, so
						// the list shows bare numbers.
						GetSerialBaudrate((SerialPortTab) i).Items.Add(baudrate.Replace(" bps", ""));
					}
				}
				// Selects the last item, which, because the list is built in reverse, is the
				// enabled value with the lowest enum position (B0 in the example above).
				GetSerialBaudrate((SerialPortTab) i).SelectedIndex = GetSerialBaudrate((SerialPortTab) i).Items.Count - 1;
			}
        }
		
		#endregion
		
		#region SETPOINT CONFIGURATION
		
		/// <summary>
		/// Rebuilds the digital input mode list. First a no-assign entry is added, then one option
		/// per enabled flag in GlobalData.digitalInputTypesValue. The device type decides whether
		/// variable tables are loaded into controlsInfo, and value chooses which half of the option
		/// flags is used.
		/// </summary>
		private void InitializeDigitalInputModeValues(bool value)
		{
			this.cbSetPointVariable.Items.Clear();
			this.cbDigitalInputMode.Items.Clear();
			
			
			// Only type3100, P3x41, type1000 and type2000 load the digital input variables into
			// controlsInfo. type4000 and any other model leave them as they were.
			switch (controlsInfo.SelectedDevice)
            {
				case DeviceType.type3100:
				case DeviceType.P3x41:
	                TablesData.GetDigitalInputVariablesValue(controlsInfo);
					break;
				case DeviceType.type4000:
					break;	
				case DeviceType.type1000:
				case DeviceType.type2000:
	                TablesData.GetDigitalInputVariablesValue(controlsInfo);
					break;	
               	default:					
					break;
            }
			
			// This None entry in cbSetPointVariable is cleared again whenever the setpoint mode or
			// variable fill methods run afterwards.
			this.cbSetPointVariable.Items.Add(Calculations.GetString(_gui.NoneStringContent));
			
	        // The no-assign entry always sits at index 0, so function options start at index 1.
	        this.cbDigitalInputMode.Items.Add(Calculations.GetString(_gui.DIModeNoAssignAssociatedFunctionContent, false));	
			
			// DIModeAssociatedFunctionOptions holds interleaved pairs. P3x41 takes the odd entries
			// (2i+1 for flags 0 to 6), and with value false it adds no options at all.
			if((controlsInfo.SelectedDevice == DeviceType.P3x41)){
				if (value){
					for(int i = 0; i <= 6; i++)
		                 if (GlobalData.digitalInputTypesValue[i] == true)
		                     this.cbDigitalInputMode.Items.Add(Calculations.GetString(_gui.DIModeAssociatedFunctionOptions[2 * i + 1])); //Text
		        }
				
			}
			else {
				if (value){
					// Other models with value true use flags 0 to 6 and the even entries 0, 2 …
					// 12. For example, if only flag 2 is set, option 4 is added and ends up
					// selected.
					for(int i = 0; i < 7; i++)
		                 if (GlobalData.digitalInputTypesValue[i] == true)
		                     this.cbDigitalInputMode.Items.Add(Calculations.GetString(_gui.DIModeAssociatedFunctionOptions[2 * i])); //Text
		        }
				else{
					// With value false the flags 7 to 13 are used, mapping to the even entries 14
					// … 26.
					for(int i = 7; i < 14; i++)
		                 if (GlobalData.digitalInputTypesValue[i] == true)
		                     this.cbDigitalInputMode.Items.Add(Calculations.GetString(_gui.DIModeAssociatedFunctionOptions[2 * i])); //Text
				}
			}
			
			// default selection
			if(cbDigitalInputMode.Items.Count > 1)
				this.cbDigitalInputMode.SelectedIndex = 1;
			else
				this.cbDigitalInputMode.SelectedIndex = 0;
		}

		/// <summary>
		/// Parameterless overload that always builds the first-half option set.
		/// </summary>
		private void InitializeDigitalInputModeValues(){
			InitializeDigitalInputModeValues(true);
		}
		
		/// <summary>
		/// Fills the digital input list either by binding an array (P3x41) or by adding item
		/// strings (other models). Both paths start from an empty, unbound list.
		/// </summary>
		private void FillDigitalInputsCombobox()
		{
			// ItemsSource is cleared before Items.Clear, because WPF throws
			// InvalidOperationException when Items is modified while an ItemsSource is bound.
			cbDigitalInput.ItemsSource = null;
			cbDigitalInput.Items.Clear();
						
			if(controlsInfo.SelectedDevice == DeviceType.P3x41)
			{				
				// Slot 0 of the two-element array keeps the DigitalInput default (the enum's zero
				// value), and slot 1 holds Input2. Index 0 is selected.
				DigitalInput[] ar = new DigitalInput[2];
				ar[1] = DigitalInput.Input2;
				cbDigitalInput.ItemsSource = ar;
				cbDigitalInput.SelectedIndex = 0;
			} else					{
				// The supported pulse weights are reloaded into controlsInfo first, and each
				// entry's Value is added in order, so item i matches list entry i.
				GetSupportedValuesDigitalInputPulseWeight();
				foreach(ValueData item in controlsInfo.digitalInputPulseWeight)
				{
					cbDigitalInput.Items.Add(item.Value);
				}					
				cbDigitalInput.SelectedIndex = 0;
			}
		}
		
		private void cbDigitalInput_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			// The -1 guard covers the moment the list is cleared. Because the items were filled
			// from the same list in the same order, the coefficient box shows the selected entry's
			// own Value text.
			if((controlsInfo.SelectedDevice != DeviceType.P3x41) && (cbDigitalInput.SelectedIndex != -1))
				txtDigitalInputPulseCoefficient.Text = ((ValueData)controlsInfo.digitalInputPulseWeight[cbDigitalInput.SelectedIndex]).Value;
				
			CheckUpdateControl();
		}
		#endregion

		#region EXTERNAL MODULE CONFIGURATION

		/// <summary>
		/// Fills the external module lists for assignment, mode and variable, each with its first
		/// entry selected.
		/// </summary>
		private void InitializeExternalModuleBehavior() {
			FillExternalModuleCombobox();
			FillExternalModuleModeCombobox();
			FillExternalModuleVariableCombobox();
		}

		private void FillExternalModuleCombobox() {
			cbExternalModule.Items.Clear();
			
			ExternalModuleAssignment[] extMods = (ExternalModuleAssignment[]) Enum.GetValues(typeof (ExternalModuleAssignment));
			// Starts at index 1, so the first enum value by underlying value is never offered. The
			// handler's +1 shift maps back correctly only while the underlying values are
			// consecutive from zero.
			for (int i = 1; i < extMods.Length; i++)
				cbExternalModule.Items.Add(extMods[i]);
			cbExternalModule.SelectedIndex = 0;
		}

		/// <summary>
		/// Every ExternalModuleMode value is added as an enum object, so the list shows each
		/// member's ToString text.
		/// </summary>
		private void FillExternalModuleModeCombobox() {
			cbExternalModuleMode.Items.Clear();
			
			ExternalModuleMode[] extModModes = (ExternalModuleMode[]) Enum.GetValues(typeof (ExternalModuleMode));
			foreach (var extModMode in extModModes) {
				cbExternalModuleMode.Items.Add(extModMode);
			}
            		
			cbExternalModuleMode.SelectedIndex = 0;
		}
		
		private void FillExternalModuleVariableCombobox() {
			cbExternalModuleVariable.Items.Clear();
			
			// FSA is always the first entry, ahead of the variables from VariablesArrays.
			cbExternalModuleVariable.Items.Add(Variable.FSA);
			foreach (var extModVariable in VariablesArrays.GetExternalModuleVariables()) {
				cbExternalModuleVariable.Items.Add(extModVariable);
			}
					
			cbExternalModuleVariable.SelectedIndex = 0;
		}

        private void cbExternalModule_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// The list starts at the second enum value, so the SelectedIndex is shifted by one
			// before the cast. The result matches the item shown, which is what the Analog checks
			// below compare against.
			ExternalModuleAssignment externalModule = (ExternalModuleAssignment) (cbExternalModule.SelectedIndex + 1);
			// Only the two analog assignments (0-10 V and 0-20 mA) use thresholds.
			bool analogMode = (externalModule == ExternalModuleAssignment.Analog0To10V) ||
				(externalModule == ExternalModuleAssignment.Analog0To20mA);
			
            // Hidden, rather than Collapsed, keeps the threshold boxes' layout space, so the
            // neighbouring controls do not move when the assignment changes.
            txtExternalModuleMinThreshold.Visibility = analogMode ? Visibility.Visible : Visibility.Hidden;
            txtExternalModuleMaxThreshold.Visibility = analogMode ? Visibility.Visible : Visibility.Hidden;

            // The controls are handed over by ref so the helper can refresh what they display from
            // the current assignment.
            ControlsValueToDeviceValue.ExternalModuleValueToDisplayValue(ref cbExternalModule, ref cbExternalModuleMode, ref cbExternalModuleVariable, ref txtExternalModuleMinThreshold, ref txtExternalModuleMaxThreshold);

			CheckUpdateControl();
		}
		#endregion		

		#region SET POINT CONFIGURATION
		
		/// <summary>
		/// The order matters: tab visibility is set first, then the output list (digital outputs
		/// when value is true, alarms when false), then the two variable fills, and finally the
		/// first output is selected.
		/// </summary>
		private void InitializeSetpointBehavior(bool value)
		{
			CheckSetPointApplicabilityFromModel();
			FillSetPointOutputSelectionCombobox(value);
			FillSetPointModeCombobox();
			FillSetPointVariableCombobox();	
			cbSetPoint.SelectedIndex = 0;
		}
		
		private void CheckSetPointApplicabilityFromModel(){
			// The setpoint tab is collapsed, taking no layout space, for P3x41 and type3100Lite,
			// and is visible for every other model.
			if (controlsInfo.SelectedDevice == DeviceType.P3x41)
				this.tabSetPoint.Visibility = Visibility.Collapsed;
            else if(controlsInfo.SelectedDevice == DeviceType.type3100Lite)
                this.tabSetPoint.Visibility = Visibility.Collapsed;   
			else
				this.tabSetPoint.Visibility = Visibility.Visible;
		}
		
		/// <summary>
		/// For P3x41, type true gives six entries numbered 7 to 12, and type false gives twelve
		/// alarm entries numbered 1 to 12. Other models reload the supported output or alarm lists
		/// into controlsInfo and show each entry's Value.
		/// </summary>
		private void FillSetPointOutputSelectionCombobox(bool type){
			this.cbSetPoint.Items.Clear();
			if(controlsInfo.SelectedDevice == DeviceType.P3x41)
			{
				int tempi;
				string temps;
				if(type){
					for (int i = 1;i<=6;i++){
						// Worked example: the loop i=1 produces "<prefix> 7", and i=6 produces
						// "<prefix> 12".
						tempi = i + 6;
						temps = Calculations.GetString(_gui.digitalOutputPrefix);
						cbSetPoint.Items.Add(temps + " " + tempi.ToString());
					}
				}else{
					for (int i = 1;i<=12;i++){
						temps = Calculations.GetString(_gui.SPAlarmStringContent);
						// Removes the single character at index 11 of the alarm text and appends a
						// space and the number. The translated text needs at least 12 characters,
						// or String.Remove throws ArgumentOutOfRangeException.
						temps = temps.Remove(11,1)+" "+i;
						cbSetPoint.Items.Add(temps);
					}
				}
			}
			else{
				if(type){
					// Digital outputs come from controlsInfo.digitalOutputs after they are
					// reloaded, and alarms come from setPointAlarmOutpuValues.
					GetSupportedValuesSetPointDigitalOutput();
					foreach(ValueData item in controlsInfo.digitalOutputs){
						cbSetPoint.Items.Add(item.Value);
					}
			}else{
					GetSupportedValuesSetPointAlarm();
					foreach(ValueData item in controlsInfo.setPointAlarmOutpuValues){
						cbSetPoint.Items.Add(item.Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Despite its name, this method repopulates cbSetPointVariable with a None entry and loads
		/// device variable tables into controlsInfo. It adds no mode items.
		/// </summary>
		private void FillSetPointModeCombobox(){
			this.cbSetPointVariable.Items.Clear();
			this.cbSetPointVariable.Items.Add(Calculations.GetString(_gui.NoneStringContent));
			
			// P3x41 loads the setpoint variable table, type4000 loads nothing, and every other
			// model, type3100 included, loads the common variables.
			switch (controlsInfo.SelectedDevice)
            {
				case DeviceType.type3100:
	                TablesData.GetCommonVariablesValue(controlsInfo);
					break;
				case DeviceType.type4000:
					break;
				case DeviceType.P3x41:
	                TablesData.GetSPVariableValue(controlsInfo);
					break;
               	default:
	                TablesData.GetCommonVariablesValue(controlsInfo);
					break;
            }
            
		}

        /// <summary>
        /// Runs after the mode fill and clears cbSetPointVariable again, so the first item becomes
        /// the no-variable text. Beyond that, it only loads tables into controlsInfo before
        /// ChangeVariablesNaming runs.
        /// </summary>
        private void FillSetPointVariableCombobox()
        {
            this.cbSetPointVariable.Items.Clear();
            this.cbSetPointVariable.Items.Add(Calculations.GetString(_gui.SPNoVariableStringContent, false));

            switch (controlsInfo.SelectedDevice)
            {
                case DeviceType.type3100:
                    TablesData.GetCommonVariablesValue(controlsInfo);
                    break;
                case DeviceType.type4000:
                    // type4000 loads both the setpoint table and the all-phase table, while the
                    // other models load a single table.
                    TablesData.GetSetpointVariablesValue(controlsInfo);
                    TablesData.GetAllPhaseVariablesValue(controlsInfo);
                    break;
                case DeviceType.P3x41:
                    TablesData.GetSPVariableValue(controlsInfo);
                    break;
                default:
                    TablesData.GetCommonVariablesValue(controlsInfo);
                    break;
            }

            ChangeVariablesNaming();
        }

        #endregion
		
		#region DIGITAL OUTPUTS HANDLER
	
		/// <summary>
		/// Rebuilds the digital output variable list and the mode list. The wiring system is read
		/// through GetSystemType when value is true and through GetSPType when false. A None entry
		/// always comes first, followed by a model- and wiring-specific set of measurement names.
		/// </summary>
		private void InitializeDigitalOutputModeValues(bool value)
		{
			int param;
			
			if (value)
                param = GetSystemType(controlsInfo);
            else
                param = GetSPType(controlsInfo);
			
			this.cbDigitalOutputVariable.Items.Clear();
			this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.NoneStringContent));
			
			switch(controlsInfo.SelectedDevice){
				case DeviceType.type3100:					
					// For type3100 the item count depends on the wiring: 4-wire adds 16 entries,
					// 3-wire 22, Av2Wire 15, and any other system the 14-entry list.
					if (param == (int) SystemType.system4Wire){
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPtStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa2StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQtStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa2StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesStStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa2StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFta, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa1, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa2, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
					}
					else if (param != (int) SystemType.systemAv2Wire){
						if (param == (int) SystemType.system3Wire){
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPtStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa2StringContent, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQtStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa2StringContent, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesStStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa2StringContent, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFta, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa1, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa2, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesU21StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesU23StringContent, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE21StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE23StringContent, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI2StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI3StringContent, false));

							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
						}else{
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPtStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQtStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesStStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFta, false));
							
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesU21StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesU23StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE21StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE23StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI1StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI2AlternativeString, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI3StringContent, false));
							this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
						}
					}
					else {
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPtStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa1StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQtStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa1StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesStStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa1StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFta, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa1, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesU21StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE21StringContent, false));
						
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI1StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI2StringContent, false));
						this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
					}
					break;
				// P3x41 adds its own 17 per-channel entries regardless of param.
				case DeviceType.P3x41:
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPaStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPbStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPTStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQaStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQbStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQTStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSaStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSbStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFaStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFbStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIFA3100StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIFBStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIAStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIBStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
					break;
				// type4000 adds eight entries regardless of param.
				case DeviceType.type4000:
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPtStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPgStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQtStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQgStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIa1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
					break;
				// Every other model gets 20 entries regardless of param.
				default:
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPtStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPa2StringContent, false));
					
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQtStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesQa2StringContent, false));
					
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesStStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesSa2StringContent, false));
					
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFta, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa1, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesPFa2, false));
					
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesVTPrimaryVoltageStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesE21StringContent, false));
					
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI1StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesI2StringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIaStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesIbStringContent, false));
					this.cbDigitalOutputVariable.Items.Add(Calculations.GetString(_gui.VariablesF1StringContent, false));
					break;
			}
			
			
			// The seven output modes are added in a fixed order regardless of model.
			this.cbDigitalOutputMode.Items.Clear();
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModeOutputTimeOfUseOptionContent, false));
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModePulseWithReverseEnergyOrWhenReverseReactivePowerOptionContent, false));
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModePulseWithForwardEnergyOrWhenForwardReactivePowerOptionContent, false));
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModeControlledByCommunicationSerialOptionContent, false));
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModeTriggeredByEndOfDemandOptionContent, false));
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModePartialPulseWithReverseEnergyOrWhenReverseReactivePowerOptionContent, false));
			this.cbDigitalOutputMode.Items.Add(Calculations.GetString(_gui.DOModePartialPulseWithForwardEnergyOrWhenForwardReactivePowerOptionContent, false));

			// default selection
			if(cbDigitalOutputMode.Items.Count > 1)
				this.cbDigitalOutputMode.SelectedIndex = 1;
			else
				this.cbDigitalOutputMode.SelectedIndex = 0;
		}

		/// <summary>
		/// Parameterless overload that always reads the system type.
		/// </summary>
		private void InitializeDigitalOutputModeValues(){
			InitializeDigitalOutputModeValues(true);
		}
		
		/// <summary>
		/// For P3x41 each enabled flag in GlobalData.digitalOutputTypesValue becomes an item,
		/// numbered i+1 when type is true and i+6 when false. For example, flags true, false, true
		/// give "1" and "3", or "6" and "8". Other models show the supported pulse weights.
		/// </summary>
		private void FillDigitalOutputsCombobox(bool type){
		
			cbDigitalOutput.Items.Clear();
			
			if(controlsInfo.SelectedDevice == DeviceType.P3x41)
			{
				int tempi;
				if(type){
					for (int i =0;i<GlobalData.digitalOutputTypesValue.Length;i++){
						if(GlobalData.digitalOutputTypesValue[i] ){
							tempi=i+1;
							cbDigitalOutput.Items.Add( tempi.ToString());
						}
					}
				}else{
					for (int i =0;i<GlobalData.digitalOutputTypesValue.Length;i++){
						if(GlobalData.digitalOutputTypesValue[i]){
							cbDigitalOutput.Items.Add((i+6).ToString());
						}
					}
				}
				
			} 
			else					{
				// The supported pulse weights are reloaded into controlsInfo before the filter
				// below runs.
				GetSupportedValuesDigitalOutputPulseWeight();
				foreach(ValueData item in controlsInfo.digitalOutputPulseWeight)
				{
					// With type false, entries whose Key equals the DigitalOutput1 or
					// DigitalOutput7 names (compared case-insensitively) are left out; with type
					// true every entry is kept. Key must be a string, or the cast throws
					// InvalidCastException.
					if((!(String.Equals((String)item.Key, DigitalOutputPulseWeightAssignment.DigitalOutput1.ToString(),StringComparison.InvariantCultureIgnoreCase))&&
					    !(String.Equals((String)item.Key, DigitalOutputPulseWeightAssignment.DigitalOutput7.ToString(),StringComparison.InvariantCultureIgnoreCase)))||type)
						cbDigitalOutput.Items.Add(item.Value);
				}

			}
			cbDigitalOutput.SelectedIndex = 0;
		}
        
		private void InitializeDigitalOutputBehavior()
		{	
		}

        #endregion
	
		
		#region DEMAND AND ENERGY CALIBRATION
		
		/// <summary>
		/// Fills the six calibration lists in sequence, current and voltage transformers first,
		/// then the ratios and secondaries.
		/// </summary>
		private void FillDemandAndEnergyCalibrationParameters(){
		
			FillCTPP();
			FillPTPS();
			FillCTRatio();
			FillPTRatio();
			FillCTRatioSecondary();
			FillPTRatioSecondary();
		}
		#endregion
		
		
		
		#region PARTIAL EC SELECTION
		
		/// <summary>
		/// The five options are added in a fixed order, and None at index 0 is selected.
		/// </summary>
		private void InitializePartialECSelectionValues() {
			cbPartialECSelection.Items.Clear();   
            cbPartialECSelection.Items.Add(Calculations.GetString(_gui.NoneStringContent));
            cbPartialECSelection.Items.Add(Calculations.GetString(_gui.ReverseEnergyRatesStringContent));
            cbPartialECSelection.Items.Add(Calculations.GetString(_gui.AllEnergyRatesStringContent));
            cbPartialECSelection.Items.Add(Calculations.GetString(_gui.AllPositiveReceivedStringContent));
            cbPartialECSelection.Items.Add(Calculations.GetString(_gui.AllNegativeDeliveredStringContent));
			cbPartialECSelection.SelectedIndex = 0;
		}
		
		#endregion

        #region Recordings CMB for avg record and variable assignment
        
		/// <summary>
		/// type1000, type2000 and unknown models get the same five minute-based periods, while
		/// type3100 gets four integration modes. No selection is made here.
		/// </summary>
		private void InitializeRecordingAvgIntegrationTimeValues()
        {
            cbRecordingAvgIntegrationTime.Items.Clear();

            switch (controlsInfo.SelectedDevice)
            {
				case DeviceType.type1000:
				case DeviceType.type2000:
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes1StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes5StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes15StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes30StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes60StringContent));
					break;
	            case DeviceType.type3100:
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchDemandIntegrationTimeSecondsContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchDemandIntegrationTimeMinutesRealTimeContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchDemandIntegrationTimeMinutesAccumulationContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchDemandIntegrationTimeMinutesBlockSlidingContent));
                    break;
            
                default:
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes1StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes5StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes15StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes30StringContent));
                    cbRecordingAvgIntegrationTime.Items.Add(Calculations.GetString(_gui.batchTimeMinutes60StringContent));
                    break;
            }
        }


        /// <summary>
        /// Clears all eight recording variable lists and refills them per model. Some models hand
        /// all eight controls to TablesData.GetRecordingVariables, while type4000 composes the
        /// lists here from phase and common string collections. Only type3100, type3100Lite and the
        /// default path select index 0 afterwards.
        /// </summary>
        private void InitializeRecordingVariableAssignment()
        {
            int i;
            int j;
            ComboBox cbRecordingVariable = null;

            cbRecordingVariable1.Items.Clear();
            cbRecordingVariable2.Items.Clear();
            cbRecordingVariable3.Items.Clear();
            cbRecordingVariable4.Items.Clear();
            cbRecordingVariable5.Items.Clear();
            cbRecordingVariable6.Items.Clear();
            cbRecordingVariable7.Items.Clear();
            cbRecordingVariable8.Items.Clear();

            switch (controlsInfo.SelectedDevice)
            {

                case DeviceType.type1000:   // Tolling Device Recording Variable Assignment
                case DeviceType.type2000:   // Tolling Device Recording Variable Assignment
                    TablesData.GetRecordingVariables(cbRecordingVariable1, cbRecordingVariable2, cbRecordingVariable3, cbRecordingVariable4, cbRecordingVariable5,
						                                   cbRecordingVariable6, cbRecordingVariable7, cbRecordingVariable8, controlsInfo);
                    break;

                case DeviceType.type4000:
                    cbRecordingVariable1.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    TablesData.GetPhase1VariablesValue(controlsInfo);
                    TablesData.GetPhase2VariablesValue(controlsInfo);
                    TablesData.GetCommonVariablesValue(controlsInfo);
                    // Empties each of the eight lists item by item. Removal runs from the last
                    // index down, so RemoveAt never shifts an index that is still to be visited.
                    for (i = 0; i < 8; i++)
                    {
                        // Maps the loop counter to the matching control; values 0 to 7 cover every
                        // case, so the default branch is never reached.
                        switch (i)
                        {
                            case 0:
                                cbRecordingVariable = cbRecordingVariable1;
                                break;

                            case 1:
                                cbRecordingVariable = cbRecordingVariable2;
                                break;

                            case 2:
                                cbRecordingVariable = cbRecordingVariable3;
                                break;

                            case 3:
                                cbRecordingVariable = cbRecordingVariable4;
                                break;

                            case 4:
                                cbRecordingVariable = cbRecordingVariable5;
                                break;

                            case 5:
                                cbRecordingVariable = cbRecordingVariable6;
                                break;

                            case 6:
                                cbRecordingVariable = cbRecordingVariable7;
                                break;

                            case 7:
                                cbRecordingVariable = cbRecordingVariable8;
                                break;

                            default:
                                break;
                        }
                        for (j = (cbRecordingVariable.Items.Count - 1); j >= 0; j--)
                            cbRecordingVariable.Items.RemoveAt(j);
                    }
                    for (i = 0; i < 8; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                cbRecordingVariable = cbRecordingVariable1;
                                break;

                            case 1:
                                cbRecordingVariable = cbRecordingVariable2;
                                break;

                            case 2:
                                cbRecordingVariable = cbRecordingVariable3;
                                break;

                            case 3:
                                cbRecordingVariable = cbRecordingVariable4;
                                break;

                            case 4:
                                cbRecordingVariable = cbRecordingVariable5;
                                break;

                            case 5:
                                cbRecordingVariable = cbRecordingVariable6;
                                break;

                            case 6:
                                cbRecordingVariable = cbRecordingVariable7;
                                break;

                            case 7:
                                cbRecordingVariable = cbRecordingVariable8;
                                break;

                            default:
                                break;
                        }
                        // Each list receives the same sequence: phase 1, then phase 2 when
                        // allowed, then shared phase 1+2, then phase 3 for four-CT setups, and
                        // finally controlsInfo.commonVariables.
                        foreach (string lb in phase1StringVariables)
                            cbRecordingVariable.Items.Add(lb);
                        // Phase 2 entries are skipped only when the aux power configuration's enum
                        // name equals the translated less-than-4-wire text.
                        if ((Enum.GetName(typeof(SystemType), controlsInfo.AuxPowerConfiguration) != Calculations.GetString(_gui.systemLess4WireCOMBOStringContent, false)))
                            foreach (string lb in phase2StringVariables)
                                cbRecordingVariable.Items.Add(lb);
                        foreach (string lb in phase12CommonStringVariables)
                            cbRecordingVariable.Items.Add(lb);
                        // The CT configuration is cast to UInt16 and compared with the int values
                        // of fourCTs4400 and four720CTs; any other configuration adds no phase 3
                        // entries.
                        switch ((UInt16)controlsInfo.Ct4400Config)
                        {
                            case (int)CTConfigurationChange4400.fourCTs4400:
                            case (int)CTConfigurationChange4400.four720CTs:
                                foreach (string lb in phase3CommonStringVariables)
                                    cbRecordingVariable.Items.Add(lb);
                                break;

                            default:
                                break;
                        }
                        // These are the common variables that TablesData.GetCommonVariablesValue
                        // loaded into controlsInfo before the loops.
                        foreach (string lb in controlsInfo.commonVariables)
                            cbRecordingVariable.Items.Add(lb);
                    }
                    break;
                // type3100Lite and type3100 take the same path: the table helper fills all eight
                // lists and the first entry of each is then selected.
                case DeviceType.type3100Lite:
                    TablesData.GetRecordingVariables(cbRecordingVariable1, cbRecordingVariable2, cbRecordingVariable3, cbRecordingVariable4, cbRecordingVariable5,
						                                   cbRecordingVariable6, cbRecordingVariable7, cbRecordingVariable8, controlsInfo);
                    cbRecordingVariable1.SelectedIndex = 0;
                    cbRecordingVariable2.SelectedIndex = 0;
                    cbRecordingVariable3.SelectedIndex = 0;
                    cbRecordingVariable4.SelectedIndex = 0;
                    cbRecordingVariable5.SelectedIndex = 0;
                    cbRecordingVariable6.SelectedIndex = 0;
                    cbRecordingVariable7.SelectedIndex = 0;
                    cbRecordingVariable8.SelectedIndex = 0;
                    break;
                case DeviceType.type3100:
                    TablesData.GetRecordingVariables(cbRecordingVariable1, cbRecordingVariable2, cbRecordingVariable3, cbRecordingVariable4, cbRecordingVariable5,
						                                   cbRecordingVariable6, cbRecordingVariable7, cbRecordingVariable8, controlsInfo);
                    cbRecordingVariable1.SelectedIndex = 0;
                    cbRecordingVariable2.SelectedIndex = 0;
                    cbRecordingVariable3.SelectedIndex = 0;
                    cbRecordingVariable4.SelectedIndex = 0;
                    cbRecordingVariable5.SelectedIndex = 0;
                    cbRecordingVariable6.SelectedIndex = 0;
                    cbRecordingVariable7.SelectedIndex = 0;
                    cbRecordingVariable8.SelectedIndex = 0;
                    break;
                // Unknown models show only a None entry in each list. The all-phase table is
                // loaded into controlsInfo but not added to these lists here.
                default:
                    cbRecordingVariable1.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable2.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable3.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable4.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable5.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable6.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable7.Items.Add(Calculations.GetString(_gui.NoneStringContent));
                    cbRecordingVariable8.Items.Add(Calculations.GetString(_gui.NoneStringContent));
					
					TablesData.GetAllPhaseVariablesValue(controlsInfo);
                    cbRecordingVariable1.SelectedIndex = 0;
                    cbRecordingVariable2.SelectedIndex = 0;
                    cbRecordingVariable3.SelectedIndex = 0;
                    cbRecordingVariable4.SelectedIndex = 0;
                    cbRecordingVariable5.SelectedIndex = 0;
                    cbRecordingVariable6.SelectedIndex = 0;
                    cbRecordingVariable7.SelectedIndex = 0;
                    cbRecordingVariable8.SelectedIndex = 0;
                    break;
            }
        }

        
        #endregion
    }
}
