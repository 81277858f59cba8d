/*
 * Builds the German text table for the user interface as a WPF ResourceDictionary that the
 * constructor fills with one string per key. MEF exports it under the contract type
 * ResourceDictionary rather than its own class, with the metadata "Culture" set to "de-DE". An
 * importer therefore receives it only through the base type, and the Culture value is what tells
 * it apart from the other language tables. Lookups go by key, so only the values here are German
 * and the keys must stay exactly as written.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace WintoolNET209.LanguageDictionaries
{
    /// <summary>
    /// German texts, looked up by key; App and the language selector pick it by its "Culture".
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    [ExportMetadata("Culture", "de-DE")]
    public class GermanDictionary : ResourceDictionary
    {
        /// <summary>
        /// Adds every entry while the object is being constructed, so each new instance holds the
        /// full table and needs no later setup call. Add rejects a key that is already present with
        /// an ArgumentException, so a key listed twice would make the constructor throw. To change
        /// a text, edit its value instead of adding the key again.
        /// </summary>
        public GermanDictionary()
        {
            // Keys in this first block are built from a control kind and a purpose, such as
            // button, caption, comboBoxItem, message or tabItem. The value is the German text
            // shown for that key.
            Add("buttonCancel", "Abbrechen");
            Add("buttonConnectToolTip", "Verbinden");
            Add("buttonDisconnectToolTip", "Trennen");
            Add("buttonDownload", "Herunterladen");
            Add("buttonDownloadAll", "Alle herunterladen");
            Add("captionActive", "Aktiv");
            Add("captionBasic", "Basis");
            Add("captionCalibrationDate", "Kalibrierdatum");
            Add("captionDate", "Datum");
            Add("captionDemandMode", "Bedarfsmodus");
            Add("captionDisabled", "Deaktiviert");
            Add("captionEnabled", "Aktiviert");
            Add("captionEnhanced", "Erweitert");
            Add("captionError", "Fehler");
            Add("captionFWVersion", "FW-Version");
            Add("captionHWVersion", "HW-Version");
            Add("captionIncomplete", "unvollständig");
            // The key is spelled Instalation. A lookup has to use this exact spelling, so renaming
            // the key here means renaming it at every lookup too.
            Add("captionInstalationHourCounter", "Betriebsstundenzähler Installation");
            Add("captionMeasureHourCounter", "Betriebsstundenzähler Messung");
            Add("captionMemory", "Speicher");
            Add("captionModel", "Modell");
            Add("captionNo", "Nein");
            Add("captionRecordingMemoryFull", "Aufzeichnungsspeicher voll");
            Add("captionRecordingMode", "Aufzeichnungsmodus");
            Add("captionRecordingOverwriting", "Aufzeichnung überschreiben");
            Add("captionRecordingStatus", "Aufzeichnungsstatus");
            Add("captionRecords", "Aufzeichnungen");
            Add("captionSerialNumber", "Seriennummer");
            Add("captionTime", "Uhrzeit");
            Add("captionYes", "Ja");
            // The order of the Add calls does not matter to lookups, which go by key, so entries
            // such as these EXP/IMP pairs may be regrouped freely.
            Add("comboBoxItemActiveEXP", "Wirk exportiert");
            Add("comboBoxItemActiveIMP", "Wirk importiert");
            Add("comboBoxItemActivePowers", "Wirkleistungen");
            Add("comboBoxItemAll", "Alle");
            Add("comboBoxItemApparentEXP", "Schein exportiert");
            Add("comboBoxItemApparentIMP", "Schein importiert");
            Add("comboBoxItemApparentPowers", "Scheinleistungen");
            Add("comboBoxItemDigitalOutput1", "Digitalausgang 1");
            Add("comboBoxItemDigitalOutput2", "Digitalausgang 2");
            Add("comboBoxItemFill", "Füllen");
            Add("comboBoxItemFixed", "Fest");
            Add("comboBoxItemNone", "Keine");
            Add("comboBoxItemPulse", "Impuls");
            Add("comboBoxItemReactiveEXP", "Blind exportiert");
            Add("comboBoxItemReactiveIMP", "Blind importiert");
            Add("comboBoxItemReactivePowers", "Blindleistungen");
            Add("comboBoxItemRing", "Ring");
            Add("comboBoxItemSlide", "Gleitend");
            Add("comboBoxItemStopped", "Angehalten");
            Add("comboBoxItemThresholdWithLowerLimit", "Schwelle mit unterer Grenze");
            Add("comboBoxItemThresholdWithUpperLimit", "Schwelle mit oberer Grenze");
            Add("groupBoxRecords", "Aufzeichnungen");
            Add("groupBoxRecords_mAM", "Min/Mittel/Max-Aufzeichnungen");
            Add("groupBoxSetup", "Einstellungen");
            Add("groupBoxSetup_mAM", "Einstellungen Min/Mittel/Max-Aufzeichnung");
            Add("labelDownloadingFrom", "Herunterladen ab");
            Add("labelPulseWeight", "Impulswertigkeit");
            Add("labelThreshold", "Schwelle");
            Add("menuItemRemove", "Entfernen");
            Add("menuItemRename", "Umbenennen");
            // The text starts in lower case and has no subject, so on its own it is a fragment. It
            // reads correctly only after a name or other text placed in front of it.
            Add("messageAlreadyRunning", "läuft bereits.");
            Add("messageAreYouSure", "Sind Sie sicher?");
            Add("messageCantCommunicateWithDevice", "Keine Kommunikation mit dem Gerät möglich.");
            Add("messageCantOpenSerialPort", "Die serielle Schnittstelle kann nicht geöffnet werden.");
            Add("messageDMDValuesReset", "Die maximalen Bedarfswerte werden zurückgesetzt.");
            Add("messageDeleteRecords", "Die Aufzeichnungen werden gelöscht. Fortfahren?");
            Add("messageDeviceRTCLost", "Die Geräteuhr hat die Zeit verloren. Bitte Datum und Uhrzeit einstellen.");
            Add("messageDone", "Erledigt.");
            Add("messageEnergyCountersReset", "Die Energiezähler werden zurückgesetzt.");
            Add("messageIncorrectOldPassword", "Das alte Passwort ist falsch.");
            Add("messageIncorrectPassword", "Das Passwort ist falsch.");
            Add("messageMaximumDevices", "Die maximale Anzahl von Geräten ist erreicht.");
            Add("messagePasswordDoesntMatch", "Das neue Passwort und die Bestätigung stimmen nicht überein.");
            // Ends in a question ("Fortfahren?"), like messageDeleteRecords and messageUpgrade, so
            // it suits a yes/no prompt. messageRecordingsErase and messageDMDValuesReset only
            // state what will happen.
            Add("messageRecordSetup", "Das Ändern der Aufzeichnungseinstellungen löscht die gespeicherten Aufzeichnungen. Fortfahren?");
            Add("messageRecordingsErase", "Die Aufzeichnungen werden gelöscht.");
            Add("messageSerialPortClosed", "Die serielle Schnittstelle ist geschlossen.");
            Add("messageUpgrade", "Die Firmware des Geräts wird ersetzt. Trennen Sie es nicht, bevor das Update beendet ist. Fortfahren?");
            Add("messageUpgradeFinished", "Das Firmware-Update ist beendet.");
            Add("messageWarning", "Warnung");
            Add("messageWrongModbusAddress", "Die Modbus-Adresse ist falsch.");
            Add("rbChart", "Diagramm");
            Add("rbTable", "Tabelle");
            Add("readDevice", "Gerät lesen");
            Add("tabItemConnectionParameters", "Verbindungsparameter");
            Add("tabItemDeviceSetup", "Geräteeinstellungen");
            Add("tabItemFirmwareUpgrade", "Firmware-Update");
            Add("tabItemMeasure", "Messwerte");
            Add("tooltipLockSetup", "Einstellungen sperren");
            Add("tooltipUnlockSetup", "Einstellungen entsperren");
            // The trailing space after "Gerät" is part of the stored value, so text appended after
            // it, for example "Gerät " + "3", stays separated.
            Add("treeViewItemInstrument", "Gerät ");
            Add("treeViewItemSetup", "Einstellungen serielle Schnittstelle");
            // From here on each key is English wording itself, with its spaces and punctuation,
            // instead of a control-based name. Such a key must match character for character, for
            // example "Consumption (15min)" with its parentheses.
            Add("Balance", "Bilanz");
            Add("COM Module", "COM-Modul");
            Add("Coils", "Spulen");
            Add("Consumption (15min)", "Verbrauch (15min)");
            Add("Demand", "Bedarf");
            Add("Demand Max", "Bedarf max");
            Add("Demand Values", "Bedarfswerte");
            Add("Demand and max. values", "Bedarfs- und Maximalwerte");
            Add("Device", "Gerät");
            Add("Device Info", "Geräteinfo");
            Add("Energy Counters", "Energiezähler");
            Add("Harm A", "Harmonische A");
            Add("Harm VLL", "Harmonische VLL");
            Add("Harm VLN", "Harmonische VLN");
            Add("Harmonics", "Harmonische");
            Add("Measured Min/Max values(1)", "Gemessene Min/Max-Werte (1)");
            Add("Measured Min/Max values(2)", "Gemessene Min/Max-Werte (2)");
            // "Measured Values" and "Measured values" differ only in the case of one letter.
            // String keys compare case-sensitively, so these are two entries and each needs its
            // own text, here the same word "Messwerte" for both.
            Add("Measured Values", "Messwerte");
            Add("Measured values", "Messwerte");
            Add("Min/Max", "Min/Max");
            Add("Partial", "Teilzähler");
            Add("Peak Values", "Spitzenwerte");
            Add("Real Time", "Echtzeit");
            Add("TOU-Previous day", "TOU - Vortag");
            Add("TOU-Previous month", "TOU - Vormonat");
            Add("TOU-This month", "TOU - dieser Monat");
            Add("TOU-Today", "TOU - heute");
            Add("Tariff 1", "Tarif 1");
            Add("Tariff 2", "Tarif 2");
            Add("Total Counters", "Gesamtzähler");
        }
    }
}
