/*
 * Builds the Spanish text table as a WPF ResourceDictionary that the constructor fills key by key.
 * MEF exports it under the ResourceDictionary contract with the metadata "Culture" set to "es-ES",
 * so an importer sees only the base type and picks it by that string. The keys are the same
 * identifiers used in the other language tables; only the values are Spanish, and a lookup must
 * name a key exactly, since it goes by key alone.
 */
using System.ComponentModel.Composition;
using System.Windows;

namespace WintoolNET209.LanguageDictionaries
{
    /// <summary>
    /// Spanish texts, looked up by key; App and the language selector pick it by its "Culture".
    /// </summary>
    [Export(typeof(ResourceDictionary))]
    [ExportMetadata("Culture", "es-ES")]
    public class SpanishDictionary : ResourceDictionary
    {
        /// <summary>
        /// Adds all entries as part of construction, so no further initialisation call is needed
        /// before the object is used. Add raises an ArgumentException if a key is already present,
        /// so listing a key twice would make this constructor throw; change an existing text by
        /// editing its value.
        /// </summary>
        public SpanishDictionary()
        {
            // Keys in this block combine a control kind and purpose, for example buttonCancel or
            // captionDate. The Add order is irrelevant to lookups.
            Add("buttonCancel", "Cancelar");
            Add("buttonConnectToolTip", "Conectar");
            Add("buttonDisconnectToolTip", "Desconectar");
            Add("buttonDownload", "Descargar");
            Add("buttonDownloadAll", "Descargar todo");
            Add("captionActive", "Activo");
            Add("captionBasic", "Básico");
            Add("captionCalibrationDate", "Fecha de calibración");
            Add("captionDate", "Fecha");
            Add("captionDemandMode", "Modo demanda");
            Add("captionDisabled", "Desactivado");
            Add("captionEnabled", "Activado");
            Add("captionEnhanced", "Avanzado");
            Add("captionError", "Error");
            Add("captionFWVersion", "Versión FW");
            Add("captionHWVersion", "Versión HW");
            Add("captionIncomplete", "incompleto");
            // The key is spelled Instalation. A lookup must use this exact spelling, so renaming
            // the key here requires renaming it at each lookup as well.
            Add("captionInstalationHourCounter", "Contador de horas de instalación");
            Add("captionMeasureHourCounter", "Contador de horas de medida");
            Add("captionMemory", "Memoria");
            Add("captionModel", "Modelo");
            Add("captionNo", "No");
            Add("captionRecordingMemoryFull", "Memoria de registro llena");
            Add("captionRecordingMode", "Modo de registro");
            Add("captionRecordingOverwriting", "Sobrescritura de registro");
            Add("captionRecordingStatus", "Estado de registro");
            Add("captionRecords", "Registros");
            Add("captionSerialNumber", "Número de serie");
            Add("captionTime", "Hora");
            Add("captionYes", "Sí");
            Add("comboBoxItemActiveEXP", "Activa exportada");
            Add("comboBoxItemActiveIMP", "Activa importada");
            Add("comboBoxItemActivePowers", "Potencias activas");
            Add("comboBoxItemAll", "Todos");
            Add("comboBoxItemApparentEXP", "Aparente exportada");
            Add("comboBoxItemApparentIMP", "Aparente importada");
            Add("comboBoxItemApparentPowers", "Potencias aparentes");
            Add("comboBoxItemDigitalOutput1", "Salida digital 1");
            Add("comboBoxItemDigitalOutput2", "Salida digital 2");
            Add("comboBoxItemFill", "Llenado");
            Add("comboBoxItemFixed", "Fijo");
            Add("comboBoxItemNone", "Ninguno");
            Add("comboBoxItemPulse", "Impulso");
            Add("comboBoxItemReactiveEXP", "Reactiva exportada");
            Add("comboBoxItemReactiveIMP", "Reactiva importada");
            Add("comboBoxItemReactivePowers", "Potencias reactivas");
            Add("comboBoxItemRing", "Circular");
            Add("comboBoxItemSlide", "Deslizante");
            Add("comboBoxItemStopped", "Detenido");
            Add("comboBoxItemThresholdWithLowerLimit", "Umbral con límite inferior");
            Add("comboBoxItemThresholdWithUpperLimit", "Umbral con límite superior");
            Add("groupBoxRecords", "Registros");
            Add("groupBoxRecords_mAM", "Registros mín/med/máx");
            Add("groupBoxSetup", "Configuración");
            Add("groupBoxSetup_mAM", "Configuración registro mín/med/máx");
            Add("labelDownloadingFrom", "Descargando desde");
            Add("labelPulseWeight", "Peso del impulso");
            Add("labelThreshold", "Umbral");
            Add("menuItemRemove", "Eliminar");
            Add("menuItemRename", "Renombrar");
            // The text begins in lower case and has no subject, so it is a fragment that reads
            // correctly only after a name or other text placed in front of it.
            Add("messageAlreadyRunning", "ya se está ejecutando.");
            // The opening sign "¿" is stored inside the value along with the closing "?", so the
            // whole question is kept as one string.
            Add("messageAreYouSure", "¿Está seguro?");
            Add("messageCantCommunicateWithDevice", "No se puede comunicar con el dispositivo.");
            Add("messageCantOpenSerialPort", "No se puede abrir el puerto serie.");
            Add("messageDMDValuesReset", "Los valores de demanda máxima se pondrán a cero.");
            Add("messageDeleteRecords", "Los registros se borrarán. ¿Continuar?");
            Add("messageDeviceRTCLost", "El reloj del dispositivo ha perdido la hora. Ajuste la fecha y la hora.");
            Add("messageDone", "Hecho.");
            Add("messageEnergyCountersReset", "Los contadores de energía se pondrán a cero.");
            Add("messageIncorrectOldPassword", "La contraseña anterior es incorrecta.");
            Add("messageIncorrectPassword", "La contraseña es incorrecta.");
            Add("messageMaximumDevices", "Se ha alcanzado el número máximo de instrumentos.");
            Add("messagePasswordDoesntMatch", "La nueva contraseña y su confirmación no coinciden.");
            // Ends with "¿Continuar?", like messageDeleteRecords and messageUpgrade, so it is
            // worded as a confirmation prompt. messageRecordingsErase is a plain statement.
            Add("messageRecordSetup", "Cambiar la configuración de registro borra los registros guardados. ¿Continuar?");
            Add("messageRecordingsErase", "Los registros se borrarán.");
            Add("messageSerialPortClosed", "El puerto serie está cerrado.");
            Add("messageUpgrade", "El firmware del dispositivo será sustituido. No lo desconecte hasta que termine la actualización. ¿Continuar?");
            Add("messageUpgradeFinished", "La actualización del firmware ha terminado.");
            Add("messageWarning", "Advertencia");
            Add("messageWrongModbusAddress", "La dirección Modbus es incorrecta.");
            Add("rbChart", "Gráfico");
            Add("rbTable", "Tabla");
            Add("readDevice", "Leer dispositivo");
            Add("tabItemConnectionParameters", "Parámetros de conexión");
            Add("tabItemDeviceSetup", "Configuración del dispositivo");
            Add("tabItemFirmwareUpgrade", "Actualización del firmware");
            Add("tabItemMeasure", "Medidas");
            Add("tooltipLockSetup", "Bloquear configuración");
            Add("tooltipUnlockSetup", "Desbloquear configuración");
            // The trailing space after "Instrumento" is part of the value, so text appended after
            // it stays separated, for example "Instrumento 1".
            Add("treeViewItemInstrument", "Instrumento ");
            Add("treeViewItemSetup", "Configuración del puerto serie");
            // From here the keys are English phrases rather than control names, and they stay
            // English while the values are translated. For example, "Min/Max" becomes "Mín/Máx"
            // only in the value.
            Add("Balance", "Balance");
            Add("COM Module", "Módulo COM");
            Add("Coils", "Bobinas");
            Add("Consumption (15min)", "Consumo (15min)");
            Add("Demand", "Demanda");
            Add("Demand Max", "Demanda máx");
            Add("Demand Values", "Valores de demanda");
            Add("Demand and max. values", "Valores de demanda y máx.");
            Add("Device", "Dispositivo");
            Add("Device Info", "Info dispositivo");
            Add("Energy Counters", "Contadores de energía");
            Add("Harm A", "Armónicos A");
            Add("Harm VLL", "Armónicos VLL");
            Add("Harm VLN", "Armónicos VLN");
            Add("Harmonics", "Armónicos");
            Add("Measured Min/Max values(1)", "Valores mín/máx medidos (1)");
            Add("Measured Min/Max values(2)", "Valores mín/máx medidos (2)");
            // "Measured Values" and "Measured values" are two distinct entries because string keys
            // compare case-sensitively. Each needs its own value, here the same text for both.
            Add("Measured Values", "Valores medidos");
            Add("Measured values", "Valores medidos");
            Add("Min/Max", "Mín/Máx");
            Add("Partial", "Parcial");
            Add("Peak Values", "Valores de pico");
            Add("Real Time", "Tiempo real");
            Add("TOU-Previous day", "TOU - día anterior");
            Add("TOU-Previous month", "TOU - mes anterior");
            Add("TOU-This month", "TOU - este mes");
            Add("TOU-Today", "TOU - hoy");
            Add("Tariff 1", "Tarifa 1");
            Add("Tariff 2", "Tarifa 2");
            Add("Total Counters", "Contadores totales");
        }
    }
}
