/*
 * Singleton front for ComCommunication that forwards initialization, opening and connection checks
 * to the ComCommunication singleton and owns a command list. Initialize must run before CmdList is
 * used, since the list is created there; later calls clear it rather than replacing it, so
 * references handed out earlier stay valid. SetUnexpectedResponseMessage builds a one-line error
 * text for replies that do not match a request.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

#endregion

namespace UpdateTool.Communication
{
  /// <summary>
  /// This class implements the communication manager.
  /// The class is implemented with the singelton pattern.
  /// </summary>
  public class CommunicationManager
  {
    #region Fields
    // Instance fot singleton pattern
    private static CommunicationManager _instance = null;
    /// <summary>
    /// Stays null until the first Initialize.
    /// </summary>
    private IList<string> _cmdList;
    #endregion

    #region Constructor
    /// <summary>
    /// The comunication constructor
    /// </summary>
    public CommunicationManager()
    {
    }
    #endregion

    #region Properties
    ///<summary>
    /// Provides access to the instance of the singleton
    /// This implementation includes a check to create the
    /// instance if it does not already exist
    ///</summary>
    ///<returns>A single instance of the communication manager class</returns>
    public static CommunicationManager Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new CommunicationManager();
        }
        return _instance;
      }
    }

    /// <summary>
    /// return the ComCommunication object
    /// </summary>
    public ComCommunication ComCommunication
    {
      // Every access returns the process-wide ComCommunication instance, the same port object
      // other callers use.
      get { return ComCommunication.Instance; }
    }

    public IList<string> CmdList
    {
      get { return _cmdList; }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// This function initialise the Baud rate, the parity, 
    /// the number of data bits, the number of stops bits on the communication
    /// and the com port name
    /// </summary>
    public void Initialize(string baud, string par, string sBits, string dBits, string ComPortName)
    {
      // Clearing, not replacing, keeps any holder of CmdList pointed at the live list.
      if (_cmdList == null)
      {
        _cmdList = new List<string>();
      }
      else
      {
        _cmdList.Clear();
      }
        
      ComCommunication.Initialize(baud, par, sBits, dBits, ComPortName);
    }
    /// <summary>
    /// This function open the comm port for use
    /// </summary>
    public void OpenPort()
    {
      ComCommunication.OpenPort();
    }
    /// <summary>
    /// This function return if the com port is connected
    /// </summary>
    public bool ComPortConnected(out string name)
    {
      return ComCommunication.ComPortConnected(out name);
    }

    ///<summary>
    /// Sets the unexpected response message for the case 
    /// of an unexpected response within the SW-Download
    ///</summary>
    public string SetUnexpectedResponseMessage(string request, string response)
    {
      // Each CR LF becomes the visible text \r\n; e.g. request "BLV\r\n" and response "xyz\r\n"
      // give: Unexpected response: 'xyz\r\n' on request: 'BLV\r\n'. A null argument makes
      // Regex.Replace throw.
      request = Regex.Replace(request, "\\r\\n", "\\r\\n");
      response = Regex.Replace(response, "\\r\\n", "\\r\\n");
      // The response ({1}) comes first in the text although it is the second argument.
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unexpected response: '{1}' on request: '{0}'", request, response);
    }
    #endregion
  }
}
