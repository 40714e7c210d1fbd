/*
 * Transfers parameter files over the same shared serial link using single control characters.
 * StartSequence and StopSequence each need a reply ending in ACK. Reading uses ReadNrParamLines,
 * then ReadParamLineSequence until the device sends ETX. Writing calls SendParamLineSequence per
 * line, with firstLine true sending SI first. A reply other than ACK makes it fetch a numeric
 * error code.
 */
using System;

namespace UpdateTool.Communication
{
    public class CommunicationManagerParameterHandling
    {
        private static CommunicationManagerParameterHandling _instance;

        /// <summary>
        /// SO_ACK has the same value as ACK. It requests the next line when reading, and is the
        /// expected reply after each line is sent.
        /// </summary>
        private const string ACK = "\u0006";
        private const string SO_ACK = "\u0006";
        private const string NAK = "\u0015";
        private const string SO = "\u000E";
        private const string SI = "\u000F";
        private const string ETX = "\u0003";
        /// <summary>
        /// The stop command includes its own newline, unlike the lines sent by
        /// SendParamLineSequence.
        /// </summary>
        private const string END = "end;\n";

        public ComCommunication ComCommunication
        {
            get { return ComCommunication.Instance; }
        }

        public CommunicationManager CommunicationManagerBase
        {
            get { return CommunicationManager.Instance; }
        }

        public static CommunicationManagerParameterHandling Instance
        {
            get { return _instance ?? (_instance = new CommunicationManagerParameterHandling()); }
        }

        #region PUBLIC

        //*************************************************************************************************************
        //PUBLIC
        //*************************************************************************************************************

        /// <summary>
        /// Start communication routine.
        /// </summary>
        public void StartSequence()
        {
            WriteReadCommand(Commands.ParCommand);
        }

        public void StopSequence()
        {
            WriteReadCommand(END);
        }

        /// <summary>
        /// The reply must be exactly four characters ending in a newline. Convert.ToInt32 allows
        /// surrounding white space, so "012\n" gives 12.
        /// </summary>
        public int ReadNrParamLines()
        {
            ComCommunication.WriteData(SO);
            string answer = ComCommunication.ReadParameterData();
            if (answer.Length != 4 || !answer.EndsWith("\n"))
            {
                throw new CommunicationException("Communication error");
            }
            return Convert.ToInt32(answer);
        }

        /// <summary>
        /// Input is discarded before each request, so the line read belongs to it. A reply of
        /// exactly ETX ends the transfer: answer is emptied and false is returned. Otherwise answer
        /// holds the line.
        /// </summary>
        public bool ReadParamLineSequence(ref string answer)
        {
            ComCommunication.DiscardInBuffer();
            ComCommunication.WriteData(SO_ACK);
            answer = ComCommunication.ReadParameterData();
            if (answer == ETX)
            {
                answer = string.Empty;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The lock is re-entered by WriteReadCommand on the same thread, which Monitor allows.
        /// Error code 0 lets the line count as accepted, 1 and 2 name the incompatibility, and any
        /// other code is a generic error.
        /// </summary>
        public void SendParamLineSequence(bool firstLine, string txString)
        {
            lock(this)
            {
                if (firstLine)
                {
                    WriteReadCommand(SI);
                }
                ComCommunication.DiscardInBuffer();
                ComCommunication.WriteData(txString + "\n");
                string answer = ComCommunication.ReadParameterData();
                if (answer != SO_ACK)
                {
                    int errorCode = ReadParamErrorCodeSequence();
                    switch (errorCode)
                    {
                        case 0:
                            // do nothing 
                            break;

                        case 1:
                            throw new CommunicationException("Parameter File incompatible with device type !");

                        case 2:
                            throw new CommunicationException("Parameter File incompatible with firmware version !");

                        default:
                            throw new CommunicationException("Communication error");
                    }
                }
            }
        }
        #endregion PUBLIC

        #region PRIVATE

        //*************************************************************************************************************
        //PRIVATE
        //*************************************************************************************************************

        /// <summary>
        /// generic wrapper to write commands and receive answers
        /// </summary>
        /// <param name="cmdToSend">Command to write</param>
        private void WriteReadCommand(string cmdToSend)
        {
            // Input is discarded first so the reply read belongs to this command. Only the ending
            // is checked, so text before the ACK is allowed.
            lock (this)
            {
                ComCommunication.DiscardInBuffer();
                ComCommunication.WriteData(cmdToSend);
                string answer = ComCommunication.ReadParameterData();
                if (!answer.EndsWith(ACK))
                {
                    throw new CommunicationException("NAK");
                }
            }
        }

        /// <summary>
        /// The error code is requested with SO. A reply that is not an integer makes
        /// Convert.ToInt32 throw a FormatException.
        /// </summary>
        private int ReadParamErrorCodeSequence()
        {
            ComCommunication.DiscardInBuffer();
            ComCommunication.WriteData(SO);
            return Convert.ToInt32(ComCommunication.ReadParameterData());
        }
        #endregion PRIVATE
    }
}
