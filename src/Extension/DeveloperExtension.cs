/*
 * A Windows Forms dialog for picking a COM port and sending single boot-loader commands, showing
 * each reply string in the result box. The constructor builds the controls, fills the port list
 * from FirmwareDownloadControl and creates one empty command list. Every command handler passes
 * that list to CommunicationControl and replaces the result box text with the returned string; the
 * download handler also passes the path chosen in the file dialog. The connect button hands the
 * selected port name to FirmwareDownloadControl.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UpdateTool.Log;
#endregion


namespace UpdateTool.Extension
{
  ///<summary>
  /// This class contains possible commands that work on
  /// the command set test (extention)
  ///</summary>
  public class DeveloperExtension : Form
  {
    #region Fields
    /// <summary>
    /// The same list instance goes to every command call, so anything a call adds to it is still
    /// there for the next command while the dialog lives.
    /// </summary>
    private IList<string> _cmdList;

    private IContainer components = null;
    private GroupBox _groupBoxCommands;
    private Button _buttonBleCommand;
    private Button _buttonEnxCommand;
    private Button _buttonBldCommand;
    private Button _buttonEnqCommand;
    private Button _buttonBliCommand;
    private Button _buttonBlvCommand;
    private TextBox _textBoxFilePath;
    private GroupBox _groupBoxComPorts;
    private Button _buttonConnectComPort;
    private ComboBox _comboBoxComPorts;
    private GroupBox _groupBoxCtrlResult;
    private RichTextBox _richTextBoxCtrlResult;
    private Label _labelBaudrate;
    private ComboBox _comboBoxBaudrate;
    #endregion

    #region Constructor
    ///<summary>  /// 
    /// Constructor
    ///</summary>  ///
    public DeveloperExtension()
    {
      // Must run before SetAvailableComPorts, which fills combo boxes that InitializeComponent
      // creates.
      InitializeComponent();
      SetAvailableComPorts();
      _cmdList = new List<string>();
    }
    #endregion

    #region Event Handler
    private void _buttonBlvCommand_Click(object sender, EventArgs e)
    {
      _richTextBoxCtrlResult.Text = this.CommunicationControl.StartBlvCrLfCommand(_cmdList);
    }

    private void _buttonBliCommand_Click(object sender, EventArgs e)
    {
      _richTextBoxCtrlResult.Text = this.CommunicationControl.StartBliCrLfCommand(_cmdList);
    }

    private void _buttonEnqCommand_Click(object sender, EventArgs e)
    {
      _richTextBoxCtrlResult.Text = this.CommunicationControl.StartEnqCrLfCommand(_cmdList);
    }

    private void _buttonBleCommand_Click(object sender, EventArgs e)
    {
      _richTextBoxCtrlResult.Text = this.CommunicationControl.StartBleCrLfCommand(_cmdList);
    }

    private void _buttonBldCommand_Click(object sender, EventArgs e)
    {
      // The path box text is passed as it stands; until a file is picked it still holds the prompt
      // text set in InitializeComponent.
      _richTextBoxCtrlResult.Text = this.CommunicationControl.StartBldCrLfCommand(_cmdList, _textBoxFilePath.Text);
    }

    private void _buttonEnxCommand_Click(object sender, EventArgs e)
    {
      _richTextBoxCtrlResult.Text = this.CommunicationControl.StartEnxCrLfCommand(_cmdList);
    }

    private void _textBoxFilePath_MouseClick(object sender, MouseEventArgs e)
    {
      // A new picker opens on every click into the path box; cancelling leaves the previous path
      // unchanged.
      using (OpenFileDialog dlg = new OpenFileDialog())
      {
        dlg.Filter = "Motorola hex files|*.s19";
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          _textBoxFilePath.Text = dlg.FileName;
        }
      }
    }
    #endregion

    #region Private Methods
    private void SetAvailableComPorts()
    {
      foreach (string port in this.FirmwareDownloadControl.GetAvailableComPorts())
      {
        _comboBoxComPorts.Items.Add(port);
      }
      // The first port is selected only when at least one exists; with no ports nothing is
      // selected, and connect then returns at once.
      if (_comboBoxComPorts.Items.Count > 0)
      {
        _comboBoxComPorts.SelectedItem = _comboBoxComPorts.Items[0];
      }
      // The baud list is filled in InitializeComponent, so index 0 ("9600") exists here.
      _comboBoxBaudrate.SelectedItem = _comboBoxBaudrate.Items[0];
    }
    #endregion

    private void _buttonConnectComPort_Click(object sender, EventArgs e)
    {
      // With no port selected, nothing reaches FirmwareDownloadControl.
      if (_comboBoxComPorts.SelectedItem == null)
      {
        return;
      }
      this.FirmwareDownloadControl.ConnectComPort(_comboBoxComPorts.SelectedItem.ToString());
    }

    #region Properties
    /// <summary>
    /// Both properties fetch the shared Instance on every access instead of holding a reference.
    /// </summary>
    private FirmwareDownloadControl FirmwareDownloadControl
    {
      get { return UpdateTool.FirmwareDownloadControl.Instance; }
    }
    private CommunicationControl CommunicationControl
    {
      get { return UpdateTool.Extension.CommunicationControl.Instance; }
    }
    #endregion

    #region Designer
    /// <summary>
    /// Designer pattern: owned components are released only on an explicit dispose, not from a
    /// finalizer.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this._groupBoxCommands = new GroupBox();
      this._groupBoxCtrlResult = new GroupBox();
      this._richTextBoxCtrlResult = new RichTextBox();
      this._textBoxFilePath = new TextBox();
      this._buttonBleCommand = new Button();
      this._buttonEnxCommand = new Button();
      this._buttonBldCommand = new Button();
      this._buttonEnqCommand = new Button();
      this._buttonBliCommand = new Button();
      this._buttonBlvCommand = new Button();
      this._groupBoxComPorts = new GroupBox();
      this._buttonConnectComPort = new Button();
      this._comboBoxComPorts = new ComboBox();
      this._labelBaudrate = new Label();
      this._comboBoxBaudrate = new ComboBox();
      this._groupBoxCommands.SuspendLayout();
      this._groupBoxCtrlResult.SuspendLayout();
      this._groupBoxComPorts.SuspendLayout();
      this.SuspendLayout();
      // 
      // _groupBoxCommands
      // 
      this._groupBoxCommands.Controls.Add(this._groupBoxCtrlResult);
      this._groupBoxCommands.Controls.Add(this._textBoxFilePath);
      this._groupBoxCommands.Controls.Add(this._buttonBleCommand);
      this._groupBoxCommands.Controls.Add(this._buttonEnxCommand);
      this._groupBoxCommands.Controls.Add(this._buttonBldCommand);
      this._groupBoxCommands.Controls.Add(this._buttonEnqCommand);
      this._groupBoxCommands.Controls.Add(this._buttonBliCommand);
      this._groupBoxCommands.Controls.Add(this._buttonBlvCommand);
      this._groupBoxCommands.Location = new Point(12, 102);
      this._groupBoxCommands.Name = "_groupBoxCommands";
      this._groupBoxCommands.Size = new Size(302, 250);
      this._groupBoxCommands.TabIndex = 7;
      this._groupBoxCommands.TabStop = false;
      this._groupBoxCommands.Text = "Commands";
      // 
      // _groupBoxCtrlResult
      // 
      this._groupBoxCtrlResult.Controls.Add(this._richTextBoxCtrlResult);
      this._groupBoxCtrlResult.Location = new Point(7, 116);
      this._groupBoxCtrlResult.Name = "_groupBoxCtrlResult";
      this._groupBoxCtrlResult.Size = new Size(289, 123);
      this._groupBoxCtrlResult.TabIndex = 8;
      this._groupBoxCtrlResult.TabStop = false;
      this._groupBoxCtrlResult.Text = "Controller Result";
      // 
      // _richTextBoxCtrlResult
      // 
      this._richTextBoxCtrlResult.Location = new Point(7, 20);
      this._richTextBoxCtrlResult.Name = "_richTextBoxCtrlResult";
      this._richTextBoxCtrlResult.Size = new Size(275, 95);
      this._richTextBoxCtrlResult.TabIndex = 0;
      this._richTextBoxCtrlResult.Text = "";
      // 
      // _textBoxFilePath
      // 
      this._textBoxFilePath.Location = new Point(104, 50);
      this._textBoxFilePath.Name = "_textBoxFilePath";
      this._textBoxFilePath.Size = new Size(89, 20);
      this._textBoxFilePath.TabIndex = 6;
      this._textBoxFilePath.Text = "select file path ...";
      this._textBoxFilePath.MouseClick += new MouseEventHandler(this._textBoxFilePath_MouseClick);
      // 
      // _buttonBleCommand
      // 
      this._buttonBleCommand.Location = new Point(103, 20);
      this._buttonBleCommand.Name = "_buttonBleCommand";
      this._buttonBleCommand.Size = new Size(90, 23);
      this._buttonBleCommand.TabIndex = 5;
      this._buttonBleCommand.Text = "BLE<CR><LF>";
      this._buttonBleCommand.UseVisualStyleBackColor = true;
      this._buttonBleCommand.Click += new EventHandler(this._buttonBleCommand_Click);
      // 
      // _buttonEnxCommand
      // 
      this._buttonEnxCommand.Location = new Point(104, 77);
      this._buttonEnxCommand.Name = "_buttonEnxCommand";
      this._buttonEnxCommand.Size = new Size(90, 23);
      this._buttonEnxCommand.TabIndex = 4;
      this._buttonEnxCommand.Text = "ENX<CR><LF>";
      this._buttonEnxCommand.UseVisualStyleBackColor = true;
      this._buttonEnxCommand.Click += new EventHandler(this._buttonEnxCommand_Click);
      // 
      // _buttonBldCommand
      // 
      this._buttonBldCommand.Location = new Point(199, 49);
      this._buttonBldCommand.Name = "_buttonBldCommand";
      this._buttonBldCommand.Size = new Size(90, 23);
      this._buttonBldCommand.TabIndex = 3;
      this._buttonBldCommand.Text = "BLD<CR><LF>";
      this._buttonBldCommand.UseVisualStyleBackColor = true;
      this._buttonBldCommand.Click += new EventHandler(this._buttonBldCommand_Click);
      // 
      // _buttonEnqCommand
      // 
      this._buttonEnqCommand.Location = new Point(7, 77);
      this._buttonEnqCommand.Name = "_buttonEnqCommand";
      this._buttonEnqCommand.Size = new Size(90, 23);
      this._buttonEnqCommand.TabIndex = 2;
      this._buttonEnqCommand.Text = "ENQ<CR><LF>";
      this._buttonEnqCommand.UseVisualStyleBackColor = true;
      this._buttonEnqCommand.Click += new EventHandler(this._buttonEnqCommand_Click);
      // 
      // _buttonBliCommand
      // 
      this._buttonBliCommand.Location = new Point(7, 49);
      this._buttonBliCommand.Name = "_buttonBliCommand";
      this._buttonBliCommand.Size = new Size(90, 23);
      this._buttonBliCommand.TabIndex = 1;
      this._buttonBliCommand.Text = "BLI<CR><LF>";
      this._buttonBliCommand.UseVisualStyleBackColor = true;
      this._buttonBliCommand.Click += new EventHandler(this._buttonBliCommand_Click);
      // 
      // _buttonBlvCommand
      // 
      this._buttonBlvCommand.Location = new Point(7, 20);
      this._buttonBlvCommand.Name = "_buttonBlvCommand";
      this._buttonBlvCommand.Size = new Size(90, 23);
      this._buttonBlvCommand.TabIndex = 0;
      this._buttonBlvCommand.Text = "BLV<CR><LF>";
      this._buttonBlvCommand.UseVisualStyleBackColor = true;
      this._buttonBlvCommand.Click += new EventHandler(this._buttonBlvCommand_Click);
      // 
      // _groupBoxComPorts
      // 
      this._groupBoxComPorts.Controls.Add(this._labelBaudrate);
      this._groupBoxComPorts.Controls.Add(this._comboBoxBaudrate);
      this._groupBoxComPorts.Controls.Add(this._buttonConnectComPort);
      this._groupBoxComPorts.Controls.Add(this._comboBoxComPorts);
      this._groupBoxComPorts.Location = new Point(12, 2);
      this._groupBoxComPorts.Name = "_groupBoxComPorts";
      this._groupBoxComPorts.Size = new Size(172, 94);
      this._groupBoxComPorts.TabIndex = 7;
      this._groupBoxComPorts.TabStop = false;
      this._groupBoxComPorts.Text = "Verfügbare COM Ports";
      // 
      // _buttonConnectComPort
      // 
      this._buttonConnectComPort.Location = new Point(79, 50);
      this._buttonConnectComPort.Name = "_buttonConnectComPort";
      this._buttonConnectComPort.Size = new Size(75, 23);
      this._buttonConnectComPort.TabIndex = 1;
      this._buttonConnectComPort.Text = "connect";
      this._buttonConnectComPort.UseVisualStyleBackColor = true;
      this._buttonConnectComPort.Click += new EventHandler(this._buttonConnectComPort_Click);
      // 
      // _comboBoxComPorts
      // 
      this._comboBoxComPorts.FormattingEnabled = true;
      this._comboBoxComPorts.Location = new Point(6, 52);
      this._comboBoxComPorts.Name = "_comboBoxComPorts";
      this._comboBoxComPorts.Size = new Size(60, 21);
      this._comboBoxComPorts.TabIndex = 0;
      // 
      // _labelBaudrate
      // 
      this._labelBaudrate.AutoSize = true;
      this._labelBaudrate.Location = new Point(76, 22);
      this._labelBaudrate.Name = "_labelBaudrate";
      this._labelBaudrate.Size = new Size(50, 13);
      this._labelBaudrate.TabIndex = 22;
      this._labelBaudrate.Text = "Baudrate";
      // 
      // _comboBoxBaudrate
      // 
      this._comboBoxBaudrate.FormattingEnabled = true;
      this._comboBoxBaudrate.Items.AddRange(new object[] {
        "9600",
        "19200",
        "38400",
        "57600",
        "115200"});
      this._comboBoxBaudrate.Location = new Point(6, 19);
      this._comboBoxBaudrate.Name = "_comboBoxBaudrate";
      this._comboBoxBaudrate.Size = new Size(60, 21);
      this._comboBoxBaudrate.TabIndex = 21;
      // 
      // DeveloperExtension
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new Size(374, 404);
      this.Controls.Add(this._groupBoxComPorts);
      this.Controls.Add(this._groupBoxCommands);
      this.Name = "DeveloperExtension";
      this.Text = "DeveloperExtension";
      this._groupBoxCommands.ResumeLayout(false);
      this._groupBoxCommands.PerformLayout();
      this._groupBoxCtrlResult.ResumeLayout(false);
      this._groupBoxComPorts.ResumeLayout(false);
      this._groupBoxComPorts.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
