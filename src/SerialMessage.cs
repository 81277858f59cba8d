/*
 * Fills a Modbus serial request: the slave address, the function code, then the start address and
 * point count, and for register writes also the byte count and data; Length holds the number of
 * bytes used.
 */
using System;

namespace WintoolNET209
{
    public class SerialMessage : Message
    {
        public SerialMessage(byte SlaveAddress, FunctionCode functionCode, int Address, int NumberOfPoints, byte ByteCount, byte[] Data)
        {
            // This 256-byte buffer replaces the base class's 260-byte one.
            MessageArray = new byte[256];

            MessageArray[0] = SlaveAddress;
            MessageArray[1] = (byte)functionCode;
            // High byte first, so address 0x1234 is stored as 0x12 then 0x34.
            MessageArray[2] = (byte)((Address & 0xFF00) >> 8);
            MessageArray[3] = (byte)(Address & 0x00FF);
            MessageArray[4] = (byte)((NumberOfPoints & 0xFF00) >> 8);
            MessageArray[5] = (byte)(NumberOfPoints & 0x00FF);

            Length = 6;

            switch (functionCode)
            {
                case FunctionCode.PresetMultipleRegisters:
                    MessageArray[6] = ByteCount;
                    Length += 1;
                    // Length counts the six header bytes, one byte-count byte and the data, so 4
                    // data bytes give 11.
                    Length += ByteCount;

                    if (Data != null)
                        Buffer.BlockCopy(Data, 0, MessageArray, 7, ByteCount);
                    break;

                case FunctionCode.ReadCoil:
                case FunctionCode.ReadHoldingRegister:
                case FunctionCode.ReadInputRegister:
                // Read and diagnostics requests keep Length at 6.
                case FunctionCode.Diagnostics:
                    break;
            }
        }
    }
}
