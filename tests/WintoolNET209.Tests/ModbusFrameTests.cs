using System.Linq;
using WintoolNET209;
using Xunit;
using FC = WintoolNET209.Message.FunctionCode;

namespace WintoolNET209.Tests
{
    // Frames worked out by hand from the Modbus layout; the checksum is added later by the sender.
    public class ModbusFrameTests
    {
        static byte[] Frame(Message m) => m.MessageArray.Take(m.Length).ToArray();

        [Fact]
        public void SerialMessage_BuildsReadAndMultiRegisterWritePdus()
        {
            // slave 0x11, FC 0x04, address 0x1234, 2 words
            Assert.Equal(new byte[] { 0x11, 0x04, 0x12, 0x34, 0x00, 0x02 },
                Frame(new SerialMessage(0x11, FC.ReadInputRegister, 0x1234, 2, 4, null)));
            // slave 0x11, FC 0x10, address 0x0001, 2 words, 4 bytes, 0x000A 0x0102
            Assert.Equal(new byte[] { 0x11, 0x10, 0x00, 0x01, 0x00, 0x02, 0x04, 0x00, 0x0A, 0x01, 0x02 },
                Frame(new SerialMessage(0x11, FC.PresetMultipleRegisters, 0x0001, 2, 4, new byte[] { 0x00, 0x0A, 0x01, 0x02 })));
        }

        [Fact]
        public void TCPMessage_BuildsMbapHeaderAndPdu()
        {
            // TID 0x0001, protocol 0, length 6, unit 0xFF, FC 0x03, address 0x0004, 1 word
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x00, 0x00, 0x06, 0xFF, 0x03, 0x00, 0x04, 0x00, 0x01 },
                Frame(new TCPMessage(0x0001, 0, 0xFF, FC.ReadHoldingRegister, 0x0004, 1, null)));
            // TID 0x0102, length 11 (unit, FC, address, count, byte count, 4 data bytes)
            Assert.Equal(new byte[] { 0x01, 0x02, 0x00, 0x00, 0x00, 0x0B, 0x01, 0x10, 0x00, 0x10, 0x00, 0x02, 0x04, 0xAA, 0xBB, 0xCC, 0xDD },
                Frame(new TCPMessage(0x0102, 4, 0x01, FC.PresetMultipleRegisters, 0x0010, 2, new byte[] { 0xAA, 0xBB, 0xCC, 0xDD })));
        }
    }
}
