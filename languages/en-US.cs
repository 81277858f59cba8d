/*
 * Builds the English text table as a WPF ResourceDictionary that the constructor fills with one
 * string per key. MEF exports it under the ResourceDictionary contract with the metadata "Culture"
 * set to "en-US", which is what distinguishes it from the other language tables exported the same
 * way. Many keys are English phrases themselves, but the entries are still needed, because a
 * lookup finds text only for keys the active dictionary contains.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace WintoolNET209.LanguageDictionaries
{
    /// <summary>
    /// English texts, looked up by key; App and the language selector pick it by its "Culture".
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    [ExportMetadata("Culture", "en-US")]
    public class EnglishDictionary : ResourceDictionary
    {
        /// <summary>
        /// Fills the table during construction, so the object is complete as soon as it exists. Add
        /// throws an ArgumentException for a key already present, so each key may appear only once
        /// in this constructor; to change a text, edit its value.
        /// </summary>
        public EnglishDictionary()
        {
            // The Add order has no effect on lookups, which go by key. Grouping by prefix (button,
            // caption, comboBoxItem, message, tabItem) only keeps the list readable.
            Add("buttonCancel", "Cancel");
            Add("buttonConnectToolTip", "Connect");
            Add("buttonDisconnectToolTip", "Disconnect");
            Add("buttonDownload", "Download");
            Add("buttonDownloadAll", "Download all");
            Add("captionActive", "Active");
            Add("captionBasic", "Basic");
            Add("captionCalibrationDate", "Calibration date");
            Add("captionDate", "Date");
            Add("captionDemandMode", "Demand mode");
            Add("captionDisabled", "Disabled");
            Add("captionEnabled", "Enabled");
            Add("captionEnhanced", "Enhanced");
            Add("captionError", "Error");
            Add("captionFWVersion", "FW version");
            Add("captionHWVersion", "HW version");
            Add("captionIncomplete", "incomplete");
            // The key is spelled Instalation while the value says Installation. Only the value is
            // shown to the user, and a lookup must use the key exactly as written.
            Add("captionInstalationHourCounter", "Installation hour counter");
            Add("captionMeasureHourCounter", "Measure hour counter");
            Add("captionMemory", "Memory");
            Add("captionModel", "Model");
            Add("captionNo", "No");
            Add("captionRecordingMemoryFull", "Recording memory full");
            Add("captionRecordingMode", "Recording mode");
            Add("captionRecordingOverwriting", "Recording overwriting");
            Add("captionRecordingStatus", "Recording status");
            Add("captionRecords", "Records");
            Add("captionSerialNumber", "Serial number");
            Add("captionTime", "Time");
            Add("captionYes", "Yes");
            Add("comboBoxItemActiveEXP", "Active exported");
            Add("comboBoxItemActiveIMP", "Active imported");
            Add("comboBoxItemActivePowers", "Active powers");
            Add("comboBoxItemAll", "All");
            Add("comboBoxItemApparentEXP", "Apparent exported");
            Add("comboBoxItemApparentIMP", "Apparent imported");
            Add("comboBoxItemApparentPowers", "Apparent powers");
            Add("comboBoxItemDigitalOutput1", "Digital output 1");
            Add("comboBoxItemDigitalOutput2", "Digital output 2");
            Add("comboBoxItemFill", "Fill");
            Add("comboBoxItemFixed", "Fixed");
            Add("comboBoxItemNone", "None");
            Add("comboBoxItemPulse", "Pulse");
            Add("comboBoxItemReactiveEXP", "Reactive exported");
            Add("comboBoxItemReactiveIMP", "Reactive imported");
            Add("comboBoxItemReactivePowers", "Reactive powers");
            Add("comboBoxItemRing", "Ring");
            Add("comboBoxItemSlide", "Slide");
            Add("comboBoxItemStopped", "Stopped");
            Add("comboBoxItemThresholdWithLowerLimit", "Threshold with lower limit");
            Add("comboBoxItemThresholdWithUpperLimit", "Threshold with upper limit");
            Add("groupBoxRecords", "Records");
            Add("groupBoxRecords_mAM", "Min/avg/max records");
            Add("groupBoxSetup", "Setup");
            Add("groupBoxSetup_mAM", "Min/avg/max recording setup");
            Add("labelDownloadingFrom", "Downloading from");
            Add("labelPulseWeight", "Pulse weight");
            Add("labelThreshold", "Threshold");
            Add("menuItemRemove", "Remove");
            Add("menuItemRename", "Rename");
            // The text begins in lower case with no subject, so it is a sentence fragment. It
            // reads correctly only after a name or other text placed before it.
            Add("messageAlreadyRunning", "is already running.");
            Add("messageAreYouSure", "Are you sure?");
            Add("messageCantCommunicateWithDevice", "Cannot communicate with the device.");
            Add("messageCantOpenSerialPort", "Cannot open the serial port.");
            Add("messageDMDValuesReset", "The maximum demand values will be reset.");
            Add("messageDeleteRecords", "The records will be deleted. Continue?");
            Add("messageDeviceRTCLost", "The device clock has lost the time. Please set the date and time.");
            Add("messageDone", "Done.");
            Add("messageEnergyCountersReset", "The energy counters will be reset.");
            Add("messageIncorrectOldPassword", "The old password is incorrect.");
            Add("messageIncorrectPassword", "The password is incorrect.");
            Add("messageMaximumDevices", "The maximum number of instruments has been reached.");
            Add("messagePasswordDoesntMatch", "The new password and its confirmation do not match.");
            Add("messageRecordSetup", "Changing the recording setup erases the stored records. Continue?");
            Add("messageRecordingsErase", "The recordings will be erased.");
            Add("messageSerialPortClosed", "The serial port is closed.");
            // Ends with "Continue?", like messageDeleteRecords and messageRecordSetup, so it is
            // worded as a yes/no prompt. messageEnergyCountersReset and messageDMDValuesReset are
            // statements only.
            Add("messageUpgrade", "The firmware of the device will be replaced. Do not disconnect it until the upgrade ends. Continue?");
            Add("messageUpgradeFinished", "The firmware upgrade has finished.");
            Add("messageWarning", "Warning");
            Add("messageWrongModbusAddress", "The Modbus address is wrong.");
            Add("rbChart", "Chart");
            Add("rbTable", "Table");
            Add("readDevice", "Read device");
            Add("tabItemConnectionParameters", "Connection parameters");
            Add("tabItemDeviceSetup", "Device setup");
            Add("tabItemFirmwareUpgrade", "Firmware upgrade");
            Add("tabItemMeasure", "Measurements");
            Add("tooltipLockSetup", "Lock setup");
            Add("tooltipUnlockSetup", "Unlock setup");
            // The trailing space is part of the value, so text appended directly after it, such as
            // a number giving "Instrument 2", stays separated from the word.
            Add("treeViewItemInstrument", "Instrument ");
            Add("treeViewItemSetup", "Serial port setup");
            // In this block the keys are English wording, and several, such as Balance, Coils and
            // Demand, map to identical text. The entries are still required so that the lookup
            // finds something in this dictionary too.
            Add("Balance", "Balance");
            Add("COM Module", "COM module");
            Add("Coils", "Coils");
            Add("Consumption (15min)", "Consumption (15min)");
            Add("Demand", "Demand");
            Add("Demand Max", "Demand max");
            Add("Demand Values", "Demand values");
            Add("Demand and max. values", "Demand and max. values");
            Add("Device", "Device");
            // Some values differ from their key only in capitals: "Device Info" becomes "Device
            // info". The key keeps its own casing, and lookups must use that casing.
            Add("Device Info", "Device info");
            Add("Energy Counters", "Energy counters");
            Add("Harm A", "Harm A");
            Add("Harm VLL", "Harm VLL");
            Add("Harm VLN", "Harm VLN");
            Add("Harmonics", "Harmonics");
            Add("Measured Min/Max values(1)", "Measured min/max values (1)");
            Add("Measured Min/Max values(2)", "Measured min/max values (2)");
            // "Measured Values" and "Measured values" are separate keys because string keys
            // compare case-sensitively. Both map to the same text, so either spelling finds a
            // value.
            Add("Measured Values", "Measured values");
            Add("Measured values", "Measured values");
            Add("Min/Max", "Min/Max");
            Add("Partial", "Partial");
            Add("Peak Values", "Peak values");
            Add("Real Time", "Real time");
            Add("TOU-Previous day", "TOU - previous day");
            Add("TOU-Previous month", "TOU - previous month");
            Add("TOU-This month", "TOU - this month");
            Add("TOU-Today", "TOU - today");
            Add("Tariff 1", "Tariff 1");
            Add("Tariff 2", "Tariff 2");
            Add("Total Counters", "Total counters");
        }
    }
}
