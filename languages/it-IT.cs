/*
 * Builds the Italian text table as a WPF ResourceDictionary that the constructor fills with one
 * string per key. MEF exports it under the ResourceDictionary contract with the metadata "Culture"
 * set to "it-IT", and that metadata value is what separates it from the other language tables
 * exported the same way. Keys are shared identifiers that must stay exactly as written; only the
 * values are Italian.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace WintoolNET209.LanguageDictionaries
{
    /// <summary>
    /// Italian texts, looked up by key; App and the language selector pick it by its "Culture".
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    [ExportMetadata("Culture", "it-IT")]
    public class ItalianDictionary : ResourceDictionary
    {
        /// <summary>
        /// Adds all entries during construction, so the object is complete once created. Add throws
        /// an ArgumentException for a key already present, so a key can appear only once in this
        /// constructor; change a text by editing its value.
        /// </summary>
        public ItalianDictionary()
        {
            // Lookups go by key, so the order of these Add calls has no effect. The prefixes
            // button, caption, comboBoxItem and so on only group the entries.
            Add("buttonCancel", "Annulla");
            Add("buttonConnectToolTip", "Connetti");
            Add("buttonDisconnectToolTip", "Disconnetti");
            Add("buttonDownload", "Scarica");
            Add("buttonDownloadAll", "Scarica tutto");
            Add("captionActive", "Attivo");
            Add("captionBasic", "Base");
            Add("captionCalibrationDate", "Data di calibrazione");
            Add("captionDate", "Data");
            // Values are free text. Here the English word "demand" is kept inside the Italian
            // wording, as in messageDMDValuesReset and the Demand entries further down.
            Add("captionDemandMode", "Modo demand");
            Add("captionDisabled", "Disabilitato");
            Add("captionEnabled", "Abilitato");
            Add("captionEnhanced", "Avanzato");
            Add("captionError", "Errore");
            Add("captionFWVersion", "Versione FW");
            Add("captionHWVersion", "Versione HW");
            Add("captionIncomplete", "incompleto");
            // The key is spelled Instalation. A lookup must use exactly this spelling, so renaming
            // the key here means renaming it at each lookup too.
            Add("captionInstalationHourCounter", "Contaore installazione");
            Add("captionMeasureHourCounter", "Contaore misura");
            Add("captionMemory", "Memoria");
            Add("captionModel", "Modello");
            Add("captionNo", "No");
            Add("captionRecordingMemoryFull", "Memoria registrazione piena");
            Add("captionRecordingMode", "Modo registrazione");
            Add("captionRecordingOverwriting", "Sovrascrittura registrazione");
            Add("captionRecordingStatus", "Stato registrazione");
            Add("captionRecords", "Registrazioni");
            Add("captionSerialNumber", "Numero di serie");
            Add("captionTime", "Ora");
            Add("captionYes", "Sì");
            Add("comboBoxItemActiveEXP", "Attiva esportata");
            Add("comboBoxItemActiveIMP", "Attiva importata");
            Add("comboBoxItemActivePowers", "Potenze attive");
            Add("comboBoxItemAll", "Tutti");
            Add("comboBoxItemApparentEXP", "Apparente esportata");
            Add("comboBoxItemApparentIMP", "Apparente importata");
            Add("comboBoxItemApparentPowers", "Potenze apparenti");
            Add("comboBoxItemDigitalOutput1", "Uscita digitale 1");
            Add("comboBoxItemDigitalOutput2", "Uscita digitale 2");
            Add("comboBoxItemFill", "Riempimento");
            Add("comboBoxItemFixed", "Fisso");
            Add("comboBoxItemNone", "Nessuno");
            Add("comboBoxItemPulse", "Impulso");
            Add("comboBoxItemReactiveEXP", "Reattiva esportata");
            Add("comboBoxItemReactiveIMP", "Reattiva importata");
            Add("comboBoxItemReactivePowers", "Potenze reattive");
            Add("comboBoxItemRing", "Circolare");
            Add("comboBoxItemSlide", "Scorrevole");
            Add("comboBoxItemStopped", "Fermo");
            Add("comboBoxItemThresholdWithLowerLimit", "Soglia con limite inferiore");
            Add("comboBoxItemThresholdWithUpperLimit", "Soglia con limite superiore");
            Add("groupBoxRecords", "Registrazioni");
            Add("groupBoxRecords_mAM", "Registrazioni min/med/max");
            Add("groupBoxSetup", "Impostazioni");
            Add("groupBoxSetup_mAM", "Impostazioni registrazione min/med/max");
            Add("labelDownloadingFrom", "Scaricamento da");
            Add("labelPulseWeight", "Peso impulso");
            Add("labelThreshold", "Soglia");
            Add("menuItemRemove", "Rimuovi");
            Add("menuItemRename", "Rinomina");
            // The text begins in lower case with no subject, so it is a fragment that reads
            // correctly only after a name or other text placed in front of it.
            Add("messageAlreadyRunning", "è già in esecuzione.");
            Add("messageAreYouSure", "Sei sicuro?");
            Add("messageCantCommunicateWithDevice", "Impossibile comunicare con il dispositivo.");
            Add("messageCantOpenSerialPort", "Impossibile aprire la porta seriale.");
            Add("messageDMDValuesReset", "I valori massimi di demand saranno azzerati.");
            Add("messageDeleteRecords", "Le registrazioni saranno cancellate. Continuare?");
            Add("messageDeviceRTCLost", "L'orologio del dispositivo ha perso l'ora. Impostare data e ora.");
            Add("messageDone", "Fatto.");
            Add("messageEnergyCountersReset", "I contatori di energia saranno azzerati.");
            Add("messageIncorrectOldPassword", "La vecchia password non è corretta.");
            Add("messageIncorrectPassword", "La password non è corretta.");
            Add("messageMaximumDevices", "È stato raggiunto il numero massimo di strumenti.");
            Add("messagePasswordDoesntMatch", "La nuova password e la conferma non coincidono.");
            // Ends with "Continuare?", like messageDeleteRecords and messageUpgrade, so it is
            // worded as a confirmation question. messageRecordingsErase is a plain statement.
            Add("messageRecordSetup", "La modifica delle impostazioni di registrazione cancella le registrazioni memorizzate. Continuare?");
            Add("messageRecordingsErase", "Le registrazioni saranno cancellate.");
            Add("messageSerialPortClosed", "La porta seriale è chiusa.");
            Add("messageUpgrade", "Il firmware del dispositivo sarà sostituito. Non scollegarlo fino al termine dell'aggiornamento. Continuare?");
            Add("messageUpgradeFinished", "L'aggiornamento del firmware è terminato.");
            Add("messageWarning", "Attenzione");
            Add("messageWrongModbusAddress", "L'indirizzo Modbus è errato.");
            Add("rbChart", "Grafico");
            Add("rbTable", "Tabella");
            Add("readDevice", "Leggi dispositivo");
            Add("tabItemConnectionParameters", "Parametri di connessione");
            Add("tabItemDeviceSetup", "Impostazioni dispositivo");
            Add("tabItemFirmwareUpgrade", "Aggiornamento firmware");
            Add("tabItemMeasure", "Misure");
            Add("tooltipLockSetup", "Blocca impostazioni");
            Add("tooltipUnlockSetup", "Sblocca impostazioni");
            // The trailing space after "Strumento" belongs to the value, so text appended directly
            // after it, for example "Strumento 2", stays separated.
            Add("treeViewItemInstrument", "Strumento ");
            Add("treeViewItemSetup", "Impostazioni porta seriale");
            // From here each key is an English phrase, spaces and punctuation included, instead of
            // a control-based name. A lookup must match it exactly, for example "Consumption
            // (15min)".
            Add("Balance", "Bilancio");
            Add("COM Module", "Modulo COM");
            Add("Coils", "Bobine");
            Add("Consumption (15min)", "Consumo (15min)");
            // Key and value are the same word. The entry is still required so that this dictionary
            // returns a text for the key.
            Add("Demand", "Demand");
            Add("Demand Max", "Demand max");
            Add("Demand Values", "Valori demand");
            Add("Demand and max. values", "Valori demand e max.");
            Add("Device", "Dispositivo");
            Add("Device Info", "Info dispositivo");
            Add("Energy Counters", "Contatori di energia");
            Add("Harm A", "Armoniche A");
            Add("Harm VLL", "Armoniche VLL");
            Add("Harm VLN", "Armoniche VLN");
            Add("Harmonics", "Armoniche");
            Add("Measured Min/Max values(1)", "Valori min/max misurati (1)");
            Add("Measured Min/Max values(2)", "Valori min/max misurati (2)");
            // "Measured Values" and "Measured values" are separate keys because string keys
            // compare case-sensitively. Each has its own entry, with the same Italian text.
            Add("Measured Values", "Valori misurati");
            Add("Measured values", "Valori misurati");
            Add("Min/Max", "Min/Max");
            Add("Partial", "Parziale");
            Add("Peak Values", "Valori di picco");
            Add("Real Time", "Tempo reale");
            Add("TOU-Previous day", "TOU - giorno precedente");
            Add("TOU-Previous month", "TOU - mese precedente");
            Add("TOU-This month", "TOU - mese corrente");
            Add("TOU-Today", "TOU - oggi");
            Add("Tariff 1", "Tariffa 1");
            Add("Tariff 2", "Tariffa 2");
            Add("Total Counters", "Contatori totali");
        }
    }
}
