/*
 * Decides which instrument parameters a device shows and where each one lands in a grid of
 * labelled values. ParamAvailable filters a parameter name through the device's version, recording
 * mode, wiring mode, THD/harmonics option, apparent-counter option and neutral availability.
 * GetIndex walks the shared UPM209.measurements list in order and counts only available entries,
 * treating "-" and "--" entries as layout markers, to give a name its slot. It then swaps the name
 * for its label from GetCaption, which looks the name up in the same list.
 */
using System.Windows;
using WintoolNET209.DeviceTypes;

namespace WintoolNET209.Classes
{
    /// <summary>
    /// One entry of the measurement list, pairing an instrument parameter name with the label shown
    /// for it; the static methods below look entries up by ParameterName.
    /// </summary>
    class MeasurementParameter
    {
        /// <summary>
        /// Label GetCaption returns for any name that has no localized resource.
        /// </summary>
        public string Caption;
        /// <summary>
        /// Name matched exactly by GetIndex and GetCaption; the values "-" and "--" act as layout
        /// markers in GetIndex rather than as real parameters.
        /// </summary>
        public string ParameterName;

        public MeasurementParameter(string caption, string parameterName)
        {
            Caption = caption;
            ParameterName = parameterName;
        }

        /// <summary>
        /// Check if measurement should be displayed
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dev"></param>
        /// <returns></returns>
        public static bool ParamAvailable(string name, Device dev)
        {
            bool add = false;

            // Kolik maji fazove napeti a proudy
            Options.Version version = dev.options.version;
            // This runs before the always-shown list, so on Basic devices "Inst. hour cnt" and
            // "Meas. hour cnt" return false even though that list names them. Among names with
            // both MAX and DMD, only those containing P1, P2, P3, PSYS, Q1, Q2, Q3 or QSYS get
            // past this check.
            if (version == Options.Version.Basic)
            {
                //Harmonics (DPF, THD, Ha)
                if (name.Contains("DPF") || name == "Inst. hour cnt" || name == "Meas. hour cnt" || (name.StartsWith("A") && name.Contains("DMD"))
                    || (name.Contains("DMD") && name.Contains("BAL")) || (name.Contains("DMD") && (name.Contains("S1") || name.Contains("S2") || name.Contains("S3") || name.Contains("SSYS")))
                    || (name.Contains("DMD") && name.Contains("TPF")) || (name.Contains("MAX") && (name.StartsWith("+") || name.StartsWith("-")) && !name.Contains("DMD")) || (name.Contains("MAX") && name.Contains("THD"))
                    || (name.Contains("MAX") && name.Contains("DMD") && !name.Contains("P1") && !name.Contains("P2") && !name.Contains("P3") && !name.Contains("PSYS") && !name.Contains("Q1") && !name.Contains("Q2") && !name.Contains("Q3") && !name.Contains("QSYS")))
                {
                    return (false);
                }
                
            }
            // Tyto polozky se zobrazi vzdy
            if (name == "SN" || name == "HW VER." || name == "FW VER." || name =="Inst. hour cnt" || name == "Meas. hour cnt" || name == "DMD MODE" || name == "HARM"
                || name == "MODEL" || (name == "REC MODE") || name == "REC MEM" || name == "CAL DATE")
                return (true);
            // Recording status items depend only on the recording mode: they are shown for Basic,
            // Extended and RTmAM_EC and hidden for any other value. They also skip the wiring and
            // option filters below.
            if (name == "REC STATUS" || name == "REC COUNT" || name == "REC MEM FULL" || name == "REC OVERWRITING")
            {
                switch (dev.options.recordingMode)
                {
                    case Options.RecordingMode.Basic:
                    case Options.RecordingMode.Extended:
                    case Options.RecordingMode.RTmAM_EC:
                        return (true);
                    case Options.RecordingMode.None:
                        return (false);
                    default:
                        return (false);
                }
            }
            // Single-phase wiring keeps names with "1" but not "12" or "31", so "V1" passes and
            // "V12" fails, plus any name containing F, BAL or MIN. The 3-wire modes keep
            // line-to-line, SYS, phase current, frequency, phase-order and BAL items. Every other
            // wiring mode keeps everything. All tests are substring matches.
            switch (dev.wiringMode)
            {
                case Device.WiringMode.Phase1: //1 Wire
                    //"Procesuji 1f - zobrazim jeden proud a jedno napeti"

                    if ((name.Contains("1") == true && name.Contains("12") == false && name.Contains("31") == false) 
                        || name.Contains("FREQ") == true || name.Contains("F") == true || name.Contains("BAL") == true 
                        || name.Contains("MIN") == true)
                        add = true;
                    break;
                case Device.WiringMode.Phase3_Wires3_CT2:
                case Device.WiringMode.Phase3_Wires3_CT3:  //3Wires
                    // In 3-wire mode A2 is kept, but names with A2 plus THD or Ha are dropped.
                    if (name.Contains("V12") == true || name.Contains("23") == true || name.Contains("31") == true
                        || name.Contains("SYS") == true || name.Contains("A1") == true || (name.Contains("A2") == true && name.Contains("THD") == false && name.Contains("Ha") == false) || name.Contains("A3") == true
                        || name.Contains("FREQ") == true || name.Contains("F") == true || name.Contains("PH ORD") == true || name.Contains("BAL") == true)
                        add = true;
                    break;
                default:
                    add = true;
                    break;
            }
            // Option filters run only on names that passed the wiring filter.
            if (add == true)
            {
                // None hides both THD and DPF items, THD hides only DPF items, and any other
                // setting keeps both.
                switch (dev.options.thdHarmonics)
                {
                    case Options.THDHarmonics.None:
                        if (name.Contains("THD") == true || name.Contains("DPF") == true)
                            add = false;
                        break;
                    case Options.THDHarmonics.THD:
                        if (name.Contains("DPF") == true)
                            add = false;
                        break;
                }
                // Total hides names with "-L" or "-C". SeparateLC keeps only names with "-L", "-C"
                // or BAL.
                if (name.Contains("VAh") == true)
                {
                    switch (dev.options.apparentCounters)
                    {
                        case Options.ApparentCounters.Total:
                            if (name.Contains("-L") == true || name.Contains("-C") == true)
                                add = false;
                            break;
                        case Options.ApparentCounters.SeparateLC:
                            if (name.Contains("-L") == false && name.Contains("-C") == false && name.Contains("BAL") == false)
                                add = false;
                            break;
                    }
                }
                // This runs last, so for names with "AN" but not "TAN", dev.NeutralAvailable
                // replaces whatever the THD and VAh checks decided.
                if (name.Contains("AN") == true && name.Contains("TAN") == false)
                {
                    add = dev.NeutralAvailable;
                }
            }
            return (add);
        }

        /// <summary>
        /// Namapovani hodnoty dane polozky na instrument
        /// </summary>
        /// <param name="name"> jmeno z instrumentu, vrati nazev vhodny do grafu</param>
        /// <returns></returns>
        public static int GetIndex(ref string name, Device dev, string groupName)
        {

            // Slot counter, advanced only by entries that come before the match and are available
            // for this device.
            int index = 0;
            int parInGraph = 0;

            // Block size for the "-" rounding below: 3 for the Device Info group and 4 for every
            // other group.
            switch (groupName)
            {
                case "Device Info":
                    parInGraph = 3;
                    break;
                default:
                    parInGraph = 4;
                    break;
            }
            // A name hidden for this device gets no slot and keeps its value; -1 tells the caller
            // to skip it.
            if (ParamAvailable(name, dev) == false)
            {
                return(-1);
            }
            //Projede vsechny registry
            foreach (MeasurementParameter _measPar in UPM209.measurements)
            {
                if (_measPar.ParameterName == name) //Nalezl jsme pozadovany parametr
                {
                    //Prejmenovani hodnoty ze jmena parametru z instrumnetu na jmeno pro popisek v grafu
                    name = GetCaption(name);
                    return (index);
                }
                else
                {
                    if (_measPar.ParameterName == "-")
                    {
                        // A "-" entry rounds index up to the next multiple of parInGraph. With
                        // parInGraph 4, an index of 5 becomes 8, while 8 and 0 stay as they are.
                        for (; (index % parInGraph) != 0; index++) ;
                    }
                    else if (_measPar.ParameterName == "--")
                    {
                        // A "--" entry restarts numbering, so the result counts from the most
                        // recent "--" before the match.
                        index = 0;
                    }
                    else if (ParamAvailable(_measPar.ParameterName,dev) == true)
                    {
                        // Entries hidden for this device take no slot, so later items move up.
                        index++;
                    }
                }
            }
            return(-1);
        }

        /// <summary>
        /// Prejmenovani hodnoty ze jmena parametru z instrumnetu na jmeno pro popisek v grafu
        /// </summary>
        /// <param name="name"></param>
        public static string GetCaption(string name)
        {
            string caption = "";
            // Uses the first entry whose ParameterName equals name. A default-case match with an
            // empty Caption lets the scan go on to a later duplicate, and "" is returned when
            // nothing matches.
            foreach (MeasurementParameter _measPar in UPM209.measurements)
            {
                if (_measPar.ParameterName == name)
                {
                    switch (name)
                    {
                        case "SN":
                            // Device-info names map to application resources, and FindResource
                            // throws when a key is missing.
                            caption = Application.Current.FindResource("captionSerialNumber").ToString();
                            break;
                        case "HW VER.":
                            caption = Application.Current.FindResource("captionHWVersion").ToString();
                            break;
                        case "FW VER.":
                            caption = Application.Current.FindResource("captionFWVersion").ToString();
                            break;
                        case "ERR CODE":
                            caption = Application.Current.FindResource("captionError").ToString();
                            break;
                        case "CAL DATE":
                            caption = Application.Current.FindResource("captionCalibrationDate").ToString();
                            break;
                        case "REC STATUS":
                            caption = Application.Current.FindResource("captionRecordingStatus").ToString();
                            break;
                        case "REC MEM FULL":
                            caption = Application.Current.FindResource("captionRecordingMemoryFull").ToString();
                            break;
                        case "REC OVERWRITING":
                            caption = Application.Current.FindResource("captionRecordingOverwriting").ToString();
                            break;
                        case "EC REC STATUS":
                            caption = Application.Current.FindResource("captionRecordingStatus").ToString();
                            break;
                        case "EC REC MEM FULL":
                            caption = Application.Current.FindResource("captionRecordingMemoryFull").ToString();
                            break;
                        case "EC REC OVERWRITING":
                            caption = Application.Current.FindResource("captionRecordingOverwriting").ToString();
                            break;
                        case "REC COUNT":
                            caption = Application.Current.FindResource("captionRecords").ToString();
                            break;
                        case "Inst. hour cnt":
                            caption = Application.Current.FindResource("captionInstalationHourCounter").ToString();
                            // Hour counters get the unit appended after the localized text.
                            caption += " [h]";
                            break;
                        case "Meas. hour cnt":
                            caption = Application.Current.FindResource("captionMeasureHourCounter").ToString();
                            caption += " [h]";
                            break;
                        case "DMD MODE":
                            caption = Application.Current.FindResource("captionDemandMode").ToString();
                            break;
                        case "HARM":
                            caption = "THD&Harm";
                            break;
                        case "REC MODE":
                            caption = Application.Current.FindResource("captionRecordingMode").ToString();
                            break;
                        case "REC MEM":
                            caption = Application.Current.FindResource("captionMemory").ToString();
                            break;
                        case "MODEL":
                            caption = Application.Current.FindResource("captionModel").ToString();
                            break;
                        default:
                            // Measurement names fall back to the label stored with the entry.
                            caption = _measPar.Caption;
                            break;
                    }
                }
                // Entries that do not match leave caption empty, so the scan continues.
                if (caption != "")
                    break;
            }
            return (caption);
        }
    }
}
