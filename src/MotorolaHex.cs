/*
 * One S-record as FirmwareDownload.ParseFileStream splits it: the ASCII fields are kept in file
 * order and sent as they are, ending with the line end it was given. UInt32Checksum and DataLength
 * feed the end-of-sequence descriptor.
 */
using System;

namespace UpdateTool
{
    public class MotorolaHex
    {
        private readonly byte[] _record;

        public MotorolaHex(byte[] sign, byte[] recordTypeText, byte[] recordTypeHex, byte[] address, byte[] data,
            byte[] checksum, byte[] carretReturn, uint uInt32Checksum, uint dataLength)
        {
            byte[][] fields = { sign, recordTypeText, recordTypeHex, address, data, checksum, carretReturn };
            int length = 0;
            foreach (byte[] field in fields)
            {
                length += field.Length;
            }
            _record = new byte[length];
            int offset = 0;
            foreach (byte[] field in fields)
            {
                Array.Copy(field, 0, _record, offset, field.Length);
                offset += field.Length;
            }
            UInt32Checksum = uInt32Checksum;
            DataLength = dataLength;
        }

        public uint UInt32Checksum { get; private set; }
        public uint DataLength { get; private set; }

        public byte[] Serialize()
        {
            return _record;
        }
    }
}
