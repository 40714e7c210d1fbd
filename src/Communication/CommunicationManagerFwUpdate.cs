/*
 * Runs the bootloader side of a firmware update over the serial port shared through
 * ComCommunication.Instance. Every command is added to the shared CmdList before it is written,
 * because CheckResponse picks the reply it expects from the last entry, and for ENQ also from the
 * entry before it. StartFwUpdateWorkflow probes the device, switches it into bootloader mode and
 * ends with the erase command. WriteReadData(data, length) sends data blocks, EndFwUpdateWorkflow
 * sends the checksum, and GetVersionAfterUpdate searches the baud rates for the running
 * application. Version replies are published through CurrentFwVersionChanged, and the baud-probe
 * counters persist in the singleton between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UpdateTool.Log;

namespace UpdateTool.Communication
{
    public class CommunicationManagerFwUpdate
    {
        /// <summary>
        /// Rates tried in this order by SendBLVTrialAndError, indexed by _blvCounter, so index 0
        /// gives 9600. The last entry is also the rate the port is switched to for bootloader mode.
        /// </summary>
        private readonly string[] baudrate = {"9600", "19200", "38400", "57600", "115200", "1000000"};
        /// <summary>
        /// Rate at which the application last answered a BLV. SendBLVTrialAndError sets it and
        /// GetVersionAfterUpdate reopens the port with it. It stays empty until a probe succeeds.
        /// </summary>
        private string _configuredBaudrate = string.Empty;
        /// <summary>
        /// Next index into baudrate. It is post-incremented on each try, so after a success it
        /// points one past the rate that worked.
        /// </summary>
        private int _blvCounter;
        /// <summary>
        /// Counts repeated tries at the same rate after a wrong reply. After five, it is zeroed and
        /// the exception is rethrown.
        /// </summary>
        private int _blvWorkaroundCounter;

        public delegate void CurrentFwVersionChangedEventHandler(object sender, FwVersionEventArgs args);

        public event CurrentFwVersionChangedEventHandler CurrentFwVersionChanged;

        /// <summary>
        /// Bootloader replies carry CRLF. Some checks compare whole replies to these values and
        /// others only search inside them.
        /// </summary>
        private const string ACK = "\u0006\r\n";
        private const string NAK = "\u0015\r\n";
        private const string RDY = "RDY\r\n";
        private const string BLE = "BLE\r\n";

        /// <summary>
        /// Single shared instance, created on first access to Instance.
        /// </summary>
        private static CommunicationManagerFwUpdate _instance;

        public ComCommunication ComCommunication
        {
            get { return ComCommunication.Instance; }
        }

        public CommunicationManager CommunicationManagerBase
        {
            get { return CommunicationManager.Instance; }
        }

        /// <summary>
        /// Shared with CommunicationManager. Because CheckResponse reads the last entries to decide
        /// what reply is valid, each Add must come right before the matching write.
        /// </summary>
        public IList<string> CmdList
        {
            get { return CommunicationManagerBase.CmdList; }
        }

        public static CommunicationManagerFwUpdate Instance
        {
            get { return _instance ?? (_instance = new CommunicationManagerFwUpdate()); }
        }

        #region PUBLIC

        //*************************************************************************************************************
        //PUBLIC
        //*************************************************************************************************************

        public void StartFwUpdateWorkflow()
        {
            // Empties the history so that the previous-command lookups for ENQ only see commands
            // from this run.
            CmdList.Clear();
            CheckBootloaderOrApplicationMode();
        }

        /// <summary>
        /// A timeout on the first BLV is taken to mean the device is already in its bootloader. The
        /// port is then reopened at 1000000 and the bootloader sequence repeats the BLV. If the
        /// port already runs at 1000000, the device is not switched again and the BLV just sent is
        /// reused.
        /// </summary>
        private void CheckBootloaderOrApplicationMode()
        {
            try
            {
                CmdList.Add(Commands.BlvCrLfCommand);
                WriteReadData(Commands.BlvCrLfCommand);
                if (!ComCommunication.BaudRate.Equals("1000000"))
                {
                    EnterBlMode();
                }
                else
                {
                    StartDataTransmissionBLMode(false);
                }
            }
            catch (TimeoutException)
            {
                FileLogger.LogErrorMessageToFile(string.Format(CultureInfo.InvariantCulture,
                    "INFO: First BLV ended in timeout --> device already in Bootloader mode, communication with 1 MBaud necessary !"));
                ComCommunication.BaudRate = "1000000";
                ComCommunication.OpenPort();
                StartDataTransmissionBLMode(true);
            }
        }

        /// <summary>
        /// The first ENQ follows a BLV, so its reply is parsed as a version. BLI must be answered
        /// with exactly ACK. The second ENQ follows BLI, so WriteReadData reopens the port at
        /// 1000000 before reading and expects a reply containing RDY.
        /// </summary>
        public void EnterBlMode()
        {
            CmdList.Add(Commands.EnqCommand);
            WriteReadData(Commands.EnqCommand);
            CmdList.Add(Commands.BliCrLfCommand);
            WriteReadData(Commands.BliCrLfCommand);
            CmdList.Add(Commands.EnqCommand);
            WriteReadData(Commands.EnqCommand);
            StartDataTransmissionBLMode(true);
        }

        /// <summary>
        /// A timeout on the optional BLV is turned into a CommunicationException with a fixed
        /// message. The ENQ that follows is validated as a version reply, and BLE must return
        /// exactly ACK, while NAK produces the erase-failure message.
        /// </summary>
        public void StartDataTransmissionBLMode(bool withInitialBlv)
        {
            try
            {
                if (withInitialBlv)
                {
                    CmdList.Add(Commands.BlvCrLfCommand);
                    WriteReadData(Commands.BlvCrLfCommand);
                }
            }
            catch (TimeoutException)
            {
                throw new CommunicationException("USB Stick in device");
            }
            CmdList.Add(Commands.EnqCommand);
            WriteReadData(Commands.EnqCommand);
            CmdList.Add(Commands.BleCrLfCommand);
            WriteReadData(Commands.BleCrLfCommand);
        }

        /// <summary>
        /// ENX must be answered with exactly ACK. The checksum is then sent through the byte
        /// overload, whose error texts speak of a checksum only when nine bytes were sent.
        /// </summary>
        public void EndFwUpdateWorkflow(byte[] checksum)
        {
            CmdList.Add(Commands.EnxCrLfCommand);
            WriteReadData(Commands.EnxCrLfCommand);
            WriteReadData(checksum);
        }

        /// <summary>
        /// After flashing, the baud rates are probed again from index 0. The port is reopened at
        /// the rate that worked, and one BLV is written without reading while input is discarded. A
        /// BLV and an ENQ are then sent, and the ENQ raises CurrentFwVersionChanged.
        /// </summary>
        public void GetVersionAfterUpdate()
        {
            ResetBlvCounter();
            SendBLVTrialAndError();
            ComCommunication.BaudRate = _configuredBaudrate;
            ComCommunication.OpenPort();
            CmdList.Add(Commands.BlvCrLfCommand);
            WriteDummyDataBeforeBLV();
            ComCommunication.DiscardInBuffer();
            CmdList.Add(Commands.BlvCrLfCommand);
            WriteReadData(Commands.BlvCrLfCommand);
            CmdList.Add(Commands.EnqCommand);
            WriteReadData(Commands.EnqCommand);
        }

        /// <summary>
        /// The method calls itself once per try. For example, a timeout at 9600 leaves the counter
        /// at 1, logs "1. BLV", and tries 19200. A success there sets _configuredBaudrate to
        /// baudrate[1] and resets the counter. A timeout at 1000000 leaves the counter at 6 and
        /// ends in a CommunicationException. Exceptions thrown from a nested call pass up through
        /// every frame, because each nested call runs inside a catch block.
        /// </summary>
        public void SendBLVTrialAndError()
        {
            try
            {
                // The current index is used first and only then advanced.
                ComCommunication.BaudRate = baudrate[_blvCounter++];
                ComCommunication.OpenPort();
                CmdList.Add(Commands.BlvCrLfCommand);
                WriteReadData(Commands.BlvCrLfCommand);
            }
            catch (TimeoutException timeoutException)
            {
                FileLogger.LogErrorMessageToFile(string.Format(CultureInfo.InvariantCulture,
                    "INFO: {0}. BLV ended in timeout",_blvCounter));
                // Every rate in baudrate is tried once.
                if (_blvCounter < baudrate.Length)
                {
                    SendBLVTrialAndError();
                    return;
                }
                else
                {
                    throw new CommunicationException(timeoutException.Message);
                }
            }
            catch (CommunicationException)
            {
                // A CommunicationException means a reply arrived but was rejected. The counter is
                // stepped back so that the retry uses the same rate.
                if (_blvWorkaroundCounter < 5)
                {
                    _blvWorkaroundCounter++;
                    _blvCounter--;
                    SendBLVTrialAndError();
                    return;
                }
                else
                {
                    _blvWorkaroundCounter = 0;
                    throw;
                }
            }
            catch (Exception ex)
            {
                ResetBlvCounter();
                throw new CommunicationException(ex.Message);
            }
            // The previous entry is the BLV, so this ENQ goes through EvaluateVersion and raises
            // the version event.
            CmdList.Add(Commands.EnqCommand);
            WriteReadData(Commands.EnqCommand);
            // The counter is already one past the rate that succeeded, hence the minus one.
            _configuredBaudrate = baudrate[_blvCounter - 1];
            ResetBlvCounter();
        }

        public IList<string> GetAvailableComPorts()
        {
            return ComCommunication.GetAvailableComPorts();
        }

        /// <summary>
        /// Sends one block in three steps: BLD, then the length bytes, then the data bytes. Each
        /// step must be answered with exactly ACK. The labels added to CmdList record the raw
        /// writes. The byte-count check treats a failed two-byte write as a rejected length field,
        /// and any other failed write as a failed flash write.
        /// </summary>
        public void WriteReadData(byte[] dataToWrite, byte[] dataToWriteLength)
        {
            lock (this)
            {
                CmdList.Add(Commands.BldCrLfCommand);
                WriteReadData(Commands.BldCrLfCommand);
                string msg;

                CmdList.Add("dataLength");
                ComCommunication.WriteData(dataToWriteLength);
                if (!CheckResponse((ushort) dataToWriteLength.Length, ComCommunication.ReadData(CmdList), out msg))
                {
                    throw new CommunicationException(msg);
                }

                CmdList.Add("dataStream");
                ComCommunication.WriteData(dataToWrite);
                if (!CheckResponse((ushort) dataToWrite.Length, ComCommunication.ReadData(CmdList), out msg))
                {
                    throw new CommunicationException(msg);
                }
            }
        }

        /// <summary>
        /// Needed before a fresh probe, because some failure paths of SendBLVTrialAndError leave
        /// the counters where they stopped.
        /// </summary>
        public void ResetBlvCounter()
        {
            _blvCounter = 0;
            _blvWorkaroundCounter = 0;
        }

        #endregion PUBLIC

        #region PRIVATE

        //*************************************************************************************************************
        //PRIVATE
        //*************************************************************************************************************

        private void WriteReadData(string cmdToSend)
        {
            // Writes a command and validates the reply with CheckResponse, which reads the last
            // CmdList entry. Callers therefore add cmdToSend first. Commands not listed raise
            // NotSupportedException.
            lock (this)
            {
                ComCommunication.WriteData(cmdToSend);

                string msg;

                switch (cmdToSend)
                {
                    case Commands.BLV:
                    {
                        if (!CheckResponse(ComCommunication.ReadData(CmdList), out msg))
                        {
                            throw new CommunicationException(msg);
                        }
                        return;
                    }
                    case Commands.ENQ:
                    {
                        // An ENQ right after BLI is written at the old rate, but the port is
                        // reopened at 1000000 before the reply is read.
                        if (CmdList[CmdList.Count - 2].Equals(Commands.BliCrLfCommand))
                        {
                            ComCommunication.BaudRate = "1000000";
                            ComCommunication.OpenPort();
                        }
                        if (!CheckResponse(ComCommunication.ReadData(CmdList), out msg))
                        {
                            throw new CommunicationException(msg);
                        }
                        return;
                    }
                    case Commands.BLI:
                    case Commands.BLE:
                    case Commands.BLD:
                    case Commands.ENX:
                    {
                        if (!CheckResponse(ComCommunication.ReadData(CmdList), out msg))
                        {
                            throw new CommunicationException(msg);
                        }
                        return;
                    }
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "The cmd {0} is not supported!", CmdList[CmdList.Count - 1]));
                }
            }
        }

        /// <summary>
        /// Writes a BLV without awaiting a reply and discards buffered input, so bytes received so
        /// far are not read as the answer to the next command.
        /// </summary>
        private void WriteDummyDataBeforeBLV()
        {
            lock (this)
            {
                CmdList.Add(Commands.BlvCrLfCommand);
                ComCommunication.WriteData(Commands.BlvCrLfCommand);
                ComCommunication.DiscardInBuffer();
            }
        }

        /// <summary>
        /// Any reply other than exactly ACK fails. With nine bytes sent, a NAK is reported as a
        /// wrong checksum.
        /// </summary>
        private void WriteReadData(byte[] checksum)
        {
            lock (this)
            {
                CmdList.Add("checksum");
                ComCommunication.WriteData(checksum);
                string msg;
                if (!CheckResponse((ushort) checksum.Length, ComCommunication.ReadData(CmdList), out msg))
                {
                    throw new CommunicationException(msg);
                }
            }
        }

        /// <summary>
        /// Chooses the rule by the last CmdList entry. BLV succeeds if the reply contains ACK
        /// anywhere. BLI, BLD, ENX and BLE need exactly ACK. ENQ depends on the entry before it:
        /// after BLV the reply is parsed as a version, after BLI it must contain RDY. Any other
        /// entry fails.
        /// </summary>
        private bool CheckResponse(string answer, out string msg)
        {
            msg = string.Empty;

            switch (CmdList[CmdList.Count - 1])
            {
                case Commands.BLV:
                    if (answer.Contains(ACK))
                    {
                        return true;
                    }
                    break;
                case Commands.BLI:
                {
                    if (answer.Equals(ACK))
                    {
                        return true;
                    }
                    if (answer.Equals(NAK))
                    {
                        msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], "NACK\r\n");
                        return false;
                    }
                    msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                    return false;
                }
                case Commands.BLD:
                case Commands.ENX:
                {
                    if (answer == ACK)
                    {
                        return true;
                    }
                    msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                    return false;
                }
                case Commands.ENQ:
                {
                    if (CmdList[CmdList.Count - 2].Equals(Commands.BlvCrLfCommand))
                    {
                        return EvaluateVersion(answer, out msg);
                    }
                    if (CmdList[CmdList.Count - 2].Equals(Commands.BliCrLfCommand))
                    {
                        if (answer.Contains(RDY))
                        {
                            return true;
                        }
                        msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                        return false;
                    }
                    msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer); 
                    return false;
                }
                case Commands.BLE:
                {
                    if (answer == ACK)
                    {
                        return true;
                    }
                    if (answer == NAK)
                    {
                        msg = string.Format(CultureInfo.InvariantCulture, "Erase on controller could not be executed successfully !");
                        return false;
                    }
                    msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer); 
                    return false;
                }
                default:
                {
                    // In a .NET replacement string a backslash is literal, so each CR LF pair
                    // becomes the visible text \r\n in the message.
                    string expectedData = Regex.Replace(CmdList[CmdList.Count - 1], @"\r\n", @"\r\n");
                    answer = Regex.Replace(answer, @"\r\n", @"\r\n");
                    msg = string.Format(CultureInfo.InvariantCulture, "Unexpected data has been sent to the controller: {0}; Response of the controller: {1}", expectedData, answer);
                    return false;
                }
            }
            // Only a BLV reply without ACK reaches this point. A NAK inside it gets a specific
            // message, and anything else is reported as the raw answer.
            if (answer.Contains(NAK))
            {
                msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], "NAK\r\n");
                return false;
            }
            msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
            return false;
        }

        /// <summary>
        /// The reply must contain CRLF. It is trimmed and split on commas, and field 1 must pass
        /// CheckBootloaderVersion. Five fields are accepted as they are, and six are accepted if
        /// field 5 passes CheckSerialNr. For example, a six-field reply with a 17-character sixth
        /// field fails, and so does a seven-field reply.
        /// </summary>
        private bool EvaluateVersion(string answer, out string msg)
        {
            if (!answer.Contains("\r\n"))
            {
                msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                return false;
            }
            string[] firmwareData = answer.Trim().Split(new []{','});

            if (firmwareData.Length < 2 || !CheckBootloaderVersion(firmwareData[1], out msg))
            {
                msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                return false;
            }

            if (firmwareData.Length == 6)
            {
                if (!CheckSerialNr(firmwareData[5], out msg))
                {
                    msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                    return false;
                }
            }
            else if (firmwareData.Length != 5)
            {
                msg = CommunicationManagerBase.SetUnexpectedResponseMessage(CmdList[CmdList.Count - 1], answer);
                return false;
            }
            OnFwVersionChanged(new FwVersionEventArgs(firmwareData));
            return true;
        }

        /// <summary>
        /// Succeeds only on exactly ACK. Otherwise the error text is chosen by how many bytes were
        /// sent: 2 means the length was rejected, 9 means the checksum was rejected (NAK) or
        /// answered oddly. For example, a 64-byte block that is not acknowledged reports a failed
        /// flash write.
        /// </summary>
        private bool CheckResponse(ushort dataToWriteLength, string answer, out string msg)
        {
            msg = string.Empty;
            if (answer.Equals(ACK))
            {
                return true;
            }
            if (dataToWriteLength == 2)
            {
                msg = string.Format(CultureInfo.InvariantCulture, "Invalid data length has been detected by the Controller !");
                return false;
            }
            if (dataToWriteLength == 9)
            {
                if (answer.Equals(NAK))
                {
                    msg = string.Format(CultureInfo.InvariantCulture, "Wrong checksum detected !");
                    return false;
                }
                msg = string.Format(CultureInfo.InvariantCulture, "After sending the checksum an unexpected response has been sent by the controller: {0}", answer);
                return false;
            }
            msg = string.Format(CultureInfo.InvariantCulture, "WriteFlash on Controller could not be executed successfully !");
            return false;
        }

        private bool CheckBootloaderVersion(string blVersion, out string msg)
        {
            // The pattern is not anchored and "." matches any character, so "1.2", "1x2" and
            // "v10.3" all pass, while "12" fails.
            if (!Regex.Match(blVersion, @"[0-9].[0-9]").Success)
            {
                msg = string.Format(CultureInfo.InvariantCulture, "Invalid Bootloader Version: {0}", blVersion);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        private bool CheckSerialNr(string serialNr, out string msg)
        {
            // Serial numbers of up to 16 characters are accepted.
            if (serialNr.Length >= 17)
            {
                msg = string.Format(CultureInfo.InvariantCulture, "Invalid SerialNr length: {0}", serialNr);
                return false;
            }
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// Raises the event with this instance as sender. Nothing happens when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnFwVersionChanged(FwVersionEventArgs e)
        {
            if (CurrentFwVersionChanged != null)
            {
                CurrentFwVersionChanged(this, e);
            }
        }
        #endregion PRIVATE
    }
}
