namespace WintoolNET209
{
    /// <summary>
    /// The serial port settings chosen on the serial setup page, applied when the port opens.
    /// </summary>
    public class SetupParameters
    {
        public string COMPortName;
        public int COMBaudRate;
    }
}
