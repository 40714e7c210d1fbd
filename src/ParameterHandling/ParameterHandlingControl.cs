/*
 * Moves the device's parameter lines to and from CSV files through
 * CommunicationManagerParameterHandling: a download writes every line the device sends to the
 * download file, an upload sends every line of the upload file. Progress is reported in percent.
 */
using System.ComponentModel;
using System.IO;
using UpdateTool.Communication;

namespace UpdateTool.ParameterHandling
{
    public class ParameterHandlingControl
    {
        private static ParameterHandlingControl _instance;

        private string _paramUploadFilePath = string.Empty;
        private string _paramDownloadFilePath = string.Empty;

        public static ParameterHandlingControl Instance
        {
            get { return _instance ?? (_instance = new ParameterHandlingControl()); }
        }

        private CommunicationManagerParameterHandling CommunicationManager
        {
            get { return CommunicationManagerParameterHandling.Instance; }
        }

        public void SetParamUploadFilePath(string filePath)
        {
            _paramUploadFilePath = filePath;
        }

        public string GetParamUploadFilePath()
        {
            return _paramUploadFilePath;
        }

        public void SetParamDownloadFilePath(string filePath)
        {
            _paramDownloadFilePath = filePath;
        }

        public string GetParamDownloadFilePath()
        {
            return _paramDownloadFilePath;
        }

        /// <summary>
        /// The file is created before the device is asked, so a bad path fails without starting a
        /// sequence on the device.
        /// </summary>
        public void DownloadParameterFileFromDevice(BackgroundWorker bw)
        {
            using (var writer = new StreamWriter(_paramDownloadFilePath))
            {
                CommunicationManager.StartSequence();
                int nrParamLines = CommunicationManager.ReadNrParamLines();
                int linesRead = 0;
                string line = string.Empty;
                while (CommunicationManager.ReadParamLineSequence(ref line))
                {
                    writer.WriteLine(line.TrimEnd('\r', '\n'));
                    linesRead++;
                    bw.ReportProgress(linesRead * 100 / nrParamLines);
                }
                CommunicationManager.StopSequence();
            }
        }

        public void UploadParameterFileToDevice(BackgroundWorker bw)
        {
            string[] lines = File.ReadAllLines(_paramUploadFilePath);
            CommunicationManager.StartSequence();
            for (int i = 0; i < lines.Length; i++)
            {
                CommunicationManager.SendParamLineSequence(i == 0, lines[i]);
                bw.ReportProgress((i + 1) * 100 / lines.Length);
            }
            CommunicationManager.StopSequence();
        }
    }
}
