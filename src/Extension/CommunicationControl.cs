/*
 * Sends the developer window's single bootloader commands over the shared port and returns the
 * reply as text. The window's command list decides how long ComCommunication waits; any failure
 * comes back as its message.
 */
using System;
using System.Collections.Generic;
using UpdateTool.Communication;

namespace UpdateTool.Extension
{
    public class CommunicationControl
    {
        private static CommunicationControl _instance;

        public static CommunicationControl Instance
        {
            get { return _instance ?? (_instance = new CommunicationControl()); }
        }

        public string StartBlvCrLfCommand(IList<string> cmdList)
        {
            return SendCommand(cmdList, Commands.BlvCrLfCommand);
        }

        public string StartBliCrLfCommand(IList<string> cmdList)
        {
            return SendCommand(cmdList, Commands.BliCrLfCommand);
        }

        public string StartEnqCrLfCommand(IList<string> cmdList)
        {
            return SendCommand(cmdList, Commands.EnqCommand);
        }

        public string StartBleCrLfCommand(IList<string> cmdList)
        {
            return SendCommand(cmdList, Commands.BleCrLfCommand);
        }

        public string StartEnxCrLfCommand(IList<string> cmdList)
        {
            return SendCommand(cmdList, Commands.EnxCrLfCommand);
        }

        /// <summary>
        /// The file goes through FirmwareDownloadControl.SimpleDownload, which acknowledges every
        /// block or throws.
        /// </summary>
        public string StartBldCrLfCommand(IList<string> cmdList, string filePath)
        {
            try
            {
                cmdList.Add(Commands.BldCrLfCommand);
                FirmwareDownloadControl.Instance.SimpleDownload(filePath);
                return string.Format("{0} downloaded, every block acknowledged", filePath);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private string SendCommand(IList<string> cmdList, string command)
        {
            try
            {
                cmdList.Add(command);
                ComCommunication.Instance.WriteData(command);
                return ComCommunication.Instance.ReadData(cmdList);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
