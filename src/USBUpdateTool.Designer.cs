namespace UpdateTool
{
    partial class USBUpdateTool
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.openFileDialogLoadFromFile = new System.Windows.Forms.OpenFileDialog();
            this._buttonConnectComPort = new System.Windows.Forms.Button();
            this._comboBoxComPorts = new System.Windows.Forms.ComboBox();
            this._buttonDeveloperExtension = new System.Windows.Forms.Button();
            this._timerProgressBarFwUpdate = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this._statusStripFwUpdate = new System.Windows.Forms.StatusStrip();
            this._toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._labelNewFirmwareVersion = new System.Windows.Forms.Label();
            this._labelNewFirmware = new System.Windows.Forms.Label();
            this._progressBarFwUpdate = new System.Windows.Forms.ProgressBar();
            this._textBoxLoadFromFile = new System.Windows.Forms.TextBox();
            this._buttonFwUpdate = new System.Windows.Forms.Button();
            this._buttonLoadFromDisk = new System.Windows.Forms.Button();
            this._labelNewFwTitle = new System.Windows.Forms.Label();
            this._panelDeviceTypeImg = new System.Windows.Forms.Panel();
            this._labelCurrentFwTitle = new System.Windows.Forms.Label();
            this._labelCurrentBlVersion = new System.Windows.Forms.Label();
            this._labelCurrentBlTitle = new System.Windows.Forms.Label();
            this._labelCurrentFirmware = new System.Windows.Forms.Label();
            this._labelCurrentFirmwareVersion = new System.Windows.Forms.Label();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPageDeviceInfo = new System.Windows.Forms.TabPage();
            this._tabPageManageFw = new System.Windows.Forms.TabPage();
            this._labelSeparator = new System.Windows.Forms.Label();
            this._labelUpdateDevice = new System.Windows.Forms.Label();
            this._listBoxLoadFromServer = new System.Windows.Forms.ListBox();
            this._radioButtonLoadFromServer = new System.Windows.Forms.RadioButton();
            this._radioButtonLoadFromDisk = new System.Windows.Forms.RadioButton();
            this._labelSelectFirmware = new System.Windows.Forms.Label();
            this._tabPageManageParams = new System.Windows.Forms.TabPage();
            this._buttonCreateParamDownloadFile = new System.Windows.Forms.Button();
            this._textBoxParamDownloadFile = new System.Windows.Forms.TextBox();
            this._progressBarDownloadParams = new System.Windows.Forms.ProgressBar();
            this._progressBarUploadParams = new System.Windows.Forms.ProgressBar();
            this._buttonSelectParamUploadFile = new System.Windows.Forms.Button();
            this._buttonUploadParameters = new System.Windows.Forms.Button();
            this._buttonDownloadParameters = new System.Windows.Forms.Button();
            this._textBoxUploadParameterFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._labelSaveParameterToFile = new System.Windows.Forms.Label();
            this._labelLoadParameterFromFile = new System.Windows.Forms.Label();
            this._tabPageReleaseNotes = new System.Windows.Forms.TabPage();
            this._textBoxReleaseNotes = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._panelAvailableComPorts = new System.Windows.Forms.Panel();
            this._labelAvailableComPorts = new System.Windows.Forms.Label();
            this._statusStripFwUpdate.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._tabPageDeviceInfo.SuspendLayout();
            this._tabPageManageFw.SuspendLayout();
            this._tabPageManageParams.SuspendLayout();
            this._tabPageReleaseNotes.SuspendLayout();
            this._panelAvailableComPorts.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialogLoadFromFile
            // 
            this.openFileDialogLoadFromFile.FileName = "openFileDialogLoadFromFile";
            // 
            // _buttonConnectComPort
            // 
            this._buttonConnectComPort.Location = new System.Drawing.Point(76, 22);
            this._buttonConnectComPort.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._buttonConnectComPort.Name = "_buttonConnectComPort";
            this._buttonConnectComPort.Size = new System.Drawing.Size(80, 23);
            this._buttonConnectComPort.TabIndex = 1;
            this._buttonConnectComPort.Text = "Connect";
            this._buttonConnectComPort.UseVisualStyleBackColor = true;
            this._buttonConnectComPort.Click += new System.EventHandler(this._buttonConnectComPort_Click);
            // 
            // _comboBoxComPorts
            // 
            this._comboBoxComPorts.FormattingEnabled = true;
            this._comboBoxComPorts.Location = new System.Drawing.Point(8, 23);
            this._comboBoxComPorts.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._comboBoxComPorts.Name = "_comboBoxComPorts";
            this._comboBoxComPorts.Size = new System.Drawing.Size(60, 22);
            this._comboBoxComPorts.TabIndex = 0;
            this._comboBoxComPorts.DropDown += new System.EventHandler(this._comboBoxComPortsOnDropDown);
            // 
            // _buttonDeveloperExtension
            // 
            this._buttonDeveloperExtension.Location = new System.Drawing.Point(168, 581);
            this._buttonDeveloperExtension.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._buttonDeveloperExtension.Name = "_buttonDeveloperExtension";
            this._buttonDeveloperExtension.Size = new System.Drawing.Size(120, 25);
            this._buttonDeveloperExtension.TabIndex = 7;
            this._buttonDeveloperExtension.Text = "Developer Extension";
            this._buttonDeveloperExtension.UseVisualStyleBackColor = true;
            this._buttonDeveloperExtension.Visible = false;
            this._buttonDeveloperExtension.Click += new System.EventHandler(this._buttonDeveloperExtension_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "notifyIcon1";
            this.notifyIcon1.Visible = true;
            // 
            // _statusStripFwUpdate
            // 
            this._statusStripFwUpdate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripStatusLabel});
            this._statusStripFwUpdate.Location = new System.Drawing.Point(0, 504);
            this._statusStripFwUpdate.Name = "_statusStripFwUpdate";
            this._statusStripFwUpdate.Size = new System.Drawing.Size(449, 22);
            this._statusStripFwUpdate.TabIndex = 4;
            this._statusStripFwUpdate.Text = "statusStrip1";
            // 
            // _toolStripStatusLabel
            // 
            this._toolStripStatusLabel.Font = new System.Drawing.Font("Arial", 9F);
            this._toolStripStatusLabel.Name = "_toolStripStatusLabel";
            this._toolStripStatusLabel.Size = new System.Drawing.Size(42, 17);
            this._toolStripStatusLabel.Text = "Status";
            // 
            // _labelNewFirmwareVersion
            // 
            this._labelNewFirmwareVersion.AutoSize = true;
            this._labelNewFirmwareVersion.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelNewFirmwareVersion.ForeColor = System.Drawing.SystemColors.InfoText;
            this._labelNewFirmwareVersion.Location = new System.Drawing.Point(94, 359);
            this._labelNewFirmwareVersion.Name = "_labelNewFirmwareVersion";
            this._labelNewFirmwareVersion.Size = new System.Drawing.Size(57, 14);
            this._labelNewFirmwareVersion.TabIndex = 10;
            this._labelNewFirmwareVersion.Text = "not loaded";
            // 
            // _labelNewFirmware
            // 
            this._labelNewFirmware.AutoSize = true;
            this._labelNewFirmware.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelNewFirmware.Location = new System.Drawing.Point(38, 342);
            this._labelNewFirmware.Name = "_labelNewFirmware";
            this._labelNewFirmware.Size = new System.Drawing.Size(80, 14);
            this._labelNewFirmware.TabIndex = 11;
            this._labelNewFirmware.Text = "New Version:";
            this._labelNewFirmware.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _progressBarFwUpdate
            // 
            this._progressBarFwUpdate.Location = new System.Drawing.Point(41, 305);
            this._progressBarFwUpdate.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._progressBarFwUpdate.Name = "_progressBarFwUpdate";
            this._progressBarFwUpdate.Size = new System.Drawing.Size(228, 23);
            this._progressBarFwUpdate.TabIndex = 5;
            // 
            // _textBoxLoadFromFile
            // 
            this._textBoxLoadFromFile.Location = new System.Drawing.Point(149, 74);
            this._textBoxLoadFromFile.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._textBoxLoadFromFile.Name = "_textBoxLoadFromFile";
            this._textBoxLoadFromFile.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._textBoxLoadFromFile.Size = new System.Drawing.Size(120, 20);
            this._textBoxLoadFromFile.TabIndex = 2;
            this._textBoxLoadFromFile.TextChanged += new System.EventHandler(this._textBoxLoadFromFile_TextChanged);
            // 
            // _buttonFwUpdate
            // 
            this._buttonFwUpdate.Location = new System.Drawing.Point(41, 276);
            this._buttonFwUpdate.Name = "_buttonFwUpdate";
            this._buttonFwUpdate.Size = new System.Drawing.Size(102, 23);
            this._buttonFwUpdate.TabIndex = 13;
            this._buttonFwUpdate.Text = "Update";
            this._buttonFwUpdate.UseVisualStyleBackColor = true;
            this._buttonFwUpdate.Click += new System.EventHandler(this._buttonFwUpdate_Click);
            // 
            // _buttonLoadFromDisk
            // 
            this._buttonLoadFromDisk.Location = new System.Drawing.Point(41, 71);
            this._buttonLoadFromDisk.Name = "_buttonLoadFromDisk";
            this._buttonLoadFromDisk.Size = new System.Drawing.Size(102, 23);
            this._buttonLoadFromDisk.TabIndex = 6;
            this._buttonLoadFromDisk.Text = "Select";
            this._buttonLoadFromDisk.UseVisualStyleBackColor = true;
            this._buttonLoadFromDisk.Click += new System.EventHandler(this._buttonLoadFromFile_Click);
            // 
            // _labelNewFwTitle
            // 
            this._labelNewFwTitle.AutoSize = true;
            this._labelNewFwTitle.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelNewFwTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelNewFwTitle.Location = new System.Drawing.Point(38, 359);
            this._labelNewFwTitle.Name = "_labelNewFwTitle";
            this._labelNewFwTitle.Size = new System.Drawing.Size(56, 14);
            this._labelNewFwTitle.TabIndex = 17;
            this._labelNewFwTitle.Text = "Firmware:";
            // 
            // _panelDeviceTypeImg
            // 
            this._panelDeviceTypeImg.Location = new System.Drawing.Point(10, 22);
            this._panelDeviceTypeImg.Name = "_panelDeviceTypeImg";
            this._panelDeviceTypeImg.Size = new System.Drawing.Size(400, 250);
            this._panelDeviceTypeImg.TabIndex = 16;
            // 
            // _labelCurrentFwTitle
            // 
            this._labelCurrentFwTitle.AutoSize = true;
            this._labelCurrentFwTitle.Font = new System.Drawing.Font("Arial", 9F);
            this._labelCurrentFwTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelCurrentFwTitle.Location = new System.Drawing.Point(8, 311);
            this._labelCurrentFwTitle.Name = "_labelCurrentFwTitle";
            this._labelCurrentFwTitle.Size = new System.Drawing.Size(62, 15);
            this._labelCurrentFwTitle.TabIndex = 15;
            this._labelCurrentFwTitle.Text = "Firmware:";
            // 
            // _labelCurrentBlVersion
            // 
            this._labelCurrentBlVersion.AutoSize = true;
            this._labelCurrentBlVersion.Font = new System.Drawing.Font("Arial", 9F);
            this._labelCurrentBlVersion.Location = new System.Drawing.Point(77, 326);
            this._labelCurrentBlVersion.Name = "_labelCurrentBlVersion";
            this._labelCurrentBlVersion.Size = new System.Drawing.Size(76, 15);
            this._labelCurrentBlVersion.TabIndex = 14;
            this._labelCurrentBlVersion.Text = "not available";
            // 
            // _labelCurrentBlTitle
            // 
            this._labelCurrentBlTitle.AutoSize = true;
            this._labelCurrentBlTitle.Font = new System.Drawing.Font("Arial", 9F);
            this._labelCurrentBlTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelCurrentBlTitle.Location = new System.Drawing.Point(8, 325);
            this._labelCurrentBlTitle.Name = "_labelCurrentBlTitle";
            this._labelCurrentBlTitle.Size = new System.Drawing.Size(73, 15);
            this._labelCurrentBlTitle.TabIndex = 13;
            this._labelCurrentBlTitle.Text = "Bootloader: ";
            // 
            // _labelCurrentFirmware
            // 
            this._labelCurrentFirmware.AutoSize = true;
            this._labelCurrentFirmware.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this._labelCurrentFirmware.Location = new System.Drawing.Point(7, 294);
            this._labelCurrentFirmware.Name = "_labelCurrentFirmware";
            this._labelCurrentFirmware.Size = new System.Drawing.Size(110, 15);
            this._labelCurrentFirmware.TabIndex = 8;
            this._labelCurrentFirmware.Text = "Version on device:";
            // 
            // _labelCurrentFirmwareVersion
            // 
            this._labelCurrentFirmwareVersion.AutoSize = true;
            this._labelCurrentFirmwareVersion.Font = new System.Drawing.Font("Arial", 9F);
            this._labelCurrentFirmwareVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelCurrentFirmwareVersion.Location = new System.Drawing.Point(77, 311);
            this._labelCurrentFirmwareVersion.Name = "_labelCurrentFirmwareVersion";
            this._labelCurrentFirmwareVersion.Size = new System.Drawing.Size(76, 15);
            this._labelCurrentFirmwareVersion.TabIndex = 9;
            this._labelCurrentFirmwareVersion.Text = "not available";
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tabPageDeviceInfo);
            this._tabControl.Controls.Add(this._tabPageManageFw);
            this._tabControl.Controls.Add(this._tabPageManageParams);
            this._tabControl.Controls.Add(this._tabPageReleaseNotes);
            this._tabControl.Location = new System.Drawing.Point(10, 85);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(428, 408);
            this._tabControl.TabIndex = 18;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
            // 
            // _tabPageDeviceInfo
            // 
            this._tabPageDeviceInfo.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageDeviceInfo.Controls.Add(this._panelDeviceTypeImg);
            this._tabPageDeviceInfo.Controls.Add(this._labelCurrentBlTitle);
            this._tabPageDeviceInfo.Controls.Add(this._labelCurrentFirmwareVersion);
            this._tabPageDeviceInfo.Controls.Add(this._labelCurrentBlVersion);
            this._tabPageDeviceInfo.Controls.Add(this._labelCurrentFwTitle);
            this._tabPageDeviceInfo.Controls.Add(this._labelCurrentFirmware);
            this._tabPageDeviceInfo.Location = new System.Drawing.Point(4, 23);
            this._tabPageDeviceInfo.Name = "_tabPageDeviceInfo";
            this._tabPageDeviceInfo.Size = new System.Drawing.Size(420, 381);
            this._tabPageDeviceInfo.TabIndex = 2;
            this._tabPageDeviceInfo.Text = "Device Info";
            // 
            // _tabPageManageFw
            // 
            this._tabPageManageFw.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageManageFw.Controls.Add(this._labelSeparator);
            this._tabPageManageFw.Controls.Add(this._labelUpdateDevice);
            this._tabPageManageFw.Controls.Add(this._listBoxLoadFromServer);
            this._tabPageManageFw.Controls.Add(this._radioButtonLoadFromServer);
            this._tabPageManageFw.Controls.Add(this._radioButtonLoadFromDisk);
            this._tabPageManageFw.Controls.Add(this._labelSelectFirmware);
            this._tabPageManageFw.Controls.Add(this._buttonLoadFromDisk);
            this._tabPageManageFw.Controls.Add(this._labelNewFwTitle);
            this._tabPageManageFw.Controls.Add(this._textBoxLoadFromFile);
            this._tabPageManageFw.Controls.Add(this._buttonFwUpdate);
            this._tabPageManageFw.Controls.Add(this._progressBarFwUpdate);
            this._tabPageManageFw.Controls.Add(this._labelNewFirmwareVersion);
            this._tabPageManageFw.Controls.Add(this._labelNewFirmware);
            this._tabPageManageFw.Location = new System.Drawing.Point(4, 23);
            this._tabPageManageFw.Name = "_tabPageManageFw";
            this._tabPageManageFw.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageManageFw.Size = new System.Drawing.Size(420, 381);
            this._tabPageManageFw.TabIndex = 0;
            this._tabPageManageFw.Text = "Manage Firmware";
            // 
            // _labelSeparator
            // 
            this._labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._labelSeparator.Location = new System.Drawing.Point(13, 213);
            this._labelSeparator.Name = "_labelSeparator";
            this._labelSeparator.Size = new System.Drawing.Size(390, 2);
            this._labelSeparator.TabIndex = 24;
            // 
            // _labelUpdateDevice
            // 
            this._labelUpdateDevice.AutoSize = true;
            this._labelUpdateDevice.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelUpdateDevice.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelUpdateDevice.Location = new System.Drawing.Point(6, 240);
            this._labelUpdateDevice.Name = "_labelUpdateDevice";
            this._labelUpdateDevice.Size = new System.Drawing.Size(196, 16);
            this._labelUpdateDevice.TabIndex = 23;
            this._labelUpdateDevice.Text = "2. Update Device Firmware";
            // 
            // _listBoxLoadFromServer
            // 
            this._listBoxLoadFromServer.FormattingEnabled = true;
            this._listBoxLoadFromServer.ItemHeight = 14;
            this._listBoxLoadFromServer.Location = new System.Drawing.Point(41, 146);
            this._listBoxLoadFromServer.Name = "_listBoxLoadFromServer";
            this._listBoxLoadFromServer.Size = new System.Drawing.Size(229, 46);
            this._listBoxLoadFromServer.TabIndex = 22;
            this._listBoxLoadFromServer.SelectedIndexChanged += new System.EventHandler(this._listBoxLoadFromServer_SelectedIndexChanged);
            // 
            // _radioButtonLoadFromServer
            // 
            this._radioButtonLoadFromServer.Location = new System.Drawing.Point(24, 120);
            this._radioButtonLoadFromServer.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._radioButtonLoadFromServer.Name = "_radioButtonLoadFromServer";
            this._radioButtonLoadFromServer.Size = new System.Drawing.Size(127, 24);
            this._radioButtonLoadFromServer.TabIndex = 20;
            this._radioButtonLoadFromServer.TabStop = true;
            this._radioButtonLoadFromServer.Text = "Load from server       ";
            this._radioButtonLoadFromServer.UseVisualStyleBackColor = true;
            this._radioButtonLoadFromServer.CheckedChanged += new System.EventHandler(this._radioButtonLoadFromServer_CheckedChanged);
            // 
            // _radioButtonLoadFromDisk
            // 
            this._radioButtonLoadFromDisk.AutoSize = true;
            this._radioButtonLoadFromDisk.Location = new System.Drawing.Point(24, 47);
            this._radioButtonLoadFromDisk.Name = "_radioButtonLoadFromDisk";
            this._radioButtonLoadFromDisk.Size = new System.Drawing.Size(96, 18);
            this._radioButtonLoadFromDisk.TabIndex = 19;
            this._radioButtonLoadFromDisk.TabStop = true;
            this._radioButtonLoadFromDisk.Text = "Load from disk";
            this._radioButtonLoadFromDisk.UseVisualStyleBackColor = true;
            this._radioButtonLoadFromDisk.CheckedChanged += new System.EventHandler(this._radioButtonLoadFromDisk_CheckedChanged);
            // 
            // _labelSelectFirmware
            // 
            this._labelSelectFirmware.AutoSize = true;
            this._labelSelectFirmware.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelSelectFirmware.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelSelectFirmware.Location = new System.Drawing.Point(6, 16);
            this._labelSelectFirmware.Name = "_labelSelectFirmware";
            this._labelSelectFirmware.Size = new System.Drawing.Size(137, 16);
            this._labelSelectFirmware.TabIndex = 18;
            this._labelSelectFirmware.Text = "1. Select Firmware";
            // 
            // _tabPageManageParams
            // 
            this._tabPageManageParams.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageManageParams.Controls.Add(this._buttonCreateParamDownloadFile);
            this._tabPageManageParams.Controls.Add(this._textBoxParamDownloadFile);
            this._tabPageManageParams.Controls.Add(this._progressBarDownloadParams);
            this._tabPageManageParams.Controls.Add(this._progressBarUploadParams);
            this._tabPageManageParams.Controls.Add(this._buttonSelectParamUploadFile);
            this._tabPageManageParams.Controls.Add(this._buttonUploadParameters);
            this._tabPageManageParams.Controls.Add(this._buttonDownloadParameters);
            this._tabPageManageParams.Controls.Add(this._textBoxUploadParameterFile);
            this._tabPageManageParams.Controls.Add(this.label2);
            this._tabPageManageParams.Controls.Add(this._labelSaveParameterToFile);
            this._tabPageManageParams.Controls.Add(this._labelLoadParameterFromFile);
            this._tabPageManageParams.Location = new System.Drawing.Point(4, 23);
            this._tabPageManageParams.Name = "_tabPageManageParams";
            this._tabPageManageParams.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageManageParams.Size = new System.Drawing.Size(420, 381);
            this._tabPageManageParams.TabIndex = 1;
            this._tabPageManageParams.Text = "Manage Parameters";
            // 
            // _buttonCreateParamDownloadFile
            // 
            this._buttonCreateParamDownloadFile.Location = new System.Drawing.Point(22, 34);
            this._buttonCreateParamDownloadFile.Name = "_buttonCreateParamDownloadFile";
            this._buttonCreateParamDownloadFile.Size = new System.Drawing.Size(102, 23);
            this._buttonCreateParamDownloadFile.TabIndex = 35;
            this._buttonCreateParamDownloadFile.Text = "Create";
            this._buttonCreateParamDownloadFile.UseVisualStyleBackColor = true;
            this._buttonCreateParamDownloadFile.Click += new System.EventHandler(this._buttonCreateParamDownloadFile_Click);
            // 
            // _textBoxParamDownloadFile
            // 
            this._textBoxParamDownloadFile.Location = new System.Drawing.Point(130, 35);
            this._textBoxParamDownloadFile.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._textBoxParamDownloadFile.Name = "_textBoxParamDownloadFile";
            this._textBoxParamDownloadFile.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._textBoxParamDownloadFile.Size = new System.Drawing.Size(120, 20);
            this._textBoxParamDownloadFile.TabIndex = 34;
            // 
            // _progressBarDownloadParams
            // 
            this._progressBarDownloadParams.Location = new System.Drawing.Point(22, 106);
            this._progressBarDownloadParams.Maximum = 10000;
            this._progressBarDownloadParams.Name = "_progressBarDownloadParams";
            this._progressBarDownloadParams.Size = new System.Drawing.Size(228, 23);
            this._progressBarDownloadParams.TabIndex = 33;
            // 
            // _progressBarUploadParams
            // 
            this._progressBarUploadParams.Location = new System.Drawing.Point(22, 274);
            this._progressBarUploadParams.Maximum = 10000;
            this._progressBarUploadParams.Name = "_progressBarUploadParams";
            this._progressBarUploadParams.Size = new System.Drawing.Size(228, 23);
            this._progressBarUploadParams.TabIndex = 32;
            // 
            // _buttonSelectParamUploadFile
            // 
            this._buttonSelectParamUploadFile.Location = new System.Drawing.Point(22, 202);
            this._buttonSelectParamUploadFile.Name = "_buttonSelectParamUploadFile";
            this._buttonSelectParamUploadFile.Size = new System.Drawing.Size(102, 23);
            this._buttonSelectParamUploadFile.TabIndex = 31;
            this._buttonSelectParamUploadFile.Text = "Select";
            this._buttonSelectParamUploadFile.UseVisualStyleBackColor = true;
            this._buttonSelectParamUploadFile.Click += new System.EventHandler(this._buttonSelectParamUploadFile_Click);
            // 
            // _buttonUploadParameters
            // 
            this._buttonUploadParameters.Location = new System.Drawing.Point(22, 238);
            this._buttonUploadParameters.Name = "_buttonUploadParameters";
            this._buttonUploadParameters.Size = new System.Drawing.Size(102, 23);
            this._buttonUploadParameters.TabIndex = 29;
            this._buttonUploadParameters.Text = "Upload";
            this._buttonUploadParameters.UseVisualStyleBackColor = true;
            this._buttonUploadParameters.Click += new System.EventHandler(this._buttonUploadParametersToDevice_Click);
            // 
            // _buttonDownloadParameters
            // 
            this._buttonDownloadParameters.Location = new System.Drawing.Point(22, 70);
            this._buttonDownloadParameters.Name = "_buttonDownloadParameters";
            this._buttonDownloadParameters.Size = new System.Drawing.Size(100, 23);
            this._buttonDownloadParameters.TabIndex = 27;
            this._buttonDownloadParameters.Text = "Download";
            this._buttonDownloadParameters.UseVisualStyleBackColor = true;
            this._buttonDownloadParameters.Click += new System.EventHandler(this._buttonDownloadParametersFromDevice_Click);
            // 
            // _textBoxUploadParameterFile
            // 
            this._textBoxUploadParameterFile.Location = new System.Drawing.Point(130, 203);
            this._textBoxUploadParameterFile.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this._textBoxUploadParameterFile.Name = "_textBoxUploadParameterFile";
            this._textBoxUploadParameterFile.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._textBoxUploadParameterFile.Size = new System.Drawing.Size(120, 20);
            this._textBoxUploadParameterFile.TabIndex = 26;
            // 
            // label2
            // 
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(13, 168);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(390, 2);
            this.label2.TabIndex = 25;
            // 
            // _labelSaveParameterToFile
            // 
            this._labelSaveParameterToFile.AutoSize = true;
            this._labelSaveParameterToFile.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelSaveParameterToFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelSaveParameterToFile.Location = new System.Drawing.Point(6, 10);
            this._labelSaveParameterToFile.Name = "_labelSaveParameterToFile";
            this._labelSaveParameterToFile.Size = new System.Drawing.Size(250, 16);
            this._labelSaveParameterToFile.TabIndex = 20;
            this._labelSaveParameterToFile.Text = "Download Parameters from Device";
            // 
            // _labelLoadParameterFromFile
            // 
            this._labelLoadParameterFromFile.AutoSize = true;
            this._labelLoadParameterFromFile.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelLoadParameterFromFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelLoadParameterFromFile.Location = new System.Drawing.Point(6, 178);
            this._labelLoadParameterFromFile.Name = "_labelLoadParameterFromFile";
            this._labelLoadParameterFromFile.Size = new System.Drawing.Size(212, 16);
            this._labelLoadParameterFromFile.TabIndex = 19;
            this._labelLoadParameterFromFile.Text = "Upload Parameters to Device";
            // 
            // _tabPageReleaseNotes
            // 
            this._tabPageReleaseNotes.BackColor = System.Drawing.SystemColors.Control;
            this._tabPageReleaseNotes.Controls.Add(this._textBoxReleaseNotes);
            this._tabPageReleaseNotes.Location = new System.Drawing.Point(4, 23);
            this._tabPageReleaseNotes.Name = "_tabPageReleaseNotes";
            this._tabPageReleaseNotes.Size = new System.Drawing.Size(420, 381);
            this._tabPageReleaseNotes.TabIndex = 3;
            this._tabPageReleaseNotes.Text = "Release Notes";
            // 
            // _textBoxReleaseNotes
            // 
            this._textBoxReleaseNotes.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._textBoxReleaseNotes.Location = new System.Drawing.Point(9, 9);
            this._textBoxReleaseNotes.Multiline = true;
            this._textBoxReleaseNotes.Name = "_textBoxReleaseNotes";
            this._textBoxReleaseNotes.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._textBoxReleaseNotes.Size = new System.Drawing.Size(402, 363);
            this._textBoxReleaseNotes.TabIndex = 21;
            this._textBoxReleaseNotes.WordWrap = false;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(0, 504);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(458, 2);
            this.label1.TabIndex = 25;
            // 
            // _panelAvailableComPorts
            // 
            this._panelAvailableComPorts.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._panelAvailableComPorts.Controls.Add(this._buttonConnectComPort);
            this._panelAvailableComPorts.Controls.Add(this._labelAvailableComPorts);
            this._panelAvailableComPorts.Controls.Add(this._comboBoxComPorts);
            this._panelAvailableComPorts.Location = new System.Drawing.Point(10, 10);
            this._panelAvailableComPorts.Name = "_panelAvailableComPorts";
            this._panelAvailableComPorts.Size = new System.Drawing.Size(428, 59);
            this._panelAvailableComPorts.TabIndex = 19;
            // 
            // _labelAvailableComPorts
            // 
            this._labelAvailableComPorts.AutoSize = true;
            this._labelAvailableComPorts.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelAvailableComPorts.Location = new System.Drawing.Point(5, 4);
            this._labelAvailableComPorts.Name = "_labelAvailableComPorts";
            this._labelAvailableComPorts.Size = new System.Drawing.Size(120, 16);
            this._labelAvailableComPorts.TabIndex = 18;
            this._labelAvailableComPorts.Text = "Connect Device";
            // 
            // USBUpdateTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(449, 526);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._statusStripFwUpdate);
            this.Controls.Add(this._panelAvailableComPorts);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._buttonDeveloperExtension);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "USBUpdateTool";
            this.Text = "USB Update Tool   (V 1.06)";
            this._statusStripFwUpdate.ResumeLayout(false);
            this._statusStripFwUpdate.PerformLayout();
            this._tabControl.ResumeLayout(false);
            this._tabPageDeviceInfo.ResumeLayout(false);
            this._tabPageDeviceInfo.PerformLayout();
            this._tabPageManageFw.ResumeLayout(false);
            this._tabPageManageFw.PerformLayout();
            this._tabPageManageParams.ResumeLayout(false);
            this._tabPageManageParams.PerformLayout();
            this._tabPageReleaseNotes.ResumeLayout(false);
            this._tabPageReleaseNotes.PerformLayout();
            this._panelAvailableComPorts.ResumeLayout(false);
            this._panelAvailableComPorts.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialogLoadFromFile;
        private System.Windows.Forms.ComboBox _comboBoxComPorts;
        private System.Windows.Forms.Button _buttonConnectComPort;
        private System.Windows.Forms.Button _buttonDeveloperExtension;
        private System.Windows.Forms.Timer _timerProgressBarFwUpdate;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.StatusStrip _statusStripFwUpdate;
        private System.Windows.Forms.ToolStripStatusLabel _toolStripStatusLabel;
        private System.Windows.Forms.Label _labelNewFwTitle;
        private System.Windows.Forms.Button _buttonLoadFromDisk;
        private System.Windows.Forms.Button _buttonFwUpdate;
        private System.Windows.Forms.TextBox _textBoxLoadFromFile;
        private System.Windows.Forms.ProgressBar _progressBarFwUpdate;
        private System.Windows.Forms.Label _labelNewFirmware;
        private System.Windows.Forms.Label _labelNewFirmwareVersion;
        private System.Windows.Forms.Panel _panelDeviceTypeImg;
        private System.Windows.Forms.Label _labelCurrentFwTitle;
        private System.Windows.Forms.Label _labelCurrentBlVersion;
        private System.Windows.Forms.Label _labelCurrentBlTitle;
        private System.Windows.Forms.Label _labelCurrentFirmware;
        private System.Windows.Forms.Label _labelCurrentFirmwareVersion;
        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.TabPage _tabPageManageFw;
        private System.Windows.Forms.TabPage _tabPageManageParams;
        private System.Windows.Forms.RadioButton _radioButtonLoadFromServer;
        private System.Windows.Forms.RadioButton _radioButtonLoadFromDisk;
        private System.Windows.Forms.Label _labelSelectFirmware;
        private System.Windows.Forms.ListBox _listBoxLoadFromServer;
        private System.Windows.Forms.Label _labelUpdateDevice;
        private System.Windows.Forms.Label _labelSeparator;
        private System.Windows.Forms.Panel _panelAvailableComPorts;
        private System.Windows.Forms.Label _labelAvailableComPorts;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage _tabPageDeviceInfo;
        private System.Windows.Forms.Button _buttonUploadParameters;
        private System.Windows.Forms.Button _buttonDownloadParameters;
        private System.Windows.Forms.TextBox _textBoxUploadParameterFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _labelSaveParameterToFile;
        private System.Windows.Forms.Label _labelLoadParameterFromFile;
        private System.Windows.Forms.Button _buttonSelectParamUploadFile;
        private System.Windows.Forms.ProgressBar _progressBarUploadParams;
        private System.Windows.Forms.TabPage _tabPageReleaseNotes;
        private System.Windows.Forms.TextBox _textBoxReleaseNotes;
        private System.Windows.Forms.ProgressBar _progressBarDownloadParams;
        private System.Windows.Forms.Button _buttonCreateParamDownloadFile;
        private System.Windows.Forms.TextBox _textBoxParamDownloadFile;
    }
}
