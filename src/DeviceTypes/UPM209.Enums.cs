/*
 * Names the UPM209 device models, the harmonic channels with a trailing COUNT entry, and error
 * codes whose values are separate bits.
 */
namespace WintoolNET209.DeviceTypes
{
    partial class UPM209
    {
        public enum Model
        {
            Rogowski,
            CT
        }
        public enum Harmonics { V1N, V2N, V3N, V12, V23, V31, A1, A2, A3, AN, COUNT };
        public enum HarmonicsView { VLN, VLL, A }

        // # Error/Warnings ###########################################
        public enum ErrorCode
        {
            /// <summary>
            /// The values are distinct powers of two, so several codes can be combined with bitwise
            /// OR and tested one at a time.
            /// </summary>
            PhaseSequence = 1,
            ParameterOverflow = 2,
            RTCError = 4,
            DOError = 8
        }
    }
}
