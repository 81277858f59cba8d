/*
 * Defines the setting choices a device can take as seven enums and holds one public field for
 * each, so a Device keeps all its selections in a single Options object.
 */
namespace WintoolNET209.Classes
{
    public class Options
    {
        public enum Version
        {
            Basic = 0,
            Enhanced = 1
        }

        public enum DemandMode
        {
            Fixed = 0,
            FixedSlide = 1,
            FixedSlideDISync = 2,
            FixedDISync = 3
        }

        public enum SignMode
        {
            BitSign = 0,
            TwosComplement = 1
        }

        public enum THDHarmonics
        {
            None = 0,
            THD = 1,
            THDHarmCosFi = 2
        }

        public enum RecordingMode
        {
            None = 0,
            Basic = 1,
            Extended = 2,
            RTmAM_EC = 3
        }

        public enum ApparentCounters
        {
            Total = 0,
            SeparateLC = 1
        }

        /// <summary>
        /// The names start with an underscore because an identifier cannot begin with a digit.
        /// </summary>
        public enum RecordingMemory
        {
            _512K = 0,
            _1MB = 1,
            _2MB = 2,
            _4MB = 3,
            _8MB = 4
        }
        /// <summary>
        /// The fields are never set here, so a new Options starts on each enum's zero member:
        /// Basic, Fixed, Total, None, None, _512K and BitSign.
        /// </summary>
        public Version version;
        public DemandMode demandMode;
        public ApparentCounters apparentCounters;
        public THDHarmonics thdHarmonics;
        public RecordingMode recordingMode;
        public RecordingMemory recordingMemory;
        public SignMode signMode;
    }
}
