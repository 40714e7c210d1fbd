/*
 * Exception for serial-port failures; the message constructor also writes the text to the error
 * log, so the entry exists even if the exception is later caught. The parameterless constructor
 * logs nothing.
 */
#region Using Directives
using System;
using UpdateTool.Log;
#endregion

namespace UpdateTool.Communication
{
  ///<summary>
  /// This class represents a communication exception derived from exception.
  ///</summary>
  public class CommunicationException : Exception
  {
    #region Constructor
    ///<summary> /// 
    /// Default constructor
    ///</summary>
    public CommunicationException()
    {
    }
    ///<summary> /// 
    /// Constructor
    ///</summary>
    ///<param name="message">Containt the description text</param>
    public CommunicationException(string message)
      :
      base(message)
    {
      FileLogger.LogErrorMessageToFile(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Communication ERROR: {0}", message));
    }
    #endregion
  }
}
