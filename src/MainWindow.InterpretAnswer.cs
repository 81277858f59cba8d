/*
 * Turns the raw value bytes of one register reply into a display line and hands it to the
 * measurement page. InterpretAnswer walks the byte array from a caller-held index. It collects
 * either printable characters or a big-endian integer, applies the register's sign handling, and
 * then maps the number to text through tables chosen first by the device type string and then by
 * the register's parameter name or, for some types, its position in the register list. Any value
 * that no table claims falls back to the plain decimal number. The finished text is prefixed with
 * the parameter name, padded, formatted with its unit when numeric, and pushed to the Measure
 * control only when that control is showing the same device. The ECModel field is shared across
 * calls: decoding the model register writes it, and decoding the phase-order register later reads
 * it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WintoolNET209;
using WintoolNET209.Classes;

namespace WintoolNET209
{
    /// <summary>
    /// Логика взаимодействия для MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IUserControlNotification
    {
        /// <summary>
        /// Decodes the register at RegisterIndex from DataArray, starting at i. The caller must
        /// place i on that register's first value byte. On return i has moved past every byte
        /// consumed, so consecutive registers are decoded by calling again with the same index
        /// variable. MaxParameterLength is the caption width the name column is padded to. Nothing
        /// is returned; the result only reaches the UI or, for two parameters, grid cells.
        /// </summary>
        private void InterpretAnswer(byte[] DataArray, ref int i, int RegisterIndex, Device _dev, int MaxParameterLength)
        {
            // All working state is local and reset below, so serial text, date fields and the sign
            // flag never carry over from one register into the next.
            ModbusRegister currentRegister = null;
            string result = "";
            // year, hours, timeDay, minutes, timeMonth and date each hold a single byte picked out
            // of a DATE or TIME register; they are only rendered for parameter names containing
            // DATE or TIME.
            int year = 0;
            int hours = 0;
            int timeDay = 0;
            int minutes = 0;
            int timeMonth = 0;
            int date = 0;
            // Counts the value bytes of DATE and TIME registers, so the loop can pick out
            // positions 1, 3 and 5: the low bytes of three consecutive 16-bit words.
            int counter = 0;
            // Numeric accumulator. Each byte shifts it left by 8, so bytes are taken most
            // significant first.
            ulong uLongTemp = 0;
            // Bytes consumed for this register, including a sign byte; it bounds the read loop.
            int parameterLength = 0;
            bool signed = false;
            // Caps the version-string cases at four characters while the loop still consumes the
            // register's full length.
            int serialLength = 0;
            // First records whether the reply carries value bytes at all; inside the UPM209 status
            // cases it is reused as a scratch flag for single bit tests, after it has stopped
            // mattering.
            bool pulse = false;

            #region // VARIABLE PARSING

            result = "";
            counter = 0;
            year = 0;
            hours = 0;
            timeDay = 0;
            minutes = 0;
            timeMonth = 0;
            date = 0;

            // The register descriptor drives everything below: its Sign, SizeInWords, Parameter,
            // MeasureUnit and, for one device family, Availability.
            currentRegister = _dev.MBRegisters[RegisterIndex];
            uLongTemp = 0;

            signed = false;
            parameterLength = 0;

            // Bit 7 of the byte at index 1 of the array, independent of i, selects the path. When
            // it is set, no value bytes are read, i is left unchanged and the text becomes
            // "Error".
            pulse = (DataArray[1] & 0x80) != 0;

            if (!pulse)
            {
                // When the first value byte of a signed register has its top bit set, that byte is
                // counted toward the length and its top bit is dropped. Its low 7 bits seed the
                // accumulator, so after the remaining shifts they still form the most significant
                // bits. When the top bit is clear, signed stays false and the loop reads the byte
                // as an ordinary value byte.
                if ((currentRegister.Sign) && (DataArray[i] & 0x80) != 0)
                {
                    uLongTemp = (ulong)(DataArray[i] & 0x7F);
                    signed = true;
                    // Moving i here makes the loop start at the byte after the sign byte, while
                    // parameterLength keeps the total length unchanged.
                    i++;
                    parameterLength++;
                }

                // Reads SizeInWords*2 bytes in total, the sign byte included. "OUT OF RANGE" is
                // the exception: it always takes five bytes, whatever its size. Example: a
                // two-word register reads four bytes, and 0x00 0x00 0x01 0x2C gives 300.
                while (parameterLength < (_dev.MBRegisters[RegisterIndex].SizeInWords * 2) && _dev.MBRegisters[RegisterIndex].Parameter != "OUT OF RANGE" ||
                    (parameterLength < 5 && _dev.MBRegisters[RegisterIndex].Parameter == "OUT OF RANGE"))
                {
                    // String parameters never touch uLongTemp, so it stays 0 for them; if no
                    // character is kept, the fallback after the tables prints 0.
                    switch (_dev.MBRegisters[RegisterIndex].Parameter)
                    {
                        case "SN":
                        case "SN(EC)":
                        case "SN(COM)":
                        case "OEM(EC)":
                        case "OEM(COM)":
                        case "OEM CODE":
                            // Only bytes from 0x30 to 0x7F become characters. Zero padding and
                            // spaces are dropped but still consumed, so "AB12" followed by zero
                            // bytes yields "AB12".
                            if (DataArray[i] < 0x80 && DataArray[i] >= 0x30)
                            {
                                result += (char)DataArray[i];
                            }
                            break;
                        case "FW(ver.)":
                        case "HW(ver.)":
                            // Version strings keep their first four bytes as characters whatever
                            // their values, and ignore the remaining bytes.
                            if (serialLength < 4)
                            {
                                result += (char)DataArray[i];
                                serialLength++;
                            }
                            break;
                        default:
                            // Example: bytes 0x01 then 0x2C give (0x01 << 8) + 0x2C = 300. DATE
                            // and TIME registers also pass through here and build a number that
                            // only types without date rendering will print.
                            uLongTemp = (uLongTemp << 8) + DataArray[i];
                            break;
                    }
                    // Example: DATE bytes 0, 21, 0, 3, 0, 24 give timeDay 21, timeMonth 3 and date
                    // 24, later shown as "21/03/24" by the types that render dates.
                    if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("DATE"))
                    {
                        switch (counter)
                        {
                            case 1: timeDay = DataArray[i]; break;
                            case 3: timeMonth = DataArray[i]; break;
                            case 5: date = DataArray[i]; break;
                        }
                        counter++;
                    }
                    // TIME takes the same positions: bytes 0, 9, 0, 5, 0, 7 give hours 9, minutes
                    // 5 and 7 in year, later printed as "09:05:07".
                    if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("TIME"))
                    {
                        switch (counter)
                        {
                            case 1: hours = DataArray[i]; break;
                            case 3: minutes = DataArray[i]; break;
                            case 5: year = DataArray[i]; break;
                        }
                        counter++;
                    }

                    // Both advance together, so on exit i is past exactly the bytes counted in
                    // parameterLength.
                    parameterLength++;
                    i++;
                }

                // Converts the stripped value into the magnitude to print. The minus sign is only
                // added in the final fallback, so the mapping tables below see the unsigned
                // magnitude.
                if (currentRegister.Sign)
                {
                    if (signed)
                    {
                        // signMode is a per-device option. A mode matching neither case leaves the
                        // stripped value as read.
                        switch (_dev.options.signMode)
                        {
                            case Options.SignMode.BitSign:
                                // Bit-sign values are stored as a magnitude, and the sign bit was
                                // already removed from the first byte. Example: 0x80 0x00 0x01
                                // 0x2C reads as 300 and is printed "-300".
                                uLongTemp &= Int64.MaxValue;
                                break;
                            case Options.SignMode.TwosComplement:     // two's complement sign
                                // Subtracting the stripped value from 2^(bits-1) recovers the
                                // magnitude. Example: a two-word register holding 0xFFFFFFFE reads
                                // as 0x7FFFFFFE, and 0x80000000 - 0x7FFFFFFE = 2, printed "-2".
                                uLongTemp = (((ulong)1 << (currentRegister.SizeInWords * 16 - 1)) - uLongTemp);
                                break;
                        }
                    }
                }
                #region //VARIABLE
                // Mapping tables are keyed by the device type string. A parameter not listed for
                // its type keeps its text, empty for numeric registers, and drops through to the
                // numeric fallback after the switch.
                switch (_dev.Type)
                {
                    case "EnergyCounter":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            case "PH ORDER":
                                // Phase order is only named when the last decoded model set
                                // ECModel to 3; any other ECModel value shows "---" regardless of
                                // the register value.
                                switch (ECModel)
                                {
                                    case 3:
                                        switch (uLongTemp)
                                        {
                                            case 0: result = "123"; break;
                                            case 1: result = "132"; break;
                                            default: result = "-"; break;
                                        }
                                        break;
                                    default: result = "---"; break;
                                }
                                break;
                            case "MODEL(EC)":
                                // Stores ECModel for later PH ORDER decodes: codes below 11 give
                                // 3, codes 11 and above give 1. Example: code 12 sets 1, so phase
                                // order then reads "---". Codes above 12 also set 1 while showing
                                // "Unrecognized".
                                ECModel = 3;
                                if (uLongTemp >= 11)
                                {
                                    ECModel = 1;
                                }
                                switch (uLongTemp)
                                {
                                    case 1: result = "46P,EC1|6A 3Phase"; break;
                                    case 2: result = "46U,EC1|6A 3Phase"; break;
                                    case 3: result = "46E,EC1|6A 3Phase"; break;
                                    case 4: result = "36P,EC1|6A 3Phase"; break;
                                    case 5: result = "36U,EC1|6A 3Phase"; break;
                                    case 6: result = "36E,EC1|6A 3Phase"; break;
                                    case 7: result = "48U,EC80A 3Phase"; break;
                                    case 8: result = "48E,EC80A 3Phase"; break;
                                    case 9: result = "38U,EC80A 3Phase"; break;
                                    case 10: result = "38E,EC80A 3Phase"; break;
                                    case 11: result = "18U,EC80A 1Phase"; break;
                                    case 12: result = "18E,EC80A 1Phase"; break;

                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case "TYPE(EC)":
                                switch (uLongTemp)
                                {
                                    case 0: result = "no MID/yes reset"; break;
                                    case 1: result = "no MID/no reset"; break;
                                    case 2: result = "MID"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            // Two implied decimals, with the fraction zero-padded: 105 gives "rel.
                            // 1.05" and 1234 gives "rel. 12.34".
                            case "FW REL(EC)":
                            case "HW VER(EC)":
                                result = "rel. " + (uLongTemp / 100 + ".");
                                if (uLongTemp % 100 < 10)
                                {
                                    result += "0";
                                }
                                result += (uLongTemp % 100);
                                break;
                            case "FW REL(COM)":
                                result = "rel. ";
                                // One implied decimal: 305 has 5 below 10 and shows "rel. 30.5";
                                // 312 takes the decimal path, 312/10 = "rel. 31.2".
                                if (uLongTemp % 100 < 10)
                                {
                                    result += (uLongTemp / 10 + "." + uLongTemp % 10);
                                }
                                else
                                {

                                    // Decimal division keeps the fraction, for example 312 / 10 =
                                    // 31.2.
                                    result += Convert.ToDecimal(uLongTemp) / 10;
                                }
                                // Appending a decimal formats it with the current culture, which
                                // may write a comma; the replacement keeps a dot in the output.
                                result = result.Replace(",", ".");
                                break;
                            case "HW VER(COM)":
                                result = "rel. ";
                                // Whole hundreds get an explicit ".00", for example 200 gives
                                // "rel. 2.00"; otherwise decimal division by 100 is used, so 215
                                // gives "rel. 2.15".
                                if (uLongTemp % 100 == 0)
                                {
                                    result += (uLongTemp / 100 + ".00");
                                }
                                else
                                {
                                    result += Convert.ToDecimal(uLongTemp) / 100;
                                }
                                result = result.Replace(",", ".");
                                break;
                            // Two-state code; any other value shows "Unrecognized" instead of the
                            // raw number.
                            case "ACTUAL TARIFF(EC)":
                                switch (uLongTemp)
                                {
                                    case 0: result = "T1"; break;
                                    case 1: result = "T2"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case "PRI/SEC VALUE(EC)":
                                switch (uLongTemp)
                                {
                                    case 0: result = "primary"; break;
                                    case 1: result = "secondary"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case "FSA VALUE":
                                switch (uLongTemp)
                                {
                                    case 0: result = "1A"; break;
                                    case 1: result = "5A"; break;
                                    case 2: result = "80A"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            // Code 0 is not listed, so it shows "Unrecognized" like any other
                            // unknown wiring code.
                            case "WIRING MODE":
                                switch (uLongTemp)
                                {
                                    case 1: result = "3-4-3"; break;
                                    case 2: result = "3-3-3"; break;
                                    case 3: result = "1Ph"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case "PARTIAL EC":
                                // Bit k of the value is the state of partial counter k
                                // (EC.PartialCounters order), shown in the Device tab's cells
                                // below its 14 registers, from cell 16 on. The Invoke is needed
                                // because the grid lives on the UI thread.
                                WintoolNET209.Measure.ECparamsGrid.Dispatcher.Invoke(new System.Action(delegate
                                {
                                    int k = 0;
                                    foreach (TextBlock c in WintoolNET209.Measure.ECparamsGrid.Children.OfType<Grid>().Skip(16).Take(DeviceTypes.EC.PartialCounters.Length).Select(g => g.Children.OfType<TextBlock>().First()))
                                    {
                                        // k selects the name and the bit together and advances
                                        // once per cell. Example: a value of 0x05 shows counters 0
                                        // and 2 enabled and the rest disabled.
                                        c.Text = DeviceTypes.EC.PartialCounters[k] + ": " + ((((uLongTemp & (0x01UL << k++)) == 0) ? Application.Current.MainWindow.FindResource("captionDisabled") : Application.Current.MainWindow.FindResource("captionEnabled")) as String);
                                    }
                                }));
                                break;
                            case "OUT OF RANGE":
                                // Coil status is written straight into the Coils tab's cells, one
                                // EC.CoilBits name with an enabled or disabled caption per bit.
                                // The method returns here, so no text line reaches the
                                // measurement boxes for this register.
                                WintoolNET209.Measure.OutOfRangeCoilGrid.Dispatcher.Invoke(new System.Action(delegate
                                {
                                    int k = 0;
                                    foreach (TextBlock c in WintoolNET209.Measure.OutOfRangeCoilGrid.Children.OfType<Grid>().Take(DeviceTypes.EC.CoilBits.Length).Select(g => g.Children.OfType<TextBlock>().First()))
                                    {
                                        // Same per-bit rendering as the partial counters, but
                                        // starting at the grid's first cell: a value of 0x01
                                        // enables only the first coil caption.
                                        c.Text = DeviceTypes.EC.CoilBits[k] + ": " + ((((uLongTemp & (0x01UL << k++)) == 0) ? Application.Current.MainWindow.FindResource("captionDisabled") : Application.Current.MainWindow.FindResource("captionEnabled")) as String);
                                    }
                                }));
                                // exit from subprogram 
                                return;
                        }
                        break;
                    case "UPM209":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            // The first character of the decoded serial picks the instrument
                            // variant stored on the device: 'J' gives UPM309, while 'K' and any
                            // other character give UPM209. The serial text itself stays as the
                            // result.
                            case "SN":
                                switch (result[0])
                                {
                                    case 'K': _dev.upmType = Device.UPMType.UPM209; break;
                                    case 'J': _dev.upmType = Device.UPMType.UPM309; break;
                                    default: _dev.upmType = Device.UPMType.UPM209; break;
                                }
                                break;
                            case "PH ORD":
                                switch (uLongTemp)
                                {
                                    case 123: result = "CCW"; break;
                                    case 132: result = "CW"; break;
                                    default: result = "N/A"; break;
                                }
                                break;
                            // The six recording entries each test one bit of a status word: bit 0
                            // for state, bit 1 for memory full and bit 2 for overwriting. A clear
                            // bit gives the stopped or "no" caption from the window resources.
                            // Example: 0x05 shows active, memory not full, overwriting yes.
                            case "REC STATUS":
                                pulse = (uLongTemp & 0x01) == 0;
                                result = pulse ? 
                                    this.FindResource("comboBoxItemStopped").ToString() : this.FindResource("captionActive").ToString();
                                break;
                            case "REC MEM FULL":
                                pulse = (uLongTemp & 0x02) == 0;
                                result = pulse ? 
                                    this.FindResource("captionNo").ToString() : this.FindResource("captionYes").ToString();
                                break;
                            case "REC OVERWRITING":
                                pulse = (uLongTemp & 0x04) == 0;
                                result = pulse ? 
                                    this.FindResource("captionNo").ToString() : this.FindResource("captionYes").ToString();
                                break;
                            // The energy-counter recording entries repeat the same three bit tests
                            // on their own status register.
                            case "EC REC STATUS":
                                pulse = (uLongTemp & 0x01) == 0;
                                result = pulse ? 
                                    this.FindResource("comboBoxItemStopped").ToString() : this.FindResource("captionActive").ToString();
                                break;
                            case "EC REC MEM FULL":
                                pulse = (uLongTemp & 0x02) == 0;
                                result = pulse ?
                                    this.FindResource("captionNo").ToString() : this.FindResource("captionYes").ToString();
                                break;
                            case "EC REC OVERWRITING":
                                pulse = (uLongTemp & 0x04) == 0;
                                result = pulse ?
                                    this.FindResource("captionNo").ToString() : this.FindResource("captionYes").ToString();
                                break;
                            // One implied decimal: 12345 becomes "1234.5".
                            case "Inst. hour cnt":
                            case "Meas. hour cnt":
                                result = (uLongTemp / 10) + "." + (uLongTemp % 10);
                                break;
                            case "FW VER.":
                                // Two implied decimals with a two-digit fraction: 305 becomes
                                // "3.05".
                                result = (uLongTemp / 100) + "." + (uLongTemp % 100).ToString("00");
                                break;
                            case "HW VER.":
                                // Zero-padded to four digits, so 12 becomes "0012". For numeric
                                // registers result is still empty here, so += acts as an
                                // assignment.
                                result += (uLongTemp.ToString("0000"));
                                break;
                            case "ERR CODE":
                                switch (uLongTemp)
                                {
                                    case 0: result += "No error"; break;
                                    case 1: result += "Phase sequence"; break;
                                    default: result += "Unrecognized"; break;
                                }
                                break;
                            case "CAL DATE":
                                // The value is seconds since 1970-01-01, so 86400 gives 2 January
                                // 1970. In a custom format "/" stands for the current culture's
                                // date separator, so the separator shown follows the culture.
                                DateTime date1 = new DateTime(1970, 1, 1, 0, 0, 0);
                                date1 = date1.AddSeconds(uLongTemp);
                                result += date1.ToString("dd/MM/yyyy");
                                break;
                            case "MODEL":
                                // Codes 1 to 6 map to the basic caption and 7 to 12 to the
                                // enhanced caption; anything else shows "N/A".
                                switch (uLongTemp)
                                {
                                    case 1:
                                    case 2:
                                    case 3:
                                    case 4:
                                    case 5:
                                    case 6:
                                        result += this.FindResource("captionBasic").ToString();
                                        break;
                                    case 7:
                                    case 8:
                                    case 9:
                                    case 10:
                                    case 11:
                                    case 12:
                                        result += this.FindResource("captionEnhanced").ToString();
                                        break;
                                    default:
                                        result += "N/A"; break;
                                }
                                break;
                            // DMD MODE, HARM, REC MODE and REC MEM each read their own field of
                            // the value: bits 0-1, 4-5, 8-9 and 10-12. Example: 0x0511 gives fixed
                            // plus slide, THD, basic and 1MB.
                            case "DMD MODE":
                                switch (uLongTemp & 0x03)
                                {
                                    case 0x00:
                                        // FindResource returns an object, and string concatenation
                                        // calls its ToString.
                                        result += this.FindResource("comboBoxItemFixed"); break;
                                    case 0x01:
                                        result += this.FindResource("comboBoxItemFixed").ToString() +
                                        this.FindResource("comboBoxItemSlide").ToString();
                                        break;
                                    case 0x02:
                                        result += this.FindResource("comboBoxItemFixed").ToString() +
                                        this.FindResource("comboBoxItemSlide").ToString(); 
                                        result += "DISync";
                                        break;
                                    case 0x03:
                                        result += this.FindResource("comboBoxItemFixed").ToString() +
                                        "DISync";
                                        break;
                                    default:
                                        result += "N/A"; break;
                                }
                                break;
                            case "HARM":
                                // Example: 0x0020 masks to 0x20 and shifts to 2, giving
                                // "THD+Harm"; field value 3 shows "N/A".
                                switch ((uLongTemp & (0x03 << 4)) >> 4)
                                {
                                    case 0x00:
                                        result += this.FindResource("comboBoxItemNone").ToString(); break;
                                    case 0x01:
                                        result += "THD";
                                        break;
                                    case 0x02:
                                        result += "THD+Harm";
                                        break;
                                    default:
                                        result += "N/A"; break;
                                }
                                break;
                            case "REC MODE":
                                // Example: 0x0200 yields field value 2, the enhanced caption.
                                switch ((uLongTemp & (0x03 << 8)) >> 8)
                                {
                                    case 0x00:
                                        result += this.FindResource("comboBoxItemNone").ToString(); break;
                                    case 0x01:
                                        result += this.FindResource("captionBasic").ToString();
                                        break;
                                    case 0x02:
                                        result += this.FindResource("captionEnhanced").ToString();
                                        break;
                                    default:
                                        result += "N/A"; break;
                                }
                                break;
                            case "REC MEM":
                                // The three-bit field steps from 512kB up to 8MB for values 0 to
                                // 4; values 5 to 7 show "N/A".
                                switch ((uLongTemp & (0x07 << 10)) >> 10)
                                {
                                    case 0x00:
                                        result += "512kB"; break;
                                    case 0x01:
                                        result += "1MB"; break;
                                    case 0x02:
                                        result += "2MB"; break;
                                    case 0x03:
                                        result += "4MB"; break;
                                    case 0x04:
                                        result += "8MB"; break;
                                    default:
                                        result += "N/A"; break;
                                }
                                break;
                        }
                        break;
                    case "UPT210":
                        // This type is keyed by the register's position in MBRegisters instead of
                        // its name, so the cases depend on that list's order; inserting a register
                        // ahead of them shifts every mapping.
                        switch (RegisterIndex)
                        {
                            case 37:
                                switch (uLongTemp)
                                {
                                    case 0: result = "123"; break;
                                    case 1: result = "132"; break;
                                    default: result = "-"; break;
                                }
                                break;
                            case 61:
                                switch (uLongTemp)
                                {
                                    // Only code 24 is named; any other code leaves result empty,
                                    // so the raw number is printed.
                                    case 24: result = "UPT210"; break;
                                    default: break;
                                }
                                break;
                            case 62:
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 2: result = "2"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 64:
                                switch (uLongTemp)
                                {
                                    // Codes 3 to 8 step from 2400 to 57600 baud; codes below 3
                                    // show "Unrecognized".
                                    case 3: result = "2400 baud"; break;
                                    case 4: result = "4800 baud"; break;
                                    case 5: result = "9600 baud"; break;
                                    case 6: result = "19200 baud"; break;
                                    case 7: result = "38400 baud"; break;
                                    case 8: result = "57600 baud"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 65:
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "even"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 66:
                                switch (uLongTemp)
                                {
                                    case 0: result = "7bit"; break;
                                    case 1: result = "8bit"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 69:
                                switch (uLongTemp)
                                {
                                    case 1:
                                        result = "1-phase";
                                        break;
                                    case 3:
                                        result = "3-phase 3Wire/3CT";
                                        break;
                                    case 4:
                                        result = "3-phase 4Wire/3CT";
                                        break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            // The index pairs 71/78, 72/79, 76/83 and 77/84 share one table each.
                            case 71:
                            case 78:
                                switch (uLongTemp)
                                {
                                    case 48: result = "+Wh"; break;
                                    case 28: result = "+VAh"; break;
                                    case 49: result = "+varhl"; break;
                                    case 51: result = "+varhC"; break;
                                    case 50: result = "-Wh"; break;
                                    case 29: result = "-VAh"; break;
                                    case 46: result = "-varhl"; break;
                                    case 47: result = "-varhC"; break;
                                    case 254: result = "none variable selected"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 72:
                            case 79:
                                switch (uLongTemp)
                                {
                                    case 3: result = "pulse"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 76:
                            case 83:
                                switch (uLongTemp)
                                {
                                    // Codes 0 to 2 name a decimal weight from 0.1 down to 0.001.
                                    case 0: result = "0.1"; break;
                                    case 1: result = "0.01"; break;
                                    case 2: result = "0.001"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 77:
                            case 84:
                                switch (uLongTemp)
                                {
                                    // Codes 1 to 4 name the prefixes K, M, G and T; 0 means no
                                    // prefix.
                                    case 0: result = "none"; break;
                                    case 1: result = "K"; break;
                                    case 2: result = "M"; break;
                                    case 3: result = "G"; break;
                                    case 4: result = "T"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                        }
                        break;
                    case "UPM215":
                    case "UPT2020":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            case "PH ORDER":
                                switch (uLongTemp)
                                {
                                    case 0: result = "123"; break;
                                    case 1: result = "132"; break;
                                    default: result = "-"; break;
                                }
                                break;
                            case "INSTRUMENT TYPE":
                                switch (uLongTemp)
                                {
                                    case 11: result = "UPM310"; break;
                                    case 12: result = "UPM3060"; break;
                                    // Code 67 echoes the device's own type string instead of a
                                    // fixed name.
                                    case 67: result = _dev.Type; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case "MEMORY":
                                switch (uLongTemp)
                                {
                                    case 0: result = "no memory"; break;
                                    case 1: result = "128kB"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case "NO. OF EXTERNAL MODULES":
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "EM80A(8 analog outputs)"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                        }
                        break;
                    case "UPM307":
                        // Also keyed by list position; see the UPT210 case.
                        switch (RegisterIndex)
                        {
                            case 47:
                                switch (uLongTemp)
                                {
                                    case 0: result = "123"; break;
                                    case 1: result = "132"; break;
                                    default: result = "-"; break;
                                }
                                break;
                            case 162:
                                switch (uLongTemp)
                                {
                                    case 19: result = "UPM307"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 163:
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 2: result = "2"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                            case 164:
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "1"; break;
                                    default: result = "Unrecognized"; break;
                                }
                                break;
                        }
                        break;
                    case "UPM315":
                    case "UPM3080":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            case "PH ORDER":
                                switch (uLongTemp)
                                {
                                    case 0: result = "123"; break;
                                    case 1: result = "132"; break;
                                    default: result = "-"; break;
                                }
                                break;
                            case "CODE":
                                // Codes outside 1 to 22 have no default case and fall back to the
                                // raw number.
                                switch (uLongTemp)
                                {
                                    case 1:
                                        result = "power ON"; break;
                                    case 2:
                                        result = "power OFF"; break;
                                    case 3:
                                        result = "Digital OUT1 ON event"; break;
                                    case 4:
                                        result = "Digital OUT1 OFF event"; break;
                                    case 5:
                                        result = "Digital OUT2 ON event"; break;
                                    case 6:
                                        result = "Digital OUT2 OFF event"; break;
                                    case 7:
                                        result = "Digital OUT3 ON event"; break;
                                    case 8:
                                        result = "Digital OUT3 OFF event"; break;
                                    case 9:
                                        result = "Digital OUT4 ON event"; break;
                                    case 10:
                                        result = "Digital OUT4 OFF event"; break;
                                    case 11:
                                        result = "Digital OUT5 ON event"; break;
                                    case 12:
                                        result = "Digital OUT5 OFF event"; break;
                                    case 13:
                                        result = "Digital OUT6 ON event"; break;
                                    case 14:
                                        result = "Digital OUT6 OFF event"; break;
                                    case 15:
                                        result = "Set Point1 HI event"; break;
                                    case 16:
                                        result = "Set Point1 LOW event"; break;
                                    case 17:
                                        result = "Set Point2 HI event"; break;
                                    case 18:
                                        result = "Set Point2 LOW event"; break;
                                    case 19:
                                        result = "Set Point3 HI event"; break;
                                    case 20:
                                        result = "Set Point3 LOW event"; break;
                                    case 21:
                                        result = "Set Point4 HI event"; break;
                                    case 22:
                                        result = "Set Point4 LOW event"; break;
                                }
                                break;
                            case "VARIABLE":
                                // Linear search of the variable list. If several entries share a
                                // code, the last one wins; an unknown code leaves the raw number.
                                foreach (Variable variable in WintoolNET209.DeviceTypes.UPM315.VariableList)
                                {
                                    if (variable.Code == (int)uLongTemp)
                                    {
                                        result = variable.Name;
                                    }
                                }
                                break;
                            case "INSTRUMENT TYPE":
                                // Both 21 and 12597 name UPM315; unlisted codes print the number.
                                switch (uLongTemp)
                                {
                                    case 11: result = "UPM310"; break;
                                    case 21: result = "UPM315"; break;
                                    case 13: result = "UPM3080"; break;
                                    case 12597: result = "UPM315"; break;
                                }
                                break;
                            case "MEMORY":
                                // Codes other than 0, 1 and 6 print the raw number.
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "128kB"; break;
                                    case 6: result = "2MB"; break;
                                }
                                break;
                            case "NO. OF EXTERNAL MODULES":
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "EM80A"; break;
                                }
                                break;
                        }
                        // After the table, DATE and TIME registers replace any text built so far
                        // with the bytes picked in the read loop, each shown as two digits
                        // separated by "/" or ":".
                        if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("DATE"))
                        {
                            result = timeDay.ToString("00") + "/" + timeMonth.ToString("00") + "/" + date.ToString("00");
                        }
                        if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("TIME"))
                        {
                            result = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + year.ToString("00");
                        }
                        break;
                    case "UPM310":
                    case "UPM3060":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            case "PH ORDER":
                                switch (uLongTemp)
                                {
                                    case 0: result = "123"; break;
                                    case 1: result = "132"; break;
                                    default: result = "-"; break;
                                }
                                break;
                            case "INSTRUMENT TYPE":
                                switch (uLongTemp)
                                {
                                    case 11: result = "UPM310"; break;
                                    case 12: result = "UPM3060"; break;
                                    case 21: result = "UPM315"; break;
                                    case 13: result = "UPM3080"; break;
                                    case 66: result = "UPM310"; break;
                                    case 67: result = "UPM3060"; break;
                                    case 68: result = "UPM3080"; break;
                                    case 12597: result = "UPM315"; break;
                                }
                                break;
                            case "MEMORY":
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "128kB"; break;
                                    case 6: result = "2MB"; break;
                                }
                                break;
                        }
                        // Same date and time rendering as for the UPM315 family.
                        if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("DATE"))
                        {
                            result = timeDay.ToString("00") + "/" + timeMonth.ToString("00") + "/" + date.ToString("00");
                        }
                        if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("TIME"))
                        {
                            result = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + year.ToString("00");
                        }
                        break;
                    case "UPM3100":
                    case "UPM6100":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            case "PH ORDER":
                                switch (uLongTemp)
                                {
                                    case 0: result = "123"; break;
                                    case 1: result = "132"; break;
                                    default: result = "-"; break;
                                }
                                break;
                            case "INSTRUMENT TYPE":
                                switch (uLongTemp)
                                {
                                    // Only 27 is named, and it is named "UPM3100" for UPM6100
                                    // devices as well; other codes print the number.
                                    case 27: result = "UPM3100"; break;
                                }
                                break;
                            case "MEMORY(CPU1)":
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 6: result = "2MB"; break;
                                }
                                break;
                            case "NO. OF EXTERNAL MODULES":
                                switch (uLongTemp)
                                {
                                    case 0: result = "none"; break;
                                    case 1: result = "EM80A"; break;
                                }
                                break;
                            case "TOU FUNCTION":
                                switch (uLongTemp)
                                {
                                    case 0: result = "no"; break;
                                    case 1: result = "yes"; break;
                                }
                                break;
                        }
                        // Same date and time rendering as in the two families above; types without
                        // this step print the number accumulated from DATE and TIME bytes.
                        if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("DATE"))
                        {
                            result = timeDay.ToString("00") + "/" + timeMonth.ToString("00") + "/" + date.ToString("00");
                        }
                        if (_dev.MBRegisters[RegisterIndex].Parameter.Contains("TIME"))
                        {
                            result = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + year.ToString("00");
                        }
                        break;
                    case "UPT2010":
                    case "UPM304":
                        switch (_dev.MBRegisters[RegisterIndex].Parameter)
                        {
                            case "MODEL":
                                switch (uLongTemp)
                                {
                                    // Code 17 echoes the device's own type, 18 names another
                                    // model, and other codes print the number.
                                    case 17: result = _dev.Type; break;
                                    case 18: result = "UPM204"; break;
                                }
                                break;
                        }
                        break;
                }
                #endregion //VARIABLE
            }
            else
            {
                // No value bytes were consumed on this path, so i still points where it did on
                // entry.
                result = "Error";
            }
            
            // Numeric fallback: when the text is still empty after mapping, the accumulated number
            // is printed, with a leading "-" when the sign byte was set. A string register with no
            // kept characters also lands here and prints 0.
            if (result == "")
            {
                if (currentRegister.Sign)
                {
                    if (signed)
                    {
                        result = "-";
                    }
                }

                result += uLongTemp;
            }
            // VOID registers always print empty text, even after the fallback, yet their bytes
            // were still consumed above.
            if (_dev.MBRegisters[RegisterIndex].Parameter == "VOID")
            {
                result = "";
            }
            
            // VARIABLE PARSING

            #endregion

            #region // VARIABLE OUTPUT

            string resultForPrint = result;
            // The padding count comes from the caption's length, while the prefix written is the
            // parameter name. Example: MaxParameterLength 12 and an 8-character caption give four
            // spaces; a negative difference adds none.
            int parLenDiff = MaxParameterLength - MeasurementParameter.GetCaption(currentRegister.Parameter).Length;
            result = currentRegister.Parameter + ":";
            for (int countSpaces = 0; countSpaces < parLenDiff; countSpaces++)
            {
                result += " ";
            }
            
            double numericResult;
            // A register with a unit is formatted as a number. Mapped text such as
            // "Unrecognized" or "Error" does not parse and is shown as text below.
            if ((currentRegister.MeasureUnit != "") && double.TryParse(resultForPrint, out numericResult))
            {
                // FormatString receives the parsed value with the device, parameter name and unit,
                // and produces the value part of the line.
                result += WintoolNET209.Measure.FormatString(_dev, currentRegister.Parameter,
                    numericResult, currentRegister.MeasureUnit);
            }
            else
            {
                // Text values are surrounded by single spaces.
                result += " " + resultForPrint + " ";
            }

            #region // BOXES FOR MEASUREMENT

            // Any exception from the dispatcher call, the dictionary lookup, the casts or
            // SetValues is swallowed. The line is then not shown, while i has already been
            // advanced for the caller.
            try
            {
                Device currentDevice = null;
                // The Measure page's device belongs to the UI thread and is read through the
                // dispatcher before the comparison.
                this.Dispatcher.Invoke(new System.Action(delegate
                {
                    // The Measure handler is fetched from the dictionary and cast to Measure to
                    // read the device it currently displays.
                    currentDevice = ((WintoolNET209.Measure)_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.Measure])._Device;
                }));

                bool isAvailable = true;
                // For UPM315 and UPM3080 a register is shown only if two conditions hold. First,
                // its availability class must match the device flags: enhanced-only needs the
                // enhanced feature, standard-only needs its absence, and All always matches.
                // Second, its name must not contain "TOU" followed by the TOU count plus 4 or 5.
                // Example: with 2 TOUs, names containing "TOU6" or "TOU7" are hidden. All other
                // types are always available.
                if ((_dev.Type == "UPM315") || (_dev.Type == "UPM3080"))
                {
                    isAvailable = (((currentRegister.Availability == DeviceTypes.UPM315.RegisterAvailability.EnhancedOnly) &&
                        DeviceTypes.UPM315.IsEnhancedAvailable(_dev.Flags)) ||
                        ((currentRegister.Availability == DeviceTypes.UPM315.RegisterAvailability.StandardOnly) &&
                        !DeviceTypes.UPM315.IsEnhancedAvailable(_dev.Flags)) ||
                        (currentRegister.Availability == DeviceTypes.UPM315.RegisterAvailability.All)) &&
                        !(currentRegister.Parameter.Contains("TOU" + (DeviceTypes.UPM315.GetNumberOfTOU(_dev.Flags) + 4))) &&
                        !(currentRegister.Parameter.Contains("TOU" + (DeviceTypes.UPM315.GetNumberOfTOU(_dev.Flags) + 5)));
                }

                // Values are delivered only when the Measure page shows this very device, compared
                // with ==, so decoding another device's reply leaves the boxes alone. SetValues
                // receives the full padded line together with the register index.
                if (isAvailable && (currentDevice != null) && (currentDevice == _dev))
                {
                    ((IUserControlInvoke)_dictionaryTreeModBusSlaveFunctionsHandler[ModBusSlaveFunctions.Measure]).SetValues(result, RegisterIndex);
                }
            }
            catch { }

            #endregion // BOXES FOR MEASUREMENT
            #endregion // VARIABLE OUTPUT
        }
    }
}
