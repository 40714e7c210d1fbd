/*
 * Runs the main window that connects to a device over a serial port, shows its firmware and
 * bootloader versions and picture, flashes new firmware from a local S-record file or a server
 * listing, reads release notes, and moves parameter CSV files to and from the device. Device work
 * goes through the FirmwareDownloadControl and ParameterHandlingControl singletons, and the
 * version-changed event they raise fills the device labels and chooses the _ftpSetting that server
 * lookups use. Long jobs run on three BackgroundWorkers: one flashes firmware, one lists the
 * server folder and reads release notes, and one downloads or uploads parameters in the direction
 * held by _directionReadParam. Each job disables the action buttons before it starts and
 * re-enables them in a finally block, marshaling status text and button state back onto the UI
 * thread. The flags _deviceConnected, _imageFileParsed and _releaseNotesLoaded carry state between
 * event handlers and decide which actions are allowed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using UpdateTool.Communication;
using UpdateTool.Extension;
using UpdateTool.Log;
using UpdateTool.ParameterHandling;

namespace UpdateTool
{
    public partial class USBUpdateTool : Form
    {
        /// <summary>
        /// Parameterless delegate types let Control.Invoke run Refresh and ProcessExited on the UI
        /// thread through the cached handler fields below.
        /// </summary>
        private delegate void GuiRefresh();
        private delegate void ExitProcess();
        private delegate void TextUpdate(string value);

        #region Fields

        /// <summary>
        /// Runs the firmware flash in bw_DoWork and is passed to DownloadFirmware so that progress
        /// can be reported to _progressBarFwUpdate.
        /// </summary>
        private BackgroundWorker _bw;
        /// <summary>
        /// Lists the server folder and reads release notes in BwFtpDoWork; its progress goes to the
        /// same firmware progress handler as _bw.
        /// </summary>
        private BackgroundWorker _bwFtpConnection;
        /// <summary>
        /// Downloads or uploads parameters in bw_DoParameterHandling and reports to the two
        /// parameter progress bars.
        /// </summary>
        private BackgroundWorker _bwParameterHandling;

        /// <summary>
        /// Manifest resource streams behind the button icons and the device picture.
        /// Image.FromStream needs its stream open for the image's lifetime, and these fields keep
        /// the streams open until the finalizer disposes them.
        /// </summary>
        private Stream _streamPicLoadFile;
        private Stream _streamPicLoadFromServer;
        private Stream _streamPicUpload;
        private Stream _streamPicDownload;
        private Stream _streamPicCreate;
        private Stream _streamPicDevice;
        /// <summary>
        /// True once a local S-record file has been parsed; _buttonFwUpdate_Click accepts an update
        /// when this is true or when a server image is selected.
        /// </summary>
        private bool _imageFileParsed;
        /// <summary>
        /// Mirrors the port state set by SetConnectionState; it decides between connect and
        /// disconnect in the connect button handler and picks the colour of the dot drawn in
        /// OnPaint.
        /// </summary>
        private bool _deviceConnected;
        /// <summary>
        /// Set when Release.txt has been read from the server, and cleared on every connection
        /// change so that the release notes tab fetches them again.
        /// </summary>
        private bool _releaseNotesLoaded;
        /// <summary>
        /// Direction of the next parameter job, true for reading from the device;
        /// bw_DoParameterHandling and bwManageParameters_ProgressChanged both read it to choose the
        /// action and the progress bar.
        /// </summary>
        private bool _directionReadParam;
        /// <summary>
        /// Cached delegates passed to Invoke, assigned at the end of the constructor.
        /// </summary>
        private ExitProcess _exitProcessHandler;
        private GuiRefresh _guiRefreshHandler;
        /// <summary>
        /// Server access details for the connected device. OnFwVersionChanged looks them up, and
        /// they are set to null when the device information is reset; BwFtpDoWork and
        /// LoadAndParseFtp use them.
        /// </summary>
        private FtpSetting _ftpSetting;
        /// <summary>
        /// Image entries found by the last server listing, whose names are also put into
        /// _listBoxLoadFromServer; ResetFtpImageDirectory creates the list on first use.
        /// </summary>
        private IList<DirectoryItem> _ftpImages;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent must run first because every following step touches designer
        /// controls. InitializeButton throws NotSupportedException when an icon resource is
        /// missing, which aborts construction. The firmware control events are subscribed after the
        /// workers exist, so version and state changes can update the labels and the status strip.
        /// </summary>
        public USBUpdateTool()
        {
            InitializeComponent();

            SetFormStyle();
            InitializeButton();
            SetAvailableComPorts();
            InitializeTitle();
            InitializeBackgroundWorkerThread();
            InitializeFtpBackgroundWorkerThread();
            InitializeParameterHandlingThread();
            InitializeRadioButtonSelection();

            FirmwareDownloadControl.CurrentFwVersionChanged += OnFwVersionChanged;
            FirmwareDownloadControl.CurrentStateChanged += OnUpdateStateChanged;

            _exitProcessHandler = ProcessExited;
            _guiRefreshHandler = Refresh;
        }

        /// <summary>
        /// Disposes the icon and device picture streams that were kept open for their images.
        /// </summary>
        ~USBUpdateTool()
        {
            _streamPicLoadFile.Dispose();
            _streamPicLoadFromServer.Dispose();
            _streamPicUpload.Dispose();
            _streamPicDownload.Dispose();
            _streamPicCreate.Dispose();
            _streamPicDevice.Dispose();
        }
        #endregion

        #region Events

        #region Download Events

        /// <summary>
        /// Starts a firmware update. It needs a parsed local file for the disk source or a selected
        /// server entry for the server source; otherwise it shows an error and leaves the buttons
        /// unchanged. For the server source the chosen image is fetched and parsed on the UI thread
        /// before the flash worker starts, and a failed fetch starts no flash.
        /// </summary>
        private void _buttonFwUpdate_Click(object sender, EventArgs e)
        {
            if (!_imageFileParsed
                && (_radioButtonLoadFromDisk.Checked || _listBoxLoadFromServer.SelectedItem == null))
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture,
                    "Please select the new firmware first !"));
                return;
            }

            // The buttons stay disabled until the finally block in bw_DoWork calls
            // EnableSelectConnectButtons.
            DisableSelectConnectButtons();
            ResetStatusStrip();

            if (_radioButtonLoadFromServer.Checked && !LoadAndParseFtp())
            {
                return;
            }

            // A click while a flash is still running starts nothing new.
            if (_bw.IsBusy == false)
            {
                _bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Sets the new-version label from the selected entry name, then looks in _ftpImages for
        /// entries with that name and has FirmwareDownloadControl fetch and parse each match
        /// through _ftpSetting. A CommunicationException shows a server error, re-enables the
        /// buttons and returns false, so no flash starts.
        /// </summary>
        private bool LoadAndParseFtp()
        {
            UpdateLabelNewFwVersion(_listBoxLoadFromServer.SelectedItem.ToString());
            try
            {
                foreach (var image in _ftpImages)
                {
                    if (image.Name.Equals(_listBoxLoadFromServer.SelectedItem.ToString()))
                    {
                        FirmwareDownloadControl.OpenFtpConnectionParseAndClose(_ftpSetting, image);
                    }
                }
            }
            catch (CommunicationException)
            {
                SetErrorMessage(string.Format(
                        CultureInfo.InvariantCulture,
                        "Server communication error !"));

                EnableSelectConnectButtons();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Locks out every action that uses the port while a job runs; the combo box is left as
        /// SetConnectionState last set it.
        /// </summary>
        private void DisableSelectConnectButtons()
        {
            _buttonConnectComPort.Enabled = false;
            _buttonLoadFromDisk.Enabled = false;
            _buttonFwUpdate.Enabled = false;

            _buttonDownloadParameters.Enabled = false;
            _buttonUploadParameters.Enabled = false;
        }

        /// <summary>
        /// Re-enables the action buttons from any thread: from a worker it runs ProcessExited on
        /// the UI thread through Invoke and returns, otherwise it calls ProcessExited directly.
        /// </summary>
        private void EnableSelectConnectButtons()
        {
            if (InvokeRequired)
            {
                Invoke(_exitProcessHandler);

                return;
            }

            ProcessExited();
        }

        /// <summary>
        /// Turns back on the buttons that DisableSelectConnectButtons switched off.
        /// </summary>
        private void ProcessExited()
        {
            _buttonConnectComPort.Enabled = true;
            _buttonFwUpdate.Enabled = true;

            _buttonDownloadParameters.Enabled = true;
            _buttonUploadParameters.Enabled = true;

            // The file Select button comes back only in disk mode, so it stays off while the
            // server source is chosen.
            if (_radioButtonLoadFromDisk.Checked)
            {
                _buttonLoadFromDisk.Enabled =  true;
            }
        }

        private void ResetStatusStrip()
        {
            if (_statusStripFwUpdate.InvokeRequired)
            {
                Invoke(new MethodInvoker(ResetStatusStrip));
                return;
            }
            // The form's own colour looks the same as Transparent, and Mono paints Transparent black.
            _statusStripFwUpdate.BackColor = SystemColors.Control;
            _toolStripStatusLabel.Text = string.Empty;
        }

        /// <summary>
        /// Clearing the path raises TextChanged. Its handler cannot open an empty path, so it also
        /// sets the new-version label to not loaded.
        /// </summary>
        private void ResetImageFileParsed()
        {
            _imageFileParsed = false;
            _textBoxLoadFromFile.Text = string.Empty;
        }

        /// <summary>
        /// Refills the port list from FirmwareDownloadControl.GetAvailableComPorts and remembers
        /// the previous selection before the list is cleared. The old port is selected again when
        /// one was chosen; otherwise the first port found is picked, and an empty result leaves
        /// nothing selected.
        /// </summary>
        private void SetAvailableComPorts()
        {
            var currentComPort = _comboBoxComPorts.SelectedItem;
            if (_comboBoxComPorts.Items.Count > 0)
            {
                _comboBoxComPorts.Items.Clear();
            }

            try
            {
                foreach (var com in FirmwareDownloadControl.GetAvailableComPorts())
                {
                    _comboBoxComPorts.Items.Add(com);
                }

                if (currentComPort != null)
                {
                    _comboBoxComPorts.SelectedItem = currentComPort;
                }
                else if (_comboBoxComPorts.Items.Count > 0)
                {
                    _comboBoxComPorts.SelectedItem = _comboBoxComPorts.Items[0];
                }
            }
            catch (CommunicationException)
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture,
                    "The serial port names could not be queried !"));
                SetConnectionState(false);
            }
            catch (Exception)
            {
                // Any other exception is handled the same way: the error is shown and the window
                // is put into the disconnected state, which also clears the device information.
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture,
                    "The serial port names could not be queried !"));
                SetConnectionState(false);
            }
        }

        /// <summary>
        /// Sets the six heading labels to the neutral system text colour used before any device is
        /// known.
        /// </summary>
        private void InitializeTitle()
        {
            _labelSelectFirmware.ForeColor = SystemColors.MenuText;
            _labelUpdateDevice.ForeColor = SystemColors.MenuText;
            _labelAvailableComPorts.ForeColor = SystemColors.MenuText;
            _labelNewFwTitle.ForeColor = SystemColors.MenuText;
            _labelCurrentFwTitle.ForeColor = SystemColors.MenuText;
            _labelCurrentBlTitle.ForeColor = SystemColors.MenuText;
        }

        /// <summary>
        /// Colours the headings by device. The first brand group gets the error-message colour for
        /// three of its device ids and leaves other ids unchanged, while every other brand, listed
        /// or not, gets ControlDarkDark.
        /// </summary>
        private void ResetTitleColorDependingOnBrand(Brand brand, DeviceId deviceId)
        {
            switch (brand)
            {
                case Brand.TelvibexVacuum_Prototyp:
                case Brand.TelvibexVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.Amphenol1:
                            SetTitleColor(Color.FromArgb(221, 0, 59), "TPG 361");
                            break;
                        case DeviceId.Amphenol2:
                            SetTitleColor(Color.FromArgb(221, 0, 59), "TPG 362");
                            break;
                        case DeviceId.Amphenol6:
                            SetTitleColor(Color.FromArgb(221, 0, 59), "TPG 366");
                            break;
                    }
                    break;

                case Brand.Nortadex:
                case Brand.PelneviaTellerixVacuum:
                case Brand.Belrevio:
                case Brand.Agilent:
                    SetTitleColor(SystemColors.ControlDarkDark, "Unknown device");
                    break;

                default:
                    SetTitleColor(SystemColors.ControlDarkDark, "Unknown device");
                    break;
            }
        }

        /// <summary>
        /// Applies one colour to the same six heading labels that InitializeTitle sets.
        /// </summary>
        private void SetTitleColor(Color color, string deviceTitle)
        {
            _labelSelectFirmware.ForeColor = color;
            _labelUpdateDevice.ForeColor = color;
            _labelAvailableComPorts.ForeColor = color;
            _labelNewFwTitle.ForeColor = color;
            _labelCurrentFwTitle.ForeColor = color;
            _labelCurrentBlTitle.ForeColor = color;
        }

        /// <summary>
        /// The window starts in disk mode with the server list disabled.
        /// </summary>
        private void InitializeRadioButtonSelection()
        {
            _radioButtonLoadFromDisk.Select();
            _listBoxLoadFromServer.Enabled = false;
        }
            
        /// <summary>
        /// Maps a brand and device id to a display name with nested switches; any brand or id that
        /// is not listed in either switch yields Unknown device.
        /// </summary>
        private string GetDeviceDescription(Brand brand, DeviceId deviceId)
        {
            switch (brand)
            {
                case Brand.TelvibexVacuum_Prototyp:
                case Brand.TelvibexVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.Amphenol1:
                            return "TPG 361";
                        case DeviceId.Amphenol2:
                            return "TPG 362";
                        case DeviceId.Amphenol6:
                            return "TPG 366";
                        case DeviceId.DSub1:
                            return "CenterOne";
                        case DeviceId.DSub2:
                        case DeviceId.DSub3:
                            return "CenterTwo/Three";
                        case DeviceId.TPG500:
                            return "TPG 500";
                        default:
                            return "Unknown device";
                    }

                case Brand.Nortadex:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return "VGC 501";
                        case DeviceId.DSub2:
                        case DeviceId.DSub3:
                            return "VGC 502/503";
                        case DeviceId.DSub6:
                            return "VGC 556";
                        case DeviceId.Amphenol1:
                            return "TPG 361";
                        case DeviceId.Amphenol2:
                            return "TPG 362";
                        case DeviceId.Amphenol6:
                            return "TPG 366";
                        case DeviceId.TPG500:
                            return "TPG 500";
                        case DeviceId.VGC094:
                            return "VGC 094";
                        default:
                            return "Unknown device";
                    }

                case Brand.Agilent:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return "AGC 100";
                        default:
                            return "Unknown device";
                    }

                case Brand.Belrevio:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return "EGC 1001";
                        case DeviceId.DSub3:
                            return "EGC 3001";
                        default:
                            return "Unknown device";
                    }

                case Brand.PelneviaTellerixVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return "Center One";
                        case DeviceId.DSub2:
                        case DeviceId.DSub3:
                            return "Center Two/Three";
                        default:
                            return "Unknown device";
                    }
            }

            return "Unknown device";
        }

        /// <summary>
        /// Toggles the port: when _deviceConnected is false it opens the selected port, otherwise
        /// it closes it. Success and failure both go through SetConnectionState, which updates the
        /// button text, the combo box and the device information. bw_DoParameterHandling also calls
        /// this handler twice with null arguments.
        /// </summary>
        private void _buttonConnectComPort_Click(object sender, EventArgs e)
        {
            if (!_deviceConnected)
            {
                if (_comboBoxComPorts.SelectedItem == null)
                {
                    SetErrorMessage("Please select a COM port first !");
                    return;
                }
                try
                {
                    FirmwareDownloadControl.ConnectComPort(_comboBoxComPorts.SelectedItem.ToString());
                    SetSuccessMessage(string.Format(
                        CultureInfo.InvariantCulture, "{0} successfully connected !", _comboBoxComPorts.SelectedItem.ToString()));
                    SetConnectionState(true);
                }
                catch (CommunicationException ex)
                {
                    // The exception text is compared with a fixed German-language prefix that
                    // names the port, so a missing port gets its own message; any other text is
                    // reported as an invalid port.
                    if (ex.Message.StartsWith(string.Format("Der Anschluss {0} ist nicht vorhanden", _comboBoxComPorts.SelectedItem.ToString())))
                    {
                        SetErrorMessage(string.Format("{0} is not available !", _comboBoxComPorts.SelectedItem.ToString()));
                    }
                    else
                    {
                        SetErrorMessage(string.Format("{0} is invalid !", _comboBoxComPorts.SelectedItem.ToString()));
                    }
                    SetConnectionState(false);
                }
            }
            else
            {
                // A failed close leaves the connection state as it was, so the button still reads
                // Disconnect.
                try
                {
                    FirmwareDownloadControl.CloseComPort();
                    SetSuccessMessage(string.Format(
                        CultureInfo.InvariantCulture, "{0} successfully disconnected !", _comboBoxComPorts.SelectedItem.ToString()));

                    SetConnectionState(false);
                }
                catch (CommunicationException)
                {
                    SetErrorMessage(string.Format(
                        CultureInfo.InvariantCulture, "Disconnect of {0} failed !", _comboBoxComPorts.SelectedItem.ToString()));
                }

            }

    }

        /// <summary>
        /// Each time the drop-down opens, the status line is cleared and the port list is rebuilt,
        /// so newly attached ports appear.
        /// </summary>
        private void _comboBoxComPortsOnDropDown(object sender, EventArgs e)
        {
            ResetStatusStrip();
            SetAvailableComPorts();
        }
        /// <summary>
        /// Shortcut to the shared FirmwareDownloadControl instance that every device action in this
        /// form uses.
        /// </summary>
        private FirmwareDownloadControl FirmwareDownloadControl
        {
            get { return FirmwareDownloadControl.Instance; }
        }

        private CommunicationControl CommunicationControl
        {
            get { return CommunicationControl.Instance; }
        }

        /// <summary>
        /// Opens a new DeveloperExtension window on each click; the designer layout hides the
        /// button.
        /// </summary>
        private void _buttonDeveloperExtension_Click(object sender, EventArgs e)
        {
            var developerExtension = new DeveloperExtension();
            developerExtension.Show();
        }

        /// <summary>
        /// Supports progress and cancellation; bw_ProgressChanged maps the reported values onto
        /// _progressBarFwUpdate.
        /// </summary>
        private void InitializeBackgroundWorkerThread()
        {
            _bw = new BackgroundWorker();
            _bw.WorkerSupportsCancellation = true;
            _bw.WorkerReportsProgress = true;
            _bw.DoWork += bw_DoWork;
            _bw.ProgressChanged += bw_ProgressChanged;
        }

        /// <summary>
        /// Shares bw_ProgressChanged with the flash worker, so any progress it reports moves the
        /// firmware bar.
        /// </summary>
        private void InitializeFtpBackgroundWorkerThread()
        {
            _bwFtpConnection = new BackgroundWorker();
            _bwFtpConnection.WorkerSupportsCancellation = true;
            _bwFtpConnection.WorkerReportsProgress = true;
            _bwFtpConnection.DoWork += BwFtpDoWork;
            _bwFtpConnection.ProgressChanged += bw_ProgressChanged;
        }

        /// <summary>
        /// Runs on a worker thread. A true result from DownloadFirmware resets the version trial
        /// counter, reads the device version again and shows success; a false result ends without a
        /// status message. Whatever happens, the finally block returns the bar to zero and
        /// re-enables the buttons.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (FirmwareDownloadControl.DownloadFirmware(_bw))
                {
                    FirmwareDownloadControl.resetFwVersionTrialCounter();
                    FirmwareDownloadControl.GetFwVersionOfDeviceAfterUpdate();

                    SetSuccessMessage(string.Format(
                        CultureInfo.InvariantCulture, "Firmware successfully updated !"));
                }
            }
            catch (CommunicationException exception)
            {
                // After a failed flash the device version is queried anyway. Any error from that
                // query is swallowed, so the message below still reports the flash failure.
                try
                {
                    FirmwareDownloadControl.GetFwVersionOfDeviceAfterUpdate();
                }
                catch (Exception)
                {
                }

                // The exception text must match exactly to get the USB stick hint; any other text
                // gives the generic failure.
                if (exception.Message.Equals("USB Stick in device"))
                {
                    SetErrorMessage(string.Format(
                        CultureInfo.InvariantCulture, 
                        "Update failed, please ensure no USB stick is plugged into the device !"));
                }
                else
                {
                    SetErrorMessage(string.Format(
                        CultureInfo.InvariantCulture, "Update failed !"));
                }
            }
            finally
            {
                // ReportProgress(0) comes back through bw_ProgressChanged, which sets the bar to
                // its minimum.
                ResetUpdateProgressBar();
                EnableSelectConnectButtons();
            }
        }

        private void ResetUpdateProgressBar()
        {
            _bw.ReportProgress(0);
        }

        /// <summary>
        /// Clears a parameter bar by reporting zero; bwManageParameters_ProgressChanged sends the
        /// value to whichever bar _directionReadParam selects.
        /// </summary>
        private void ResetParamProgressBar()
        {
            _bwParameterHandling.ReportProgress(0);
        }


        /// <summary>
        /// Lists the server folder named by _ftpSetting.FolderDescription and fills both the image
        /// list and the release notes. Files inside each subdirectory of that folder, except
        /// update.cnf, become selectable images, and a file named Release.txt directly in the
        /// folder is read into the release notes box. For example, Folder/V2/fw_V2.10.s19,
        /// Folder/V2/update.cnf and Folder/Release.txt yield one list entry, fw_V2.10.s19, plus the
        /// notes text. Each UI write is marshaled with Invoke when needed.
        /// </summary>
        private void BwFtpDoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (_textBoxReleaseNotes.InvokeRequired)
                {
                    _textBoxReleaseNotes.Invoke(new MethodInvoker(() =>
                    {
                        _textBoxReleaseNotes.Text = "Searching...";
                    }
                    ));
                }
                else
                {
                    _textBoxReleaseNotes.Text = "Searching...";
                }

                // The listing is fetched before the old entries are cleared, so a failed fetch
                // leaves _ftpImages and the list box as they were.
                var directoryItems = FirmwareDownloadControl.OpenFtpConnectionGetFiles(_ftpSetting);
                ResetFtpImageDirectory();
                ClearFtpImageListbox();

                ResetStatusStrip();
                foreach (var item in directoryItems)
                {
                    // Only a top-level directory whose name equals FolderDescription is searched.
                    // Its subdirectories are read one level deep, and files directly in it other
                    // than Release.txt are ignored.
                    if (item.Name.Equals(_ftpSetting.FolderDescription) && item.IsDirectory)
                    {
                        foreach (var subitem in item.Items)
                        {
                            if (subitem.IsDirectory)
                            {
                                foreach (var image in subitem.Items)
                                {
                                    // Each image goes into _ftpImages and its name into the list
                                    // box in the same step, so LoadAndParseFtp can find the entry
                                    // by the name the user selects.
                                    if (!image.IsDirectory && !image.Name.Equals("update.cnf"))
                                    {
                                        _ftpImages.Add(image);

                                        if (_listBoxLoadFromServer.InvokeRequired)
                                        {
                                            _listBoxLoadFromServer.Invoke(new MethodInvoker(() =>
                                            {
                                                _listBoxLoadFromServer.Items.Add(image.Name);
                                            }
                                            ));
                                        }
                                        else
                                        {
                                            _listBoxLoadFromServer.Items.Add(image.Name);
                                        }
                                    }
                                }
                            }
                            else if (subitem.Name.Equals("Release.txt"))
                            {
                                // Release notes are read through the same server setting and shown
                                // exactly as returned.
                                var releaseNotes = FirmwareDownloadControl.OpenFtpConnectionReadReleaseNotes(_ftpSetting, subitem);
                                if (_textBoxReleaseNotes.InvokeRequired)
                                {
                                    _textBoxReleaseNotes.Invoke(new MethodInvoker(() =>
                                    {
                                        _textBoxReleaseNotes.Text = releaseNotes;
                                    }
                                    ));
                                }
                                else
                                {
                                    _textBoxReleaseNotes.Text = releaseNotes;
                                }

                                // Stops updateReleaseNoteText from fetching again until the next
                                // connection change. When Release.txt is absent the flag stays
                                // false, and each visit to the tab searches again.
                                _releaseNotesLoaded = true;
                            }
                        }
                    }
                }

                // Selecting the first entry raises SelectedIndexChanged, which puts that entry's
                // version on the new-version label.
                if (_listBoxLoadFromServer.Items.Count > 0)
                {
                    if (_listBoxLoadFromServer.InvokeRequired)
                    {
                        _listBoxLoadFromServer.Invoke(new MethodInvoker(() =>
                        {
                            _listBoxLoadFromServer.SelectedItem = _listBoxLoadFromServer.Items[0];
                        }
                        ));
                    }
                    else
                    {
                        _listBoxLoadFromServer.SelectedItem = _listBoxLoadFromServer.Items[0];
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while listing, reading or updating the UI shows a server error and
                // writes the exception message to the log file.
                SetErrorMessage(string.Format(
                        CultureInfo.InvariantCulture,
                        "Server communication error !"));
                FileLogger.LogErrorMessageToFile(ex.Message);
            }
            finally
            {
                // Re-enables the buttons that the server radio button disabled before it started
                // this worker, unless a flash or parameter job that started meanwhile still needs
                // them locked.
                if (!_bw.IsBusy && !_bwParameterHandling.IsBusy)
                {
                    EnableSelectConnectButtons();
                }
            }
        }

        /// <summary>
        /// Creates the image list on first use and empties it afterwards, so the same list object
        /// is reused across searches.
        /// </summary>
        private void ResetFtpImageDirectory()
        {
            if (_ftpImages == null)
            {
                _ftpImages = new List<DirectoryItem>();
            }
            else
            {
                _ftpImages.Clear();
            }
        }

        /// <summary>
        /// Empties the server list on the UI thread, and invokes when called from a worker.
        /// </summary>
        private void ClearFtpImageListbox()
        {
            if (_listBoxLoadFromServer.InvokeRequired)
            {
                _listBoxLoadFromServer.Invoke(new MethodInvoker(() =>
                {
                    _listBoxLoadFromServer.Items.Clear();
                }
                ));
            }
            else
            {
                _listBoxLoadFromServer.Items.Clear();
            }
        }

        /// <summary>
        /// Writes the status label text on the UI thread. InvokeRequired is checked on the status
        /// strip because the label is a ToolStripItem, not a Control.
        /// </summary>
        private void ToolStripControlInvoker(string text)
        {
            if (_statusStripFwUpdate.InvokeRequired)
            {
                _statusStripFwUpdate.Invoke(new MethodInvoker(() => 
                    { _toolStripStatusLabel.Text = text; }
                ));
            }
            else
            {
                _toolStripStatusLabel.Text = text;
            }
        }

        /// <summary>
        /// Clamps the reported percentage to the bar's range before assigning it, because
        /// ProgressBar.Value throws for values outside Minimum to Maximum. With the default range
        /// of 0 to 100, -5 becomes 0 and 120 becomes 100.
        /// </summary>
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage <= _progressBarFwUpdate.Minimum)
            {
                _progressBarFwUpdate.Value = _progressBarFwUpdate.Minimum;
                return;
            }

            if (e.ProgressPercentage >= _progressBarFwUpdate.Maximum)
            {
                _progressBarFwUpdate.Value = _progressBarFwUpdate.Maximum;
                return;
            }

            _progressBarFwUpdate.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Requires an open port, then lets the user pick a .s19 file, parses it through
        /// FirmwareDownloadControl and shows its path and version.
        /// </summary>
        private void _buttonLoadFromFile_Click(object sender, EventArgs e)
        {
            ResetStatusStrip();
            if (!FirmwareDownloadControl.IsComPortConnected())
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));
                return;
            }

            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "Motorola hex files|*.s19";

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    string file = openFileDialog.FileName;

                    FirmwareDownloadControl.ParseSRecordFile(file);

                    // Assigning the path raises _textBoxLoadFromFile_TextChanged, which opens and
                    // parses the same file again and sets the same flag and label.
                    _textBoxLoadFromFile.Text = file;
                    _imageFileParsed = true;
                    UpdateLabelNewFwVersion(file);
                }
            }
        }

        /// <summary>
        /// Takes the text between the last capital V and the last dot of a file path or server
        /// entry name. For C:\fw\device_V1.25.s19 the last V starts V1.25 and the last dot comes
        /// before s19, which gives 1.25. The search is case-sensitive, and when the file name has
        /// no V, a V in a folder name becomes the start.
        /// </summary>
        private void UpdateLabelNewFwVersion(string file)
        {
            int start = file.LastIndexOf('V') + 1;
            int stop = file.LastIndexOf('.');

            // A name with no dot, or one whose last V comes after its last dot, gives a negative
            // length, and Substring throws ArgumentOutOfRangeException. A name with no V at all
            // starts at index 0.
            string result = file.Substring(start, stop - start);
            _labelNewFirmwareVersion.Text = string.Format(CultureInfo.InvariantCulture, "{0}", result);
        }

        /// <summary>
        /// Loads five embedded icons by manifest name and places them on the buttons; the open icon
        /// and the upload icon each serve two buttons. A missing resource throws
        /// NotSupportedException, which the constructor does not catch.
        /// </summary>
        private void InitializeButton()
        {
            var assembly = Assembly.GetExecutingAssembly();

            _streamPicLoadFile = assembly.GetManifestResourceStream("UpdateTool.Resources.Icons.Open_6529.png");
            if (_streamPicLoadFile == null)
            {
                throw new NotSupportedException("The resource Open_6529.png could not be found !");
            }
            _buttonLoadFromDisk.Image = Image.FromStream(_streamPicLoadFile);
            _buttonLoadFromDisk.ImageAlign = ContentAlignment.MiddleLeft;
            _buttonSelectParamUploadFile.Image = Image.FromStream(_streamPicLoadFile);
            _buttonSelectParamUploadFile.ImageAlign = ContentAlignment.MiddleLeft;

            _streamPicLoadFromServer = assembly.GetManifestResourceStream("UpdateTool.Resources.Icons.FileFromWeb_6281.png");
            if (_streamPicLoadFromServer == null)
            {
                throw new NotSupportedException("The resource FileFromWeb_6281.png could not be found !");
            }
            _radioButtonLoadFromServer.Image = Image.FromStream(_streamPicLoadFromServer);
            _radioButtonLoadFromServer.ImageAlign = ContentAlignment.MiddleRight;
            
            _streamPicUpload = assembly.GetManifestResourceStream("UpdateTool.Resources.Icons.FileUpload_6026.png");
            if (_streamPicUpload == null)
            {
                throw new NotSupportedException("The resource FileUpload_6026.png could not be found !");
            }
            _buttonFwUpdate.Image = Image.FromStream(_streamPicUpload);
            _buttonFwUpdate.ImageAlign = ContentAlignment.MiddleLeft;
            _buttonUploadParameters.Image = Image.FromStream(_streamPicUpload);
            _buttonUploadParameters.ImageAlign = ContentAlignment.MiddleLeft;

            _streamPicDownload = assembly.GetManifestResourceStream("UpdateTool.Resources.Icons.filedownload.png");
            if (_streamPicDownload == null)
            {
                throw new NotSupportedException("The resource filedownload.png could not be found !");
            }
            _buttonDownloadParameters.Image = Image.FromStream(_streamPicDownload);
            _buttonDownloadParameters.ImageAlign = ContentAlignment.MiddleLeft;

            _streamPicCreate = assembly.GetManifestResourceStream("UpdateTool.Resources.Icons.NewFile_6276.png");
            if (_streamPicCreate == null)
            {
                throw new NotSupportedException("The resource NewFile_6276.png could not be found !");
            }
            _buttonCreateParamDownloadFile.Image = Image.FromStream(_streamPicCreate);
            _buttonCreateParamDownloadFile.ImageAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>
        /// Shows the picture for a brand and device id by loading the matching embedded resource
        /// into the device panel. A combination without a case leaves whatever picture the panel
        /// already had.
        /// </summary>
        private void RepaintBrandDependentLogo(Brand brand, DeviceId deviceId)
        {
            switch (brand)
            {
                case Brand.TelvibexVacuum_Prototyp:
                case Brand.TelvibexVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.Amphenol1:
                            GetResourceStream("UpdateTool.Resources.Device.TPG361-001.PNG");
                            break;
                        case DeviceId.Amphenol2:
                            GetResourceStream("UpdateTool.Resources.Device.TPG362-001.PNG");
                            break;
                        case DeviceId.Amphenol6:
                            GetResourceStream("UpdateTool.Resources.Device.TPG366-001.PNG");
                            break;
                        case DeviceId.DSub1:
                            GetResourceStream("UpdateTool.Resources.Device.Telvibex-CenterOne.PNG");
                            break;
                        case DeviceId.DSub2:
                            GetResourceStream("UpdateTool.Resources.Device.Telvibex-CenterTwo.PNG");
                            break;
                        case DeviceId.DSub3:
                            GetResourceStream("UpdateTool.Resources.Device.Telvibex-CenterThree.PNG");
                            break;
                        case DeviceId.TPG500:
                            GetResourceStream("UpdateTool.Resources.Device.TPG500-Telvibex.png");
                            break;
                    }
                    break;

                case Brand.Nortadex:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            GetResourceStream("UpdateTool.Resources.Device.Nortadex-VGC501.PNG");
                            break;
                        case DeviceId.DSub2:
                            GetResourceStream("UpdateTool.Resources.Device.Nortadex-VGC502.PNG");
                            break;
                        case DeviceId.DSub3:
                            GetResourceStream("UpdateTool.Resources.Device.Nortadex-VGC503.PNG");
                            break;
                        case DeviceId.Amphenol1:
                            GetResourceStream("UpdateTool.Resources.Device.TPG361-INFC.PNG");
                            break;
                        case DeviceId.Amphenol2:
                            GetResourceStream("UpdateTool.Resources.Device.TPG362-INFC.PNG");
                            break;
                        case DeviceId.Amphenol6:
                            GetResourceStream("UpdateTool.Resources.Device.TPG366-INFC.PNG");
                            break;
                        case DeviceId.TPG500:
                            GetResourceStream("UpdateTool.Resources.Device.TPG500-Nortadex.png");
                            break;
                        case DeviceId.VGC094:
                            GetResourceStream("UpdateTool.Resources.Device.VGC094-Nortadex.png");
                            break;
                    }
                    break;

                case Brand.Agilent:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            GetResourceStream("UpdateTool.Resources.Device.Agilent-AGC-100.PNG");
                            break;
                    }
                    break;

                case Brand.Belrevio:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            GetResourceStream("UpdateTool.Resources.Device.Belrevio-One.PNG");
                            break;
                        case DeviceId.DSub3:
                            GetResourceStream("UpdateTool.Resources.Device.Belrevio-Three.PNG");
                            break;
                    }
                    break;

                case Brand.PelneviaTellerixVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            GetResourceStream("UpdateTool.Resources.Device.Pelnevia-CenterOne.PNG");
                            break;
                        case DeviceId.DSub2:
                            GetResourceStream("UpdateTool.Resources.Device.Pelnevia-CenterTwo.PNG");
                            break;
                        case DeviceId.DSub3:
                            GetResourceStream("UpdateTool.Resources.Device.Pelnevia-CenterThree.PNG");
                            break;
                    }
                    break;
                case Brand.ZENTETOR:
                    switch (deviceId)
                    {
                        case DeviceId.DSub2:
                            GetResourceStream("UpdateTool.Resources.Device.ZENTETOR-GHC102.PNG");
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps a brand and device id to the FtpFirmware key that OnFwVersionChanged uses to select
        /// server settings. Any combination that is not listed falls through to
        /// FtpFirmware.Unknown. Several keys cover two device ids, such as two DSub ids that share
        /// one key within a brand.
        /// </summary>
        private FtpFirmware GetFtpFirmware(Brand brand, DeviceId deviceId)
        {
            switch (brand)
            {
                case Brand.TelvibexVacuum_Prototyp:
                case Brand.TelvibexVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.Amphenol1:
                        case DeviceId.Amphenol2:
                            return FtpFirmware.TelvibexTPG36x;
                        case DeviceId.Amphenol6:
                            return FtpFirmware.TelvibexTPG366;
                        case DeviceId.DSub1:
                            return FtpFirmware.TelvibexCenter1;
                        case DeviceId.DSub2:
                        case DeviceId.DSub3:
                            return FtpFirmware.TelvibexCenter2_3;
                        case DeviceId.TPG500:
                            return FtpFirmware.TelvibexTPG500;
                    }
                    break;

                case Brand.Nortadex:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return FtpFirmware.NortadexVGC501;
                        case DeviceId.DSub2:
                        case DeviceId.DSub3:
                            return FtpFirmware.NortadexVGC502_3;
                        case DeviceId.Amphenol1:
                        case DeviceId.Amphenol2:
                            return FtpFirmware.NortadexTPG36x;
                        case DeviceId.Amphenol6:
                            return FtpFirmware.NortadexTPG366;
                        case DeviceId.TPG500:
                            return FtpFirmware.NortadexTPG500;
                        case DeviceId.VGC094:
                            return FtpFirmware.NortadexVGC094;
                    }
                    break;

                case Brand.Agilent:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return FtpFirmware.AgilentAGC100;
                    }
                    break;

                case Brand.Belrevio:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return FtpFirmware.BelrevioEGC1001;
                        case DeviceId.DSub3:
                            return FtpFirmware.BelrevioEGC3001;
                    }
                    break;

                case Brand.PelneviaTellerixVacuum:
                    switch (deviceId)
                    {
                        case DeviceId.DSub1:
                            return FtpFirmware.OLVCenter1;
                        case DeviceId.DSub2:
                        case DeviceId.DSub3:
                            return FtpFirmware.OLVCenter2_3;
                    }
                    break;

                case Brand.ZENTETOR:
                    switch (deviceId)
                    {
                        case DeviceId.DSub2:
                            return FtpFirmware.AMATGHC102;
                    }
                    break;
            }
            return FtpFirmware.Unknown;
        }

        /// <summary>
        /// Disposes the previous picture and its stream, replaces _streamPicDevice with the named
        /// resource stream and shows the image zoomed in the device panel; an unknown name throws
        /// NotSupportedException.
        /// </summary>
        private void GetResourceStream(string deviceImage)
        {
            var assembly = Assembly.GetExecutingAssembly();
            if (_panelDeviceTypeImg.BackgroundImage != null)
                _panelDeviceTypeImg.BackgroundImage.Dispose();
            if (_streamPicDevice != null)
                _streamPicDevice.Dispose();
            _streamPicDevice = assembly.GetManifestResourceStream(deviceImage);

            if (_streamPicDevice == null)
            {
                throw new NotSupportedException(string.Format(
                    CultureInfo.InvariantCulture, "The resource {0} could not be found !", deviceImage));
            }

            _panelDeviceTypeImg.BackgroundImage = Image.FromStream(_streamPicDevice);
            _panelDeviceTypeImg.BackgroundImageLayout = ImageLayout.Zoom;
        }

        /// <summary>
        /// Handles version events from FirmwareDownloadControl, which may arrive on any thread. It
        /// posts itself again through Invoke and returns, so the rest runs on the UI thread.
        /// </summary>
        private void OnFwVersionChanged(object sender, FwVersionEventArgs e)
        {
            if (_labelCurrentFirmwareVersion.InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnFwVersionChanged(sender, e)));
                return;
            }

            // A call with both arguments null, as SetConnectionState makes on disconnect, clears
            // the device information instead of showing new values.
            if (sender == null && e == null)
            {
                ResetBrandDependentSettings();
            }
            else
            {
                _labelCurrentFirmwareVersion.Text = e.FirmwareVersion;
                _labelCurrentBlVersion.Text = e.BootloaderVersion;
                RepaintBrandDependentLogo(e.Brand, e.DeviceId);

                FtpSetting setting;
                // The server setting is looked up by this device's FtpFirmware key; when
                // FtpSettings has no entry for it, _ftpSetting keeps its previous value.
                if (FtpSettings.Instance.FtpAccess.TryGetValue(GetFtpFirmware(e.Brand, e.DeviceId), out setting))
                {
                    _ftpSetting = setting;
                }
            }
        }

        /// <summary>
        /// Restores the disconnected display: both version labels, an empty picture and no server
        /// setting.
        /// </summary>
        private void ResetBrandDependentSettings()
        {
            _labelCurrentFirmwareVersion.Text = "not available";
            _labelCurrentBlVersion.Text = "not available";
            _panelDeviceTypeImg.BackgroundImage = null;
            _ftpSetting = null;
        }

        /// <summary>
        /// Shows each update-state event as the state followed by the message in the status line,
        /// marshaled to the UI thread the same way as OnFwVersionChanged.
        /// </summary>
        private void OnUpdateStateChanged(object sender, StateEventArgs e)
        {
            if (_labelCurrentFirmwareVersion.InvokeRequired)
            {
                Invoke(new MethodInvoker(() => OnUpdateStateChanged(sender, e)));
                return;
            }
            string message = string.Format(CultureInfo.InvariantCulture, "{0} {1}", e.State, e.Message);
            SetSuccessMessage(message);
        }

        /// <summary>
        /// Shows msg in bold in the error colour with an ERROR: prefix.
        /// </summary>
        private void SetErrorMessage(string msg)
        {
            if (_statusStripFwUpdate.InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetErrorMessage(msg)));
                return;
            }
            // The verbatim pattern matches a real CR LF pair. Backslashes are literal in a .NET
            // replacement string, so each line break becomes the four visible characters \r\n and
            // the message stays on one status line.
            msg = Regex.Replace(msg, @"\r\n", @"\r\n");

            _statusStripFwUpdate.ForeColor = Color.FromArgb(221, 0, 59);
            if (!_statusStripFwUpdate.Font.Bold)
                _statusStripFwUpdate.Font = new Font(Font, FontStyle.Bold);
            ToolStripControlInvoker(string.Format(
                CultureInfo.InvariantCulture, "ERROR: {0}", msg));
        }

        /// <summary>
        /// Shows msg in bold in the normal text colour; the bold font is derived from the form's
        /// own font.
        /// </summary>
        private void SetSuccessMessage(string msg)
        {
            if (_statusStripFwUpdate.InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetSuccessMessage(msg)));
                return;
            }
            _statusStripFwUpdate.ForeColor = SystemColors.ControlText;
            if (!_statusStripFwUpdate.Font.Bold)
                _statusStripFwUpdate.Font = new Font(Font, FontStyle.Bold);
            ToolStripControlInvoker(string.Format(
                CultureInfo.InvariantCulture, "{0}", msg));
        }
        /// <summary>
        /// Fetches release notes when the selected tab is the fourth one added in
        /// InitializeComponent, the release notes page. Without an open port it shows an error and
        /// empties the notes. Otherwise it starts the server worker, unless the worker is already
        /// running or the notes were loaded since the last connection change.
        /// </summary>
        private void updateReleaseNoteText()
        {
            if (_tabControl.SelectedIndex == 3)
            {
                if (!FirmwareDownloadControl.IsComPortConnected())
                {
                    SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));
                    _textBoxReleaseNotes.Text = string.Empty;
                    return;
                }

                if (!_bwFtpConnection.IsBusy && !_releaseNotesLoaded)
                {
                    SetSuccessMessage(string.Format(
                                CultureInfo.InvariantCulture, "Searching..."));

                    _bwFtpConnection.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Each tab switch clears the status line and may start a release notes fetch.
        /// </summary>
        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetStatusStrip();
            updateReleaseNoteText();

        }

        /// <summary>
        /// Switching to the server source needs an open port; without one, the disk source is
        /// checked again and an error is shown. Otherwise the file path is cleared, the list gets a
        /// Searching placeholder, the buttons are locked and the server worker lists the images;
        /// the worker's finally block unlocks the buttons.
        /// </summary>
        private void _radioButtonLoadFromServer_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioButtonLoadFromServer.Checked)
            {
                if (!FirmwareDownloadControl.IsComPortConnected())
                {
                    // Checking the disk button raises its own CheckedChanged, which re-enables the
                    // file controls and disables the list.
                    _radioButtonLoadFromDisk.Checked = true;
                    _radioButtonLoadFromServer.Checked = false;

                    SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));

                    return;
                }

                EnableLoadFromDisk(false);
                ResetImageFileParsed();

                EnableLoadFromServer(true);

                DisableSelectConnectButtons();
                // If the worker is already busy, for example fetching release notes, no new
                // listing starts, and the buttons stay locked until that run finishes.
                if (_bwFtpConnection.IsBusy == false)
                {
                    _bwFtpConnection.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Enables the file controls and empties the server list when the disk source is chosen.
        /// </summary>
        private void _radioButtonLoadFromDisk_CheckedChanged(object sender, EventArgs e)
        {
            if (_radioButtonLoadFromDisk.Checked)
            {
                EnableLoadFromDisk(true);
                EnableLoadFromServer(false);
            }
        }

        /// <summary>
        /// Clears the status line and sets the file button and the path box together.
        /// </summary>
        private void EnableLoadFromDisk(bool doEnable)
        {
            ResetStatusStrip();

            if (doEnable)
            {
                _buttonLoadFromDisk.Enabled = true;
                _textBoxLoadFromFile.Enabled = true;
            }
            else
            {
                _buttonLoadFromDisk.Enabled = false;
                _textBoxLoadFromFile.Enabled = false;
            }
        }

        /// <summary>
        /// Enabling first empties the list and then adds a Searching placeholder, which BwFtpDoWork
        /// clears before it adds the real entries; disabling empties the list.
        /// </summary>
        private void EnableLoadFromServer(bool doEnable)
        {
            ResetStatusStrip();

            if (doEnable)
            {
                if (_listBoxLoadFromServer.Items.Count > 0)
                {
                    ClearFtpImageListbox();
                }

                _listBoxLoadFromServer.Enabled = true;
                SetSearchingStateFtpDownload(true);
            }
            else
            {
                _listBoxLoadFromServer.Enabled = false;
                SetSearchingStateFtpDownload(false);
            }
        }

        /// <summary>
        /// true adds the Searching placeholder to the list and to the status line; false clears
        /// both.
        /// </summary>
        private void SetSearchingStateFtpDownload(bool set)
        {
            if (set)
            {
                if (_listBoxLoadFromServer.InvokeRequired)
                {
                    _listBoxLoadFromServer.Invoke(new MethodInvoker(() =>
                    {
                        _listBoxLoadFromServer.Items.Add("Searching...");
                    }
                    ));
                }
                else
                {
                    _listBoxLoadFromServer.Items.Add("Searching...");
                }

                SetSuccessMessage(string.Format(
                    CultureInfo.InvariantCulture, "Searching..."));
            }
            else
            {
                ClearFtpImageListbox();
                ResetStatusStrip();
            }
        }

        /// <summary>
        /// Fixes the window size by removing the resize border, the maximize and minimize boxes and
        /// the status strip grip.
        /// </summary>
        private void SetFormStyle()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            _statusStripFwUpdate.SizingGrip = false;
        }

        /// <summary>
        /// Applies a connection change to the UI: the button text, the combo box lock, the
        /// _deviceConnected flag and the release notes state. Disconnecting also clears the device
        /// information. The final Refresh repaints the form, so OnPaint redraws the connection dot
        /// in its new colour.
        /// </summary>
        private void SetConnectionState(bool connected)
        {
            if (connected)
            {
                _buttonConnectComPort.Text = "Disconnect";
                _comboBoxComPorts.Enabled = false;
            }
            else
            {
                _buttonConnectComPort.Text = "Connect";
                _comboBoxComPorts.Enabled = true;

                OnFwVersionChanged(null, null);
            }

            _deviceConnected = connected;
            // Every change clears this flag, so the notes are fetched again for the next device.
            // On connect the fetch starts at once only when the notes tab is showing.
            _releaseNotesLoaded = false;
            if (connected)
            {
                updateReleaseNoteText();
            }
            else
            {
                _textBoxReleaseNotes.Text = string.Empty;
            }

            // Refresh runs through Invoke when this method is called off the UI thread.
            if (InvokeRequired)
            {
                Invoke(_guiRefreshHandler);
            }
            else
            {
                Refresh();
            }
        }

        /// <summary>
        /// Draws the connection dot each time the form paints: a green 15 by 15 circle when
        /// _deviceConnected is true, otherwise a circle in the error colour.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);

            Brush brush;
            if (_deviceConnected)
                brush = new SolidBrush(Color.FromArgb(59, 242, 98));
            else
                brush = new SolidBrush(Color.FromArgb(221, 0, 59));

            // The position is in the port panel's coordinates, to the right of the Connect button,
            // which ends at x 156.
            int xPos = 175;
            int yPos = 25;

            int circleHeight = 15;
            int circleWidth = 15;

            Rectangle rec = new Rectangle(xPos, yPos, circleWidth, circleHeight); 

            // The dot is drawn on the port panel through CreateGraphics rather than on
            // pe.Graphics, and the Graphics object is disposed after the fill.
            using (Graphics graphics = _panelAvailableComPorts.CreateGraphics())
            {
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.FillEllipse(brush, rec);
            }
            brush.Dispose();

        }
        #endregion Download Events

        #region Parameter Events

        /// <summary>
        /// Requires an open port, then stores the chosen CSV path in ParameterHandlingControl and
        /// shows it in the upload box.
        /// </summary>
        private void _buttonSelectParamUploadFile_Click(object sender, EventArgs e)
        {
            ResetStatusStrip();
            if (!FirmwareDownloadControl.IsComPortConnected())
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));
                return;
            }

            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Parameter files|*.CSV";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = openFileDialog.FileName;
                ParameterHandlingControl.SetParamUploadFilePath(file);
                _textBoxUploadParameterFile.Text = file;
            }
        }

        /// <summary>
        /// Requires an open port, asks for a CSV file name to save to, and stores it as the
        /// download target.
        /// </summary>
        private void _buttonCreateParamDownloadFile_Click(object sender, EventArgs e)
        {
            ResetStatusStrip();
            if (!FirmwareDownloadControl.IsComPortConnected())
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));
                return;
            }

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Parameter files|*.CSV";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = saveFileDialog.FileName;
                ParameterHandlingControl.SetParamDownloadFilePath(file);

                _textBoxParamDownloadFile.Text = file;
            }
        }

        /// <summary>
        /// Uploads the selected parameter file. A path typed by hand into the text box replaces the
        /// stored one when the two differ, before the job starts.
        /// </summary>
        private void _buttonUploadParametersToDevice_Click(object sender, EventArgs e)
        {
            if (!FirmwareDownloadControl.IsComPortConnected())
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));
                return;
            }

            if (_textBoxUploadParameterFile.Text != ParameterHandlingControl.GetParamUploadFilePath())
            {
                ParameterHandlingControl.SetParamUploadFilePath(_textBoxUploadParameterFile.Text);
            }

            ResetStatusStrip();
            DisableSelectConnectButtons();

            if (_bwParameterHandling.IsBusy == false)
            {
                // The direction is written just before RunWorkerAsync and only while the worker is
                // idle, so a running job keeps the direction it started with.
                _directionReadParam = false;
                _bwParameterHandling.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Reads parameters from the device into the download file, with the same path sync and
        /// worker start as the upload.
        /// </summary>
        private void _buttonDownloadParametersFromDevice_Click(object sender, EventArgs e)
        {

            if (!FirmwareDownloadControl.IsComPortConnected())
            {
                SetErrorMessage(string.Format(
                    CultureInfo.InvariantCulture, "Please connect to COMx first !"));
                return;
            }

            if (_textBoxParamDownloadFile.Text != ParameterHandlingControl.GetParamDownloadFilePath())
            {
                ParameterHandlingControl.SetParamDownloadFilePath(_textBoxParamDownloadFile.Text);
            }

            ResetStatusStrip();

            DisableSelectConnectButtons();
            if (_bwParameterHandling.IsBusy == false)
            {
                _directionReadParam = true;
                _bwParameterHandling.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Progress is routed to bwManageParameters_ProgressChanged, not to the firmware bar
        /// handler.
        /// </summary>
        private void InitializeParameterHandlingThread()
        {
            _bwParameterHandling = new BackgroundWorker();
            _bwParameterHandling.WorkerSupportsCancellation = true;
            _bwParameterHandling.WorkerReportsProgress = true;
            _bwParameterHandling.DoWork += bw_DoParameterHandling;
            _bwParameterHandling.ProgressChanged += bwManageParameters_ProgressChanged;
        }

        /// <summary>
        /// Runs on a worker thread. A download failure of any kind shows a fixed message. After a
        /// successful upload, success is shown only after the connect handler has run twice on the
        /// UI thread. Upload errors whose text contains Parameter File incompatible are shown with
        /// their own message. Both branches end by clearing the bar and unlocking the buttons.
        /// </summary>
        private void bw_DoParameterHandling(object sender, DoWorkEventArgs e)
        {
            if(_directionReadParam)
            {
                try
                {
                    ParameterHandlingControl.DownloadParameterFileFromDevice(_bwParameterHandling);
                    SetSuccessMessage(string.Format(
                        CultureInfo.InvariantCulture, "Parameter successfully downloaded from device !"));
                }
                catch (Exception)
                {
                    SetErrorMessage(string.Format(
                        CultureInfo.InvariantCulture, "Parameter download failed !"));
                }
                finally
                {
                    ResetParamProgressBar();
                    EnableSelectConnectButtons();
                }
            }
            else
            {
                try
                {
                    ParameterHandlingControl.UploadParameterFileToDevice(_bwParameterHandling);
                    // Each call toggles the port, so from the connected state the pair of calls
                    // closes the port and then opens it again.
                    MethodInvoker autoConnectUpdateTool = () => {
                        _buttonConnectComPort_Click(null, null);
                        _buttonConnectComPort_Click(null, null);
                        SetSuccessMessage(string.Format(
                        CultureInfo.InvariantCulture, "Parameter successfully uploaded to device !"));
                    };

                    if (InvokeRequired)
                    {
                        Invoke(autoConnectUpdateTool);
                    }
                    else
                    {
                        autoConnectUpdateTool();
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("Parameter File incompatible"))
                    {
                        SetErrorMessage(string.Format(
                            CultureInfo.InvariantCulture, ex.Message));
                    }
                    else
                    {
                        SetErrorMessage(string.Format(
                            CultureInfo.InvariantCulture, "Parameter upload failed !"));
                    }
                }
                finally
                {
                    ResetParamProgressBar();
                    EnableSelectConnectButtons();
                }
            }
        }

        /// <summary>
        /// Reported values are percentages multiplied by 100 to fit the designer's Maximum of 10000
        /// on both parameter bars, then clamped at the top. The bar is set to the value and then to
        /// one less, so 42 becomes 4200 and ends at 4199, 150 is clamped to 10000 and ends at 9999,
        /// and 0 stays 0.
        /// </summary>
        private void bwManageParameters_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int percentage = e.ProgressPercentage * 100;
            if (_directionReadParam)
            {
                if (percentage > _progressBarDownloadParams.Maximum)
                {
                    percentage = _progressBarDownloadParams.Maximum;
                }

                _progressBarDownloadParams.Value = percentage;
                if (percentage > 0)
                {
                    _progressBarDownloadParams.Value = percentage - 1;
                }
            }
            else
            {
                if (percentage > _progressBarUploadParams.Maximum)
                {
                    percentage = _progressBarUploadParams.Maximum;
                }

                _progressBarUploadParams.Value = percentage;
                if (percentage > 0)
                {
                    _progressBarUploadParams.Value = percentage - 1;
                }
            }
        }

        /// <summary>
        /// Shortcut to the shared ParameterHandlingControl instance.
        /// </summary>
        private ParameterHandlingControl ParameterHandlingControl
        {
            get { return ParameterHandlingControl.Instance; }
        }
        #endregion Parameter Events

        /// <summary>
        /// Updates the new-version label from the selected entry's name; a cleared selection is
        /// ignored.
        /// </summary>
        private void _listBoxLoadFromServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_listBoxLoadFromServer.SelectedItem == null)
            {
                return;
            }

            UpdateLabelNewFwVersion(_listBoxLoadFromServer.SelectedItem.ToString());
        }

        /// <summary>
        /// Parses the file again whenever the path text changes, both when the user types and when
        /// code assigns the text.
        /// </summary>
        private void _textBoxLoadFromFile_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Opening and disposing the file first checks that the path exists and can be
                // read; an empty or missing path throws here, before ParseSRecordFile runs.
                File.OpenRead(_textBoxLoadFromFile.Text).Dispose();

                var fileName = _textBoxLoadFromFile.Text;
                FirmwareDownloadControl.ParseSRecordFile(fileName);
                _imageFileParsed = true;
                UpdateLabelNewFwVersion(fileName);
            }
            catch (Exception)
            {
                // Any failure in opening, parsing or reading the version from the name leaves no
                // file marked as parsed.
                _imageFileParsed = false;
                _labelNewFirmwareVersion.Text = "not loaded";
            }
        }

        #endregion Events
    }
}
