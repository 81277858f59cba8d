using System;

namespace WintoolNET209
{
    /// <summary>
    /// Frame buffer base. Subclasses fill MessageArray and set Length to the number of bytes to
    /// send.
    /// </summary>
    public class Message : IDisposable
    {
        /// <summary>
        /// 260 bytes fits the largest Modbus TCP frame, which is a 7-byte MBAP header plus a
        /// 253-byte PDU.
        /// </summary>
        public byte[] MessageArray = new byte[260];
        public int Length;

        // Function codes supported from Power analyzers which use the modbus protocol
        public enum FunctionCode
        {
            ReadCoil = 0x01,
            ReadHoldingRegister = 0x03,
            ReadInputRegister = 0x04,
            Diagnostics = 0x08,
            PresetMultipleRegisters = 0x10,
        };

        public void Dispose()
        {
            // After Dispose the buffer is null, so any later access to the frame throws.
            MessageArray = null;
        }
    }
}
