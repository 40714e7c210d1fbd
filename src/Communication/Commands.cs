/*
 * Holds the boot-loader command strings as constants and exposes each through a property that
 * returns the same text. All constants end with CR LF except ENQ, the single control character 5,
 * and PAR_SEQ, which ends with LF only. ComCommunication.DefineTimeout switches on these
 * constants, so their exact text also decides how long a reply is awaited.
 */
#region Using Directives

using System;
using System.Text;

#endregion

namespace UpdateTool.Communication
{
  ///<summary>
  /// This class is responsible for converting the commands
  /// into a string<CR><LF> and a single ENQ for the BootLoader.
  ///</summary>
  public static class Commands
  {
    public const string BLI = "BLI\r\n";
    /// <summary>
    /// Sent as one character with no line end.
    /// </summary>
    public const string ENQ = "\u0005";
    public const string BLV = "BLV\r\n";
    public const string BLD = "BLD\r\n";
    public const string BLE = "BLE\r\n";
    public const string ENX = "ENX\r\n";
    /// <summary>
    /// Ends with LF only; ReadParameterData likewise waits for a bare LF.
    /// </summary>
    public const string PAR_SEQ = "par;\n";
    #region Properties
    ///<summary>
    /// Property contains the string with <CR> + <LF> for getting the BLV-String
    ///</summary>
    public static string BlvCrLfCommand
    {
      get
      {
        // convert to byte array
        byte[] byteArray = Encoding.ASCII.GetBytes(BLV);
        // The ASCII encode and UTF-8 decode return an equal string because every character here is
        // below 128; a non-ASCII character would become '?' in the first step.
        return Encoding.UTF8.GetString(byteArray);                
      }
    }
    ///<summary>
    /// Property contains the string with <CR> + <LF> for getting the BLI-String
    ///</summary>
    public static string BliCrLfCommand
    {
      get
      {
        // convert to byte array
        byte[] byteArray = Encoding.ASCII.GetBytes(BLI);
        return Encoding.UTF8.GetString(byteArray);
      }
    }
    ///<summary>
    /// Property contains the single ENQ for the BootLoader
    ///</summary>
    public static string EnqCommand
    {
      get
      {
        // convert to byte array
        byte[] byteArray = Encoding.ASCII.GetBytes(ENQ);
        return Encoding.UTF8.GetString(byteArray);
      }
    }
    ///<summary>
    /// Property contains the string with <CR> + <LF> for getting the BLE-String
    ///</summary>
    public static string BleCrLfCommand
    {
      get
      {
        // convert to byte array
        byte[] byteArray = Encoding.ASCII.GetBytes(BLE);
        return Encoding.UTF8.GetString(byteArray);
      }
    }
    ///<summary>
    /// Property contains the string with <CR> + <LF> for getting the BLD-String
    ///</summary>
    public static string BldCrLfCommand
    {
      get
      {
        // convert to byte array
        byte[] byteArray = Encoding.ASCII.GetBytes(BLD);
        return Encoding.UTF8.GetString(byteArray);
      }
    }
    ///<summary>
    /// Property contains the string with <CR> + <LF> for getting the ENX-String
    ///</summary>
    public static string EnxCrLfCommand
    {
      get
      {
        // convert to byte array
        byte[] byteArray = Encoding.ASCII.GetBytes(ENX);
        return Encoding.UTF8.GetString(byteArray);
      }
    }

    /// <summary>
    /// The same round trip as the other properties, applied to the parameter sequence.
    /// </summary>
    public static string ParCommand
    {
      get
      {
        byte[] byteArray = Encoding.ASCII.GetBytes(PAR_SEQ);
        return Encoding.UTF8.GetString(byteArray);
      }
    }
    #endregion
  }
}
