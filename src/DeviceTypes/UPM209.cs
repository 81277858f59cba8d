/*
 * Turns a raw long reading for a named parameter into an analog-output value. For the listed
 * codes, when the device's signMode is 0, a negative raw value is read as sign-and-magnitude. Any
 * code containing TPF or DPF is then folded around 2000.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using System.Windows.Threading;

namespace WintoolNET209.DeviceTypes
{
    partial class UPM209
    {
        #region AOValue

        internal static double GetAOValue(Device dev, string parameter, long Value)
        {
            long tempValue = 0;

            switch (parameter)
            {
                case "A1":
                case "A2":
                case "A3":
                case "AN":
                case "ASYS":
                case "P1":
                case "P2":
                case "P3":
                case "PSYS":
                case "S1":
                case "S2":
                case "S3":
                case "SSYS":
                case "Q1":
                case "Q2":
                case "Q3":
                case "QSYS":
                case "TPF1":
                case "TPF2":
                case "TPF3":
                case "TPFSYS":
                case "DPF1":
                case "DPF2":
                case "DPF3":
                case "TANF1":
                case "TANF2":
                case "TANF3":
                case "TANFSYS":
                    {
                        tempValue = Value;

                        if ((dev.options.signMode == 0) && (Value < 0))
                        {
                            // Masking with long.MaxValue clears the sign bit and negates the
                            // remaining bits, so a raw value with the sign bit set and low bits 5
                            // yields -5.
                            tempValue = -(Value & long.MaxValue);
                        }
                    }
                    break;

                default:
                    {
                        tempValue = Value;
                    }
                    break;
            }

            // Contains matches TPFSYS and any default-branch code holding these letters.
            if (parameter.Contains("TPF") || parameter.Contains("DPF"))
            {
                if (tempValue < 0)
                {
                    tempValue = -tempValue;
                }
                else
                {
                    // A non-negative 300 becomes 1700, while a negative -300 becomes 300.
                    tempValue = 2000 - tempValue;
                }
            }

            return tempValue;
        }
        #endregion
    }
}
