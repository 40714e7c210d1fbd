/*
 * Reads Motorola S-record text into an in-memory list of MotorolaHex records and sends firmware to
 * the device through the CommunicationManagerFwUpdate singleton. A Parse overload must run before
 * SerializeAndDownload, because the parsed list is the only state the two share.
 * SerializeAndDownload packs the serialized records into 1024-byte packets, each with a 2-byte
 * length prefix, and then ends the workflow with a descriptor carrying the sum of the records'
 * checksums and their total data byte count. SimpleParseAndDownload skips parsing and sends the
 * raw file text in 1024-character blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using System.ComponentModel;

using UpdateTool.Communication;

namespace UpdateTool
{
    /// <summary>
    /// One FTP listing entry, filled by GetDirectoryInformation; Items holds the nested listing for
    /// directories and is null for files.
    /// </summary>
    public struct DirectoryItem
    {
        public Uri BaseUri;
        public DateTime DateCreated;
        public bool IsDirectory;
        public string Name;
        public List<DirectoryItem> Items;

        public string AbsolutePath
        {
            // Joins the Uri's string form and the name with a slash, so a base of x and a name of
            // fw.s19 give x/fw.s19.
            get { return string.Format("{0}/{1}", BaseUri, Name); }
        }
    }

    public class FirmwareDownload
    {
        /// <summary>
        /// Filled by ParseFileStream and read by SerializeAndDownload, so it holds the records of
        /// the most recent Parse call.
        /// </summary>
        private IList<MotorolaHex> _motorolaHexList;
        private CommunicationManagerFwUpdate CommunicationManager { get { return CommunicationManagerFwUpdate.Instance; } }

        public FirmwareDownload()
        {
            _motorolaHexList = new List<MotorolaHex>();
        }

        /// <summary>
        /// Parse a Motorola hexadecimal S-Record file stream object.
        /// The method extracts all motorola fields of s-rec lines. 
        /// </summary>
        /// <param name="filePath">.s19-File including S0-S9 records</param>
        public void Parse(string filePath)
        {
            // Clearing first makes each parse replace earlier records; if parsing throws, the list
            // keeps the records read before the failing line.
            ResetMotorolaHexList();

            try
            {
                // The true argument lets the reader detect the text encoding from a byte order
                // mark.
                using (var sRecordReader = new StreamReader(File.OpenRead(filePath), true))
                    ParseFileStream(sRecordReader);
            }
            catch (Exception)
            {
                // Rethrowing with a bare throw keeps the original exception and stack trace for
                // the caller.
                throw;
            }
        }

        public void Parse(Stream stream)
        {
            ResetMotorolaHexList();

            try
            {
                // Disposing the reader also closes the stream passed in by the caller.
                using (var sRecordReader = new StreamReader(stream))
                    ParseFileStream(sRecordReader);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool SimpleParseAndDownload(string filePath)
        {
            CommunicationManager.StartFwUpdateWorkflow();
            // The transmission type is set before any block is written, so every block goes out in
            // this mode.
            CommunicationManager.ComCommunication.CurrentTransmissionType = Communication.ComCommunication.TransmissionType.Hex;

            try
            {
                using (var sRecordReader = new StreamReader(File.OpenRead(filePath), true))
                {
                    while (!sRecordReader.EndOfStream)
                    {
                        char[] charBuffer = new char[1024];
                        // ReadBlock returns fewer than 1024 characters only at the end of the
                        // file, so only the last block can be shorter.
                        int count = sRecordReader.ReadBlock(charBuffer, 0, 1024);

                        byte[] block = new byte[count];
                        for (int i = 0; i < block.Length; i++)
                        {
                            // Convert.ToByte on a char throws OverflowException above 255, so the
                            // file must hold only single-byte characters.
                            block[i] = Convert.ToByte(charBuffer[i]);
                        }
                        byte[] payloadLength = BitConverter.GetBytes((short)block.Length);
                        // The two length bytes are reversed, so on a little-endian host a
                        // 1024-byte block gets the prefix 04 00 (most significant byte first).
                        Array.Reverse(payloadLength, 0, payloadLength.Length);
                        // Blocks follow character boundaries, not record lines, so one record can
                        // be split across two blocks.
                        CommunicationManager.WriteReadData(block, payloadLength);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        /// <summary>
        /// Serialize S-Records and send it to device
        /// </summary>
        /// <param name="bw">Background worker that receives the progress</param>
        public bool SerializeAndDownload(BackgroundWorker bw)
        {
            // The workflow is started before any packet is written, and EndFwUpdateWorkflow closes
            // it at the end.
            CommunicationManager.StartFwUpdateWorkflow();

            //
            // Cummulate and Send motorola hexadecimals
            //
            int sendedLengthBuffer = 0;
            // Counts sent packets; progress itself is estimated from record sizes, not from this
            // counter.
            int numberOfPackets = 0;
            Double progressFilter = 0;
            // Sum of all per-record checksums; uint addition wraps modulo 2^32 in the default
            // unchecked context.
            UInt32 checksum = 0;
            UInt32 payload = 0;
            byte[] remainingBuffer = null;
            byte[] buffer = new byte[1024];
            foreach (MotorolaHex motorolaHex in _motorolaHexList)
            {
                int hexDataLength = motorolaHex.Serialize().Length;

                // A record that would overflow the buffer is split: with 1000 bytes filled and a
                // 50-byte record, 24 bytes complete the 1024-byte packet and the other 26 start
                // the next one. An exact fit to 1024 takes the else branch, so the next record
                // sends the full buffer after a zero-byte copy.
                if ((sendedLengthBuffer + hexDataLength) > 1024)
                {
                    //
                    // Send data
                    //
                    Array.Copy(motorolaHex.Serialize(), 0, buffer, sendedLengthBuffer, 1024 - sendedLengthBuffer);
                    // The full buffer is always 1024 bytes long, so this prefix is always the
                    // same.
                    byte[] payloadLength = BitConverter.GetBytes((short)buffer.Length);
                    Array.Reverse(payloadLength, 0, payloadLength.Length);
                    CommunicationManager.WriteReadData(buffer, payloadLength);

                    //
                    // Fill buffer with next hexadecimal
                    //
                    remainingBuffer = new byte[motorolaHex.Serialize().Length - (1024 - sendedLengthBuffer)];
                    int remainingBufferSize = remainingBuffer.Length;
                    // The tail is the last remainingBufferSize bytes of the record, the part that
                    // did not fit in the packet just sent.
                    Array.Copy(motorolaHex.Serialize(), motorolaHex.Serialize().Length - remainingBufferSize, remainingBuffer, 0, remainingBufferSize);

                    sendedLengthBuffer = 0;
                    buffer = new byte[1024];
                    // The tail must fit in the fresh 1024-byte buffer, otherwise this Array.Copy
                    // throws.
                    Array.Copy(remainingBuffer, 0, buffer, sendedLengthBuffer, remainingBuffer.Length);
                    sendedLengthBuffer += remainingBuffer.Length;

                    //
                    // Calc progress
                    //
                    numberOfPackets += 1;
                    // Adds an estimate based on how many records of this size fill one packet: 200
                    // records of 50 bytes give 1024/50 = 20.48 per packet, 200/20.48 ≈ 9.77
                    // packets, so about 10.24 percent per packet.
                    progressFilter += 100 / (_motorolaHexList.Count / ((double)1024 / motorolaHex.Serialize().Length));
                    bw.ReportProgress((int)progressFilter);
                }
                else
                {
                    Array.Copy(motorolaHex.Serialize(), 0, buffer, sendedLengthBuffer, hexDataLength);
                    sendedLengthBuffer += hexDataLength;
                }

                //
                // Checksum 
                //
                checksum += motorolaHex.UInt32Checksum;
                // Adds the record's data byte count; S7 records were built with 0 for both sums,
                // so they do not change the totals.
                payload += motorolaHex.DataLength;
            }


            //
            // Last Packet
            //
            byte[] lastPacket = new byte[sendedLengthBuffer];
            // The last packet is trimmed to the filled length and is written even when that length
            // is 0.
            byte[] lastPacketLength = BitConverter.GetBytes((short)lastPacket.Length);
            Array.Reverse(lastPacketLength, 0, lastPacketLength.Length);

            Array.Copy(buffer, 0, lastPacket, 0, sendedLengthBuffer);
            CommunicationManager.WriteReadData(lastPacket, lastPacketLength);
            numberOfPackets += 1;
            progressFilter += 100 / (_motorolaHexList.Count / ((double)1024 / lastPacket.Length));
            bw.ReportProgress((int)progressFilter);


            //
            // End of Sequence
            //
            byte[] komma = Encoding.ASCII.GetBytes(",");
            // Layout is 4 checksum bytes, an ASCII comma, then 4 payload-count bytes, for 9 bytes
            // in all.
            byte[] endOfSeqDescriptor = new byte[(4 + 1 + 4)];
            byte[] checksumBytes = BitConverter.GetBytes(checksum);
            // Reversed like the length prefixes, so on a little-endian host the checksum goes most
            // significant byte first.
            Array.Reverse(checksumBytes, 0, checksumBytes.Length);
            Array.Copy(checksumBytes, endOfSeqDescriptor, 4);
            Array.Copy(komma, 0, endOfSeqDescriptor, 4, 1);

            byte[] payloadBytes = BitConverter.GetBytes(payload);
            Array.Reverse(payloadBytes, 0, payloadBytes.Length);
            Array.Copy(payloadBytes, 0, endOfSeqDescriptor, (4 + 1), 4);

            CommunicationManager.EndFwUpdateWorkflow(endOfSeqDescriptor);

            // Progress is forced to 100, since the per-packet estimates need not add up to exactly
            // 100.
            bw.ReportProgress(100);
            return true;
        }

        /// <summary>
        /// Reset filed cumulation of the a S-Record packet
        /// </summary>
        private void ResetMotorolaHexList()
        {
            _motorolaHexList.Clear();
        }

        /// <summary>
        /// Reads one record per line and accepts only S3 and S7 records.
        /// </summary>
        private void ParseFileStream(StreamReader sRecordReader)
        {
            while (!sRecordReader.EndOfStream)
            {
                String record = sRecordReader.ReadLine();
                // All four substrings are taken before the type check, so any line shorter than 12
                // characters, including a blank one, throws ArgumentOutOfRangeException.
                byte[] sign = Encoding.ASCII.GetBytes(record.Substring(0, 1));
                byte[] recordTypeText = Encoding.ASCII.GetBytes(record.Substring(1, 1));
                byte[] recordTypeHex = Encoding.ASCII.GetBytes(record.Substring(2, 2));
                byte[] address = Encoding.ASCII.GetBytes(record.Substring(4, 8));
                byte[] carretReturn = Encoding.ASCII.GetBytes("\r\n");


                if ((recordTypeText[0] == 51)) // case 3 -> data Kind of Motorola hex s-record
                {
                    // The count field covers address, data and checksum bytes; a count of 0x15
                    // gives 42 hex characters, minus 8 for the address and 2 for the checksum,
                    // leaving 32 data characters.
                    int dataLength = (Convert.ToInt16(record.Substring(2, 2), 16) * 2) - address.Length - 2;

                    byte[] data = Encoding.ASCII.GetBytes(record.Substring(12, dataLength));
                    // The checksum starts after 1+1+2+8 header characters plus the data, which is
                    // offset 44 in the 0x15 example.
                    byte[] checksum = Encoding.ASCII.GetBytes(record.Substring(sign.Length + recordTypeText.Length + recordTypeHex.Length + address.Length + dataLength, 2));

                    uint uInt32Checksum = CalcChecksum(record.Substring(12, dataLength));

                    // The data length is stored in bytes, two hex characters each, so 32
                    // characters give 16.
                    MotorolaHex motorolaHexTemp = new MotorolaHex(sign, recordTypeText, recordTypeHex, address, data, checksum, carretReturn, uInt32Checksum, Convert.ToUInt32(data.Length / 2));
                    _motorolaHexList.Add(motorolaHexTemp);
                }
                else if (recordTypeText[0] == 55) // case 7 -> end of Motorola hex s-record
                {
                    // The checksum of an S7 record is read directly after its 8-character address.
                    byte[] hexChecksum = Encoding.ASCII.GetBytes(record.Substring(12, 2));
                    MotorolaHex motorolaHexTemp = new MotorolaHex(sign, recordTypeText, recordTypeHex, address, new byte[0], hexChecksum, carretReturn, 0x00, 0x00);
                    _motorolaHexList.Add(motorolaHexTemp);
                }
                else // all other case -> stop parsing and add an error message to the return string
                {
                    // Parsing stops here, and the list keeps the records added before this line
                    // until the next Parse clears it.
                    throw new NotSupportedException("The record types 3 and 7 are supported only !");
                }
            }
        }

        /// <summary>
        /// Adds up the data hex string as 32-bit words taken 8 characters at a time.
        /// </summary>
        private uint CalcChecksum(string data)
        {
            // Integer division drops a trailing group of fewer than 8 characters, so 28 characters
            // give 3 words and the last 4 characters are ignored.
            uint[] payload = new uint[data.Length / 8];
            for (int i = 0; i < payload.Length; i++)
            {
                payload[i] = Convert.ToUInt32(data.Substring(i * 8, 8), 16);
                byte[] temp = BitConverter.GetBytes(payload[i]);
                Array.Reverse(temp, 0, temp.Length);
                // BitConverter uses host byte order, so on a little-endian host "01020304" parses
                // to 0x01020304 and then swaps to 0x04030201.
                payload[i] = BitConverter.ToUInt32(temp, 0);
            }
            return SumUpUInt32(payload);
        }

        private uint SumUpUInt32(uint[] payload)
        {
            uint checksumTemp = 0x00;
            for (int i = 0; i < payload.Length; i++)
            {
                // The sum wraps modulo 2^32 on overflow in the default unchecked context.
                checksumTemp += payload[i];
            }
            return checksumTemp;
        }
    }
}
