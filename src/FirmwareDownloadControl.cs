/*
 * Gives callers one entry point for firmware updates: parsing and sending S-record files through
 * FirmwareDownload, COM port handling, and FTP listing and downloads. Most public methods catch
 * any exception and rethrow it as a CommunicationException that keeps only the message. The
 * communication manager singletons are fetched lazily through private properties and cached in
 * static fields. The first time the FwUpdate manager is fetched, its firmware version event is
 * subscribed and re-raised with this object as sender. FTP downloads feed the same
 * FirmwareDownload that DownloadFirmware later sends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UpdateTool.Communication;
using System.Threading;
using System.IO;
using System.Net;
using System.ComponentModel;

namespace UpdateTool
{
    public class FirmwareDownloadControl
    {
        private FirmwareDownload _firmwareDownload;
        /// <summary>
        /// Persists across calls, so resetFwVersionTrialCounter must run before each new version
        /// query sequence.
        /// </summary>
        private int _fwVersionTrialCounter;

        // Single Pattern
        private static FirmwareDownloadControl _instance;

        /// <summary>
        /// Static, so the event subscription made in the getter happens once per process, not once
        /// per instance.
        /// </summary>
        private static CommunicationManagerFwUpdate _communicationManagerFwUpdate;
        private static CommunicationManager _communicationManagerBase;

        public event CurrentFwVersionChangedEventHandler CurrentFwVersionChanged;
        public event CurrentStateChangedEventHandler CurrentStateChanged;
        public event UpdateStateChangedEventHandler UpdateStateChanged;

        public delegate void CurrentFwVersionChangedEventHandler(object sender, FwVersionEventArgs args);
        public delegate void CurrentStateChangedEventHandler(object sender, StateEventArgs args);
        public delegate void UpdateStateChangedEventHandler(object sender, StateEventArgs args);

        /// <summary>
        /// Public, so instances other than Instance can exist, each with its own FirmwareDownload
        /// and parsed records.
        /// </summary>
        public FirmwareDownloadControl()
        {
            _firmwareDownload = new FirmwareDownload();
        }

        public static FirmwareDownloadControl Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created on first access and reused afterwards.
                    _instance = new FirmwareDownloadControl();
                }
                return _instance;
            }
        }

        public void resetFwVersionTrialCounter()
        {
            _fwVersionTrialCounter = 0;
        }

        public void ParseSRecordFile(string filePath)
        {
            _firmwareDownload.Parse(filePath);
        }

        public bool DownloadFirmware(BackgroundWorker bw)
        {
            try
            {
                return _firmwareDownload.SerializeAndDownload(bw);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // passed on.
                throw new CommunicationException(ex.Message);
            }
        }

        public void SimpleDownload(string filePath)
        {
            try
            {
                // The bool result is discarded; failures arrive only as exceptions.
                _firmwareDownload.SimpleParseAndDownload(filePath);
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }
        }
        #region ComPort Methods

        public IList<String> GetAvailableComPorts()
        {
            try
            {
                return CommunicationManagerFwUpdate.GetAvailableComPorts();
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }
        }

        public void ConnectComPort(String comPortName)
        {
            // Initialize runs outside the try, so its exceptions reach the caller without being
            // wrapped.
            CommunicationManagerBase.Initialize("", "None", "1", "8", comPortName);

            try
            {
                // The counter is reset and SendBLVTrialAndError is called before the port is
                // opened, in this order.
                CommunicationManagerFwUpdate.ResetBlvCounter();
                CommunicationManagerFwUpdate.SendBLVTrialAndError();
                CommunicationManagerBase.OpenPort();

            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }
        }

        public Boolean IsComPortConnected()
        {
            String comPortToConnectTo;

            // The port name returned through the out parameter is discarded.
            return CommunicationManagerBase.ComPortConnected(out comPortToConnectTo);
        }

        public void CloseComPort()
        {
            try
            {
                CommunicationManagerFwUpdate.ComCommunication.ClosePort();
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }
        }

        #endregion

        #region Ftp Methods
        
        public bool GetFwVersionOfDeviceAfterUpdate()
        {
            // Waits one second before each attempt, the first one included.
            Thread.Sleep(1000);
            try
            {
                CommunicationManagerFwUpdate.GetVersionAfterUpdate();
                return true;
            }
            catch (Exception e)
            {
                // Allows 15 retries after the first attempt, so at most 16 attempts and about 16
                // seconds of waiting in all.
                if (_fwVersionTrialCounter < 15)
                {
                    _fwVersionTrialCounter++;
                    // Each retry calls the method again; true means some attempt succeeded, and
                    // once the retries run out the deepest call's CommunicationException passes up
                    // through every level.
                    GetFwVersionOfDeviceAfterUpdate();
                    return true;
                }

                throw new CommunicationException(e.Message);
            }
        }

        public List<DirectoryItem> OpenFtpConnectionGetFiles(FtpSetting ftpSetting)
        {
            // A null setting is reported as a CommunicationException before any network access.
            if (ftpSetting == null)
                throw new CommunicationException("Server communication error !");

            try
            {
                return GetDirectoryInformation(ftpSetting.Path, ftpSetting.User, ftpSetting.Password);
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }
        }

        /// <summary>
        /// Lists the FTP directory at address and recurses into every subdirectory, returning the
        /// whole tree.
        /// </summary>
        static List<DirectoryItem> GetDirectoryInformation(String address, String username, String password)
        {
            // Get the object used to communicate with the server.
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(address);
            List<DirectoryItem> items = new List<DirectoryItem>();

            try
            {
                request.Method = "LIST";
                request.Credentials = new NetworkCredential(username, password);
                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;
                // The timeout is 5000 milliseconds, applied per request and so again for each
                // subdirectory.
                request.Timeout = 5000;
                request.Proxy = null;
                string[] files = null;
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        // Splits the listing on CRLF and drops empty lines.
                        files = reader.ReadToEnd().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                foreach (string fi in files)
                {
                    var line = fi;
                    // Expects fixed columns: 24 characters are skipped, the next 5 mark a
                    // directory when they read <dir> in any case, 10 more are skipped, and the
                    // name starts at character 39; a shorter line throws.
                    line = line.Remove(0, 24);
                    bool isDirectory = (line.Substring(0, 5)).Equals("<dir>", StringComparison.InvariantCultureIgnoreCase);
                    line = line.Remove(0, 5);
                    line = line.Remove(0, 10);

                    DirectoryItem dirItem = new DirectoryItem
                    {
                        BaseUri = new Uri(address),
                        IsDirectory = isDirectory,
                        Name = line
                    };
                    // Recurses with the entry's AbsolutePath, so one failing subdirectory listing
                    // fails the whole call.
                    dirItem.Items = (isDirectory ? GetDirectoryInformation(dirItem.AbsolutePath, username, password) : null);

                    items.Add(dirItem);
                }
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, and OpenFtpConnectionGetFiles then wraps
                // it.
                UpdateTool.Log.FileLogger.LogErrorMessageToFile(ex.Message);
                throw;
            }
            return items;
        }

        public void OpenFtpConnectionParseAndClose(FtpSetting ftpSetting, DirectoryItem ftpImage)
        {
            if (ftpSetting == null)
                throw new CommunicationException("Server communication error !");

            try
            {
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpImage.AbsolutePath);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Credentials = new NetworkCredential(ftpSetting.User, ftpSetting.Password);
                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    Stream stream = response.GetResponseStream();
                    // Parsing straight from the response stream replaces the previously parsed
                    // records, ready for DownloadFirmware.
                    _firmwareDownload.Parse(stream);
                }
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }

        }

        public string OpenFtpConnectionReadReleaseNotes(FtpSetting ftpSetting, DirectoryItem ftpImage)
        {
            string releaseNotes = string.Empty;

            if (ftpSetting == null)
                throw new CommunicationException("Server communication error !");

            try
            {
                // Get the object used to communicate with the server.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftpImage.AbsolutePath);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Credentials = new NetworkCredential(ftpSetting.User, ftpSetting.Password);
                request.Proxy = null;

                using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
                {
                    // The notes are decoded as code page 1252, not with byte order mark detection.
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding(1252)))
                    {
                        releaseNotes = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new CommunicationException(ex.Message);
            }
            return releaseNotes;
        }
        #endregion

        #region SingleByte - Event Handling

        /// <summary>
        /// Re-raises the manager's event with this object as sender, and only when there are
        /// subscribers.
        /// </summary>
        private void OnFwVersionChanged(object sender, FwVersionEventArgs e)
        {
            if (CurrentFwVersionChanged != null)
            {
                CurrentFwVersionChanged(this, e);
            }
        }

        /// <summary>
        /// Re-raises with this object as sender; shown code wires only OnFwVersionChanged to a
        /// source.
        /// </summary>
        private void OnStateChanged(object sender, StateEventArgs e)
        {
            if (CurrentStateChanged != null)
            {
                CurrentStateChanged(this, e);
            }
        }

        private void OnUpdateStateChanged(object sender, StateEventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        #endregion

        #region Getter and Setter
        private CommunicationManagerFwUpdate CommunicationManagerFwUpdate
        {
            get
            {
                if (_communicationManagerFwUpdate == null)
                {
                    // The subscription is made only when the field is first filled, so the handler
                    // is attached once.
                    _communicationManagerFwUpdate = CommunicationManagerFwUpdate.Instance;
                    _communicationManagerFwUpdate.CurrentFwVersionChanged += new CommunicationManagerFwUpdate.CurrentFwVersionChangedEventHandler(OnFwVersionChanged);
                }
                return _communicationManagerFwUpdate;
            }
        }
        private CommunicationManager CommunicationManagerBase
        {
            get
            {
                if (_communicationManagerBase == null)
                {
                    _communicationManagerBase = CommunicationManager.Instance;
                }
                return _communicationManagerBase;
            }
        }

        #endregion
    }
}
