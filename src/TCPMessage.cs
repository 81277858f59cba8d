using System;

namespace WintoolNET209
{
    /// <summary>
    /// Modbus TCP frame: an MBAP header followed by the PDU, with no checksum.
    /// </summary>
    public class TCPMessage : Message
    {
        private int _TransactionID = 0;
        private byte _UnitID = 0;
        private FunctionCode _functionCode;

        public int TransactionID { get => _TransactionID; set => _TransactionID = value; }
        public byte UnitID { get => _UnitID; set => _UnitID = value; }
        public FunctionCode functionCode { get => _functionCode; set => _functionCode = value; }

        // MBAP          Definition
        // TransactionId use to synchronize the messages
        // Protocol      must be always 0
        // Length        number of bytes including unit address, function, address and data to send
        // Unit address  default 0xFF
        public TCPMessage(int _TransactionID, int MessageLength, byte _UnitID, FunctionCode _functionCode,
            int Address, int NumberOfWords, byte[] Data)
        {
            TransactionID = _TransactionID;
            UnitID = _UnitID;
            functionCode = _functionCode;

            // MessageLength becomes the MBAP length field. A read passes 0 and gets 6 (unit,
            // function, address, count). A write of 2 registers passes 4 data bytes and gets 11,
            // the extra byte being the byte count.
            if (MessageLength > 0)
                MessageLength += 7;
            else
                MessageLength += 6;
            // +       6 Header bytes (No slave address, no checksum) + PDU part
            // + 7 if there are data,  7 Header bytes (No checksum) + PDU part  

            try
            {
                // Exceptions in this block are swallowed, leaving Length at 0 and the frame partly
                // written. TransactionID, Address and NumberOfWords are sent big-endian, low 16
                // bits only.
                MessageArray[0] = (byte)(TransactionID >> 8);
                MessageArray[1] = (byte)TransactionID;
                // The protocol identifier is always 0 for Modbus.
                MessageArray[2] = 0;
                MessageArray[3] = 0;
                MessageArray[4] = (byte)(MessageLength >> 8);
                MessageArray[5] = (byte)MessageLength;
                MessageArray[6] = UnitID;
                MessageArray[7] = (byte)functionCode;
                MessageArray[8] = (byte)(Address >> 8);
                MessageArray[9] = (byte)Address;
                MessageArray[10] = (byte)(NumberOfWords >> 8);
                MessageArray[11] = (byte)NumberOfWords;

                // Should be check only if the function code is Write
                if (Data != null)
                {
                    // The byte count comes from NumberOfWords, while the copy length is the
                    // caller's MessageLength, since MessageLength - 7 undoes the +7 above. The two
                    // must agree, e.g. 2 words and 4 bytes.
                    MessageArray[12] = (byte)(NumberOfWords * 2);
                    // The final Length adds the 6 bytes before the unit id: a read totals 12
                    // bytes, the 2-register write 17.
                    Buffer.BlockCopy(Data, 0, MessageArray, 13, MessageLength - 7);
                }
                // +
                // 6 Header bytes (No slave address and no checksum)
                Length = 6 + MessageLength;
            }
            catch
            {

            }
        }        
    }
}
