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
    }
}
