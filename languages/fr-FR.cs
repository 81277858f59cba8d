/*
 * Builds the French text table as a WPF ResourceDictionary that the constructor fills with one
 * string per key. MEF exports it under the ResourceDictionary contract with the metadata "Culture"
 * set to "fr-FR", so an importer gets it through the base type and distinguishes it from the other
 * language tables only by that value. The keys are identifiers shared with the other tables and
 * must stay exactly as written; only the values are French.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace WintoolNET209.LanguageDictionaries
{
    /// <summary>
    /// French texts, looked up by key; App and the language selector pick it by its "Culture".
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    [ExportMetadata("Culture", "fr-FR")]
    public class FrenchDictionary : ResourceDictionary
    {
        /// <summary>
        /// Adds every entry as part of construction, so a new instance is complete at once. Add
        /// throws an ArgumentException for a key that is already present, so a key may appear only
        /// once here; adjust a text by editing its value, not by adding the key again.
        /// </summary>
        public FrenchDictionary()
        {
            // The order of these calls does not affect lookups, which go by key. Keys are grouped
            // by control-kind prefix only for readability.
            Add("buttonCancel", "Annuler");
            Add("buttonConnectToolTip", "Connecter");
            Add("buttonDisconnectToolTip", "Déconnecter");
            Add("buttonDownload", "Télécharger");
            Add("buttonDownloadAll", "Tout télécharger");
            Add("captionActive", "Actif");
            Add("captionBasic", "Base");
            // Apostrophes, as in "d'étalonnage", need no escaping inside a C# string literal; only
            // a double quote or a backslash would.
            Add("captionCalibrationDate", "Date d'étalonnage");
            Add("captionDate", "Date");
            Add("captionDemandMode", "Mode demande");
            Add("captionDisabled", "Désactivé");
            Add("captionEnabled", "Activé");
            Add("captionEnhanced", "Avancé");
            Add("captionError", "Erreur");
            Add("captionFWVersion", "Version FW");
            Add("captionHWVersion", "Version HW");
            Add("captionIncomplete", "incomplet");
            // The key is spelled Instalation. A lookup must match this exact spelling, so changing
            // the key here means changing it at each lookup too.
            Add("captionInstalationHourCounter", "Compteur d'heures d'installation");
            Add("captionMeasureHourCounter", "Compteur d'heures de mesure");
            Add("captionMemory", "Mémoire");
            Add("captionModel", "Modèle");
            Add("captionNo", "Non");
            Add("captionRecordingMemoryFull", "Mémoire d'enregistrement pleine");
            Add("captionRecordingMode", "Mode d'enregistrement");
            Add("captionRecordingOverwriting", "Écrasement de l'enregistrement");
            Add("captionRecordingStatus", "État de l'enregistrement");
            Add("captionRecords", "Enregistrements");
            Add("captionSerialNumber", "Numéro de série");
            Add("captionTime", "Heure");
            Add("captionYes", "Oui");
            Add("comboBoxItemActiveEXP", "Active exportée");
            Add("comboBoxItemActiveIMP", "Active importée");
            Add("comboBoxItemActivePowers", "Puissances actives");
            Add("comboBoxItemAll", "Tous");
            Add("comboBoxItemApparentEXP", "Apparente exportée");
            Add("comboBoxItemApparentIMP", "Apparente importée");
            Add("comboBoxItemApparentPowers", "Puissances apparentes");
            Add("comboBoxItemDigitalOutput1", "Sortie numérique 1");
            Add("comboBoxItemDigitalOutput2", "Sortie numérique 2");
            Add("comboBoxItemFill", "Remplissage");
            Add("comboBoxItemFixed", "Fixe");
            Add("comboBoxItemNone", "Aucun");
            Add("comboBoxItemPulse", "Impulsion");
            Add("comboBoxItemReactiveEXP", "Réactive exportée");
            Add("comboBoxItemReactiveIMP", "Réactive importée");
            Add("comboBoxItemReactivePowers", "Puissances réactives");
            Add("comboBoxItemRing", "Circulaire");
            Add("comboBoxItemSlide", "Glissant");
            Add("comboBoxItemStopped", "Arrêté");
            Add("comboBoxItemThresholdWithLowerLimit", "Seuil avec limite inférieure");
            Add("comboBoxItemThresholdWithUpperLimit", "Seuil avec limite supérieure");
            Add("groupBoxRecords", "Enregistrements");
            Add("groupBoxRecords_mAM", "Enregistrements min/moy/max");
            Add("groupBoxSetup", "Configuration");
            Add("groupBoxSetup_mAM", "Configuration enregistrement min/moy/max");
            Add("labelDownloadingFrom", "Téléchargement depuis");
            Add("labelPulseWeight", "Poids d'impulsion");
            Add("labelThreshold", "Seuil");
            Add("menuItemRemove", "Supprimer");
            Add("menuItemRename", "Renommer");
            // The text starts in lower case with no subject, so it is a fragment that reads
            // correctly only when a name or other text is placed before it.
            Add("messageAlreadyRunning", "est déjà en cours d'exécution.");
            // The space before "?" is part of the stored value, following French typography, and
            // is shown exactly as written. The same applies to the "Continuer ?" endings below.
            Add("messageAreYouSure", "Êtes-vous sûr ?");
            Add("messageCantCommunicateWithDevice", "Impossible de communiquer avec l'appareil.");
            Add("messageCantOpenSerialPort", "Impossible d'ouvrir le port série.");
            Add("messageDMDValuesReset", "Les valeurs de demande maximale seront remises à zéro.");
            // Ends with "Continuer ?", as messageRecordSetup and messageUpgrade do, so it is
            // worded as a yes/no prompt. messageRecordingsErase only states what will happen.
            Add("messageDeleteRecords", "Les enregistrements seront effacés. Continuer ?");
            Add("messageDeviceRTCLost", "L'horloge de l'appareil a perdu l'heure. Réglez la date et l'heure.");
            Add("messageDone", "Terminé.");
            Add("messageEnergyCountersReset", "Les compteurs d'énergie seront remis à zéro.");
            Add("messageIncorrectOldPassword", "L'ancien mot de passe est incorrect.");
            Add("messageIncorrectPassword", "Le mot de passe est incorrect.");
            Add("messageMaximumDevices", "Le nombre maximal d'instruments est atteint.");
            Add("messagePasswordDoesntMatch", "Le nouveau mot de passe et sa confirmation ne correspondent pas.");
            Add("messageRecordSetup", "La modification de la configuration d'enregistrement efface les enregistrements mémorisés. Continuer ?");
            Add("messageRecordingsErase", "Les enregistrements seront effacés.");
            Add("messageSerialPortClosed", "Le port série est fermé.");
            Add("messageUpgrade", "Le firmware de l'appareil sera remplacé. Ne le déconnectez pas avant la fin de la mise à jour. Continuer ?");
            Add("messageUpgradeFinished", "La mise à jour du firmware est terminée.");
            Add("messageWarning", "Attention");
            Add("messageWrongModbusAddress", "L'adresse Modbus est incorrecte.");
            Add("rbChart", "Graphique");
            Add("rbTable", "Tableau");
            Add("readDevice", "Lire l'appareil");
            Add("tabItemConnectionParameters", "Paramètres de connexion");
            Add("tabItemDeviceSetup", "Configuration de l'appareil");
            Add("tabItemFirmwareUpgrade", "Mise à jour du firmware");
            Add("tabItemMeasure", "Mesures");
            Add("tooltipLockSetup", "Verrouiller la configuration");
            Add("tooltipUnlockSetup", "Déverrouiller la configuration");
            // The value keeps a trailing space after "Instrument", so text appended directly to
            // it, such as a number, stays separated. The entry is needed even though the word
            // matches the English one.
            Add("treeViewItemInstrument", "Instrument ");
            Add("treeViewItemSetup", "Configuration du port série");
            // Keys in this block are English phrases with spaces and punctuation. A lookup must
            // reproduce them character for character, for example "TOU-Previous day" with its
            // hyphen and no surrounding spaces.
            Add("Balance", "Bilan");
            Add("COM Module", "Module COM");
            Add("Coils", "Bobines");
            Add("Consumption (15min)", "Consommation (15min)");
            Add("Demand", "Demande");
            Add("Demand Max", "Demande max");
            Add("Demand Values", "Valeurs de demande");
            Add("Demand and max. values", "Valeurs de demande et max.");
            Add("Device", "Appareil");
            Add("Device Info", "Infos appareil");
            Add("Energy Counters", "Compteurs d'énergie");
            Add("Harm A", "Harmoniques A");
            Add("Harm VLL", "Harmoniques VLL");
            Add("Harm VLN", "Harmoniques VLN");
            Add("Harmonics", "Harmoniques");
            Add("Measured Min/Max values(1)", "Valeurs min/max mesurées (1)");
            Add("Measured Min/Max values(2)", "Valeurs min/max mesurées (2)");
            // "Measured Values" and "Measured values" differ only in letter case. String keys
            // compare case-sensitively, so they are two entries, each given the same French text.
            Add("Measured Values", "Valeurs mesurées");
            Add("Measured values", "Valeurs mesurées");
            Add("Min/Max", "Min/Max");
            Add("Partial", "Partiel");
            Add("Peak Values", "Valeurs de crête");
            Add("Real Time", "Temps réel");
            Add("TOU-Previous day", "TOU - jour précédent");
            Add("TOU-Previous month", "TOU - mois précédent");
            Add("TOU-This month", "TOU - ce mois");
            Add("TOU-Today", "TOU - aujourd'hui");
            Add("Tariff 1", "Tarif 1");
            Add("Tariff 2", "Tarif 2");
            Add("Total Counters", "Compteurs totaux");
        }
    }
}
