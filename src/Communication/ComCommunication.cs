/*
 * Wraps one SerialPort behind a lazily created singleton that keeps the port settings as strings
 * and parses them only when the port is opened. Initialize stores the settings and attaches the
 * receive handler, and OpenPort applies them; WriteData opens the port itself if needed. Reception
 * is polled: the DataReceived handler only sets _readyToRead, and ReadData or ReadParameterData
 * busy-wait on that flag or on buffered bytes until a timeout. They then read what has arrived and call themselves
 * again, keeping the partial text in _msgTemp, until the expected line end appears. Written text
 * and completed ReadData replies go to the file log.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

using UpdateTool.Log;

#endregion


namespace UpdateTool.Communication
{
  ///<summary>
  /// This class contains the serial port service
  /// The class implements the singleton pattern.
  ///</summary>
  public class ComCommunication
  {
    #region Fields
    //Instance fot singleton pattern
    private static ComCommunication _instance = null;

    //Gets or sets the serial baud rate.
    private string _baudRate = string.Empty;
    //Gets or sets the parity-checking protocol.
    private string _parity = string.Empty;
    //Gets or sets the standard number of stopbits per byte.
    private string _stopBits = string.Empty;
    //Gets or sets the standard length of data bits.
    private string _dataBits = string.Empty;
    //Gets or sets the port for communications, such as COM1 
    private string _portName = string.Empty;

    //indicates the transmission type used for over the serial port
    private TransmissionType _transType;

    //Colors for terminal window text
    private Color[] MessageColor = { Color.Blue, Color.Green, Color.Black, Color.Orange, Color.Red };
    //Temp holder for incoming data
    private string _msgTemp = string.Empty;
    /// <summary>
    /// Set from the port's event thread by comPort_DataReceived and cleared by the read methods;
    /// the read methods also stop waiting when bytes are buffered without it.
    /// </summary>
    private bool _readyToRead = false;

    /// <summary>
    /// One port object reused across every open and close; OpenPort overwrites its settings each
    /// time.
    /// </summary>
    private SerialPort comPort = new SerialPort();
    #endregion

    ///<summary>
    /// Enumeration indicating a transmission type
    ///</summary>
    public enum TransmissionType
    {
      /// <summary>
      /// Only stored through CurrentTransmissionType; no method in this class reads it.
      /// </summary>
      Text,
      Hex
    }

    ///<summary>
    /// Enumeration indicating a message type
    ///</summary>
    public enum MessageType
    {
      Incoming,
      Outgoing,
      Normal,
      Warning,
      Error
    }

    #region Properties
    ///<summary>
    /// Provides access to the instance of the singleton
    ///</summary>
    public static ComCommunication Instance
    {
      // Created on first access, then the same instance is returned on every later access.
      get
      {
        if (_instance == null)
        {
          _instance = new ComCommunication();
        }

        return _instance;
      }
    }

    ///<summary>
    /// Gets or sets the serial baud rate.
    ///</summary>
    public string BaudRate
    {
      get { return _baudRate; }
      // Changing this or the other settings has no effect on the port until the next OpenPort.
      set { _baudRate = value; }
    }

    ///<summary>
    /// Gets or sets the parity-checking protocol.
    ///</summary>
    public string Parity
    {
      get { return _parity; }
      set { _parity = value; }
    }

    ///<summary>
    /// Gets or sets the standard number of stopbits per byte.
    ///</summary>
    public string StopBits
    {
      get { return _stopBits; }
      set { _stopBits = value; }
    }

    ///<summary>
    /// Gets or sets the standard length of data bits.
    ///</summary>
    public string DataBits
    {
      get { return _dataBits; }
      set { _dataBits = value; }
    }

    ///<summary>
    /// Gets or sets the port for communications
    /// such as COM1 
    ///</summary>
    public string PortName
    {
      get { return _portName; }
      set { _portName = value; }
    }
    
    /// <summary>
    /// Gets or sets a value indicating the transmission type
    /// that should be used for over the serial port
    /// </summary>
    public TransmissionType CurrentTransmissionType
    {
      get { return _transType; }
      set { _transType = value; }
    }
    #endregion

    #region Public Methods
    ///<summary>
    /// Initializes the Communication manager
    ///</summary>
    public void Initialize(string baud, string par, string sBits, string dBits, string name)
    {
      _baudRate = baud;
      _parity = par;
      _stopBits = sBits;
      _dataBits = dBits;
      _portName = name;
      // ReadData only learns of incoming data through this handler, so Initialize must come before
      // any read.
      comPort.DataReceived +=new SerialDataReceivedEventHandler(comPort_DataReceived);
    }

    ///<summary>
    /// Returns all available COM-Ports from the system.
    ///</summary>
    ///<returns>A list with all available COM-Ports</returns>
    public IList<string> GetAvailableComPorts()
    {
      // Copies the system's port names into a new list, which is empty when no ports exist.
      IList<string> comPortList = new List<string>();

      foreach (string comPortName in SerialPort.GetPortNames())
      {
        comPortList.Add(comPortName);
      }

      return comPortList;
    }
    ///<summary>
    /// Opens the com port
    ///</summary>
    public void OpenPort()
    {
      try
      {
        //Ensure port isn't already open
        if (comPort.IsOpen)
        {
          // Closing first lets the new settings be applied to a port that was already open.
          comPort.Close();
        }

        //Set the port's settings
        comPort.BaudRate = int.Parse(_baudRate);
        // The strings must parse: numbers for baud rate and data bits, and names such as "One" or
        // "None" for StopBits and Parity; otherwise parsing throws, and the catch logs and
        // rethrows.
        comPort.DataBits = int.Parse(_dataBits);
        comPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), _stopBits);
        comPort.Parity = (Parity)Enum.Parse(typeof(Parity), _parity);
        comPort.PortName = _portName;

        //Open the port
        comPort.Open();

        FileLogger.LogMessageToFile("Port opened at " + DateTime.Now.ToString() + "\n");
      }
      catch (Exception ex)
      {
        // The message is logged and the original exception rethrown with its stack intact.
        FileLogger.LogMessageToFile(ex.Message);
        throw;
      }
    }
    ///<summary>
    /// Closes the com port
    ///</summary>
    public void ClosePort()
    {
      comPort.Close();
      // After this, new data no longer sets _readyToRead until Initialize attaches the handler
      // again.
      comPort.DataReceived -= new SerialDataReceivedEventHandler(comPort_DataReceived);
    }
    ///<summary>
    /// Returns the name of an open com port
    ///</summary>
    ///<param name="name">Name of open com port, if any</param>
    ///<returns>True if com port is open, false otherwise</returns>
    public bool ComPortConnected(out string name)
    {
      // Reports the stored PortName field, which matches the port's name once OpenPort has applied
      // it.
      if (comPort.IsOpen)
      {
        name = this.PortName;
        return true;
      }
      else
      {
        name = string.Empty;
        return false;
      }
    }
    ///<summary>
    /// Writes data to a port
    ///</summary>
    ///<param name="msg">The message to transmit</param>
    public void WriteData(string msg)
    {
      try
      {
        // Opens implicitly with whatever settings the port currently holds.
        if (!(comPort.IsOpen)) comPort.Open();

        comPort.Write(msg);

        // Logged only after the write succeeded.
        FileLogger.LogMessageToFile(msg);
      }
      catch (Exception ex)
      {
        // Each CR LF pair becomes the four visible characters \r\n, keeping the error text on one
        // line; the CommunicationException constructor also logs it.
        throw new CommunicationException(Regex.Replace(
          string.Format(System.Globalization.CultureInfo.InvariantCulture, "COM Port write data: {0}: Exception: {1}", msg, ex.Message),
          "\\r\\n", "\\r\\n"));
      }
    }

    ///<summary>
    /// Writes data to the port
    ///</summary>
    ///<param name="data">The byte array message to write to hte port</param>
    public void WriteData(byte[] data)
    {
      try
      {
        if (!(comPort.IsOpen))
          comPort.Open();

        comPort.Write(data, 0, data.Length);

        FileLogger.LogByteArrayToFile(data);
      }
      catch (Exception)
      {
        // Unlike the string overload, failures propagate unchanged, not wrapped in
        // CommunicationException.
        throw;
      }
    }

    ///<summary>
    /// Reads data from the port
    ///</summary>
    ///<returns>The message read as a string from the port</returns>
    public string ReadData(IList<string> cmdList)
    {
      // Wait until an answer from the downloader is present.
      DateTime dtStart = System.DateTime.Now;
      // The timeout is chosen from the last entry of cmdList, so the list needs at least one
      // entry, or indexing throws; e.g. a last entry of Commands.BLE allows 20 s.
      TimeSpan dtTimeout = DefineTimeout(cmdList[cmdList.Count - 1]);
      // Spins without sleeping, blocking the calling thread until the handler sets the flag, bytes
      // are buffered or the time runs out.
      do
      {
        // nothing.
      }
      while (!_readyToRead && comPort.BytesToRead == 0 && ((System.DateTime.Now - dtStart) < dtTimeout));

      // The exception names the last command so the log shows which request got no answer.
      if ((!_readyToRead) && (comPort.BytesToRead == 0))
        throw new System.TimeoutException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Timeout while waiting for an answer of the ctrl. Request: {0}", cmdList[cmdList.Count - 1]));
      if (!comPort.IsOpen)
        throw new CommunicationException("No COM Port is connected !");

      // ReadExisting returns only what is buffered now, which can be part of a reply.
      string inData = comPort.ReadExisting();

      if (_msgTemp != string.Empty)
        inData = _msgTemp + inData;

      // Without a trailing CR LF the text is kept and the method calls itself again, restarting
      // the full timeout each time; e.g. "ab" then "c\r\n" joins to "abc\r\n".
      if (!(inData.EndsWith("\r\n")))
      {
        _readyToRead = false;
        _msgTemp = inData;
        // The inner call logs the whole reply and clears the fields.
        return ReadData(cmdList);
      }

      FileLogger.LogMessageToFile(inData);

      // Clearing both fields leaves no stale flag or fragment for the next command.
      _readyToRead = false;
      _msgTemp = string.Empty;
      return inData;
    }

    ///<summary>
    /// Reads parameter data from the port
    ///</summary>
    ///<returns>The message read as a string from the port</returns>
    public string ReadParameterData()
    {
      // Wait until an answer from the downloader is present.
      DateTime dtStart = System.DateTime.Now;
      // Fixed 1 s, independent of the command sent.
      TimeSpan dtTimeout = System.TimeSpan.FromSeconds(1);
      // The loop also ends when bytes are already buffered, so data that arrived without setting
      // the flag is still read.
      do
      {
        // nothing.
      }
      while (!_readyToRead && comPort.BytesToRead == 0 && ((System.DateTime.Now - dtStart) < dtTimeout));

      // Throws only when neither the flag nor buffered bytes show an answer.
      if ((!_readyToRead) && (comPort.BytesToRead == 0))
        throw new System.TimeoutException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Timeout while waiting for an answer of the device"));
      if (!comPort.IsOpen)
        throw new CommunicationException("No COM Port is connected !");

      string inData = comPort.ReadExisting();

      if (_msgTemp != string.Empty)
        inData = _msgTemp + inData;

      // Parameter replies end with a bare LF, matching Commands.PAR_SEQ, not CR LF.
      if (!(inData.EndsWith("\n")))
      {
        // A single control character (code below 32, such as ENQ's 5) counts as a whole answer, so
        // no line end is awaited.
        if (!(inData.Length == 1 && inData.ToCharArray()[0] < 32))
        {
          _readyToRead = false;
          _msgTemp = inData;
          inData = ReadParameterData();
        }
      }

      _readyToRead = false;
      _msgTemp = string.Empty;
      return inData;
    }
    
    ///<summary>
    /// This method discards the data in the input buffer.
    ///</summary>
    public void DiscardInBuffer()
    {
      try
      {
        // Unread received bytes are dropped; any failure is rethrown as CommunicationException,
        // whose constructor logs it.
        comPort.DiscardInBuffer();
      }
      catch (Exception ex)
      {
        throw new CommunicationException(ex.Message);
      }
    }
    #endregion

    #region Private Methods
    ///<summary>
    /// converts a hexadecimal encoded message into a byte array
    ///</summary>
    ///<param name="msg">hexadecimal encoded message</param>
    ///<returns>a converted byte array</returns>
    private byte[] HexToByte(string msg)
    {
      //remove any space characters form the message
      msg = msg.Replace(" ", "");
      //create a byte array the size of the string length
      //divided by 2
      byte[] comBuffer = new byte[msg.Length / 2];
      //loop through the length of the provided data
      for (int i = 0; i < msg.Length; i += 2)
        //convert each set of 2 characters to a byte
        //and add to the array
        comBuffer[i / 2] = Convert.ToByte(msg.Substring(i, 2), 16);
      //return the array
      return comBuffer;
    }
    
    ///<summary>
    /// Converts a byte into a hexadecimal string.
    ///</summary>
    ///<param name="comByte"> comByte is a byte array to be converted </param>
    ///<returns>
    /// Returns a System.String class. It represents the hexadecimal 
    /// number build by the bytes of the comByte array.
    ///</returns>
    private string ByteToHex(byte[] comByte)
    {
      //create a new StringBuilder object
      StringBuilder builder = new StringBuilder(comByte.Length * 3);

      //loop through each byte in the array
      foreach (byte data in comByte)
        //convert the byte to a string and add to the stringbuilder
        builder.Append(Convert.ToString(data, 16).PadLeft(2, '0').PadRight(3, ' '));

      //return the converted value
      return builder.ToString().ToUpper();
    }
    #endregion

    #region Event Handler
    /// <summary>
    /// Runs on the port's event thread and only raises the flag; the read methods fetch the data.
    /// </summary>
    private void comPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
      _readyToRead = true;
    }
    #endregion

    /// <summary>
    /// Keys are the exact strings sent, line ends included; e.g. Commands.BLE gets 20 s,
    /// "dataStream" 5 s, and BLI or ENQ fall to the 1 s default.
    /// </summary>
    private TimeSpan DefineTimeout(string dataSent)
    {
      switch (dataSent)
      {
        case Commands.BLV:
          return System.TimeSpan.FromMilliseconds(200);
        case Commands.BLE:
          return System.TimeSpan.FromSeconds(20);
        case "dataStream":
          return System.TimeSpan.FromSeconds(5);
        case Commands.PAR_SEQ:
          return System.TimeSpan.FromSeconds(5);
        default:
          return System.TimeSpan.FromSeconds(1);
      }
    }
  }
}
