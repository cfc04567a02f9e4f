/*
 * Defines the program's error codes and maps them to fixed English messages. Marker members bound
 * two ranges: ordinary errors run from FirstError (1) to LastError (8), and fatal errors run from
 * FirstFatalError (9) to LastFatalError (20). A code can be classed by comparing it with these
 * bounds.
 */
using System;

namespace cct900
{
  public class k_SiteCashErrors
  { 
    public enum e_Error
		{
      NoError             = 0,			
      FirstError          = 1,			
      /// <summary>
      /// Shares value 1 with FirstError, so the UnknownError case also matches FirstError.
      /// </summary>
      UnknownError        = FirstError,
      ReceiveTimeout      = 2,			  
      SendTimeout         = 3,				
      ReceivedInvalidData = 4,	
      NotSupported        = 5,		
      InvalidArgument     = 6,	
      FraudDetected       = 7,	
      LastError           = 8,   
			
			// fatal errors
      FirstFatalError     = 9,
      /// <summary>
      /// Shares value 9 with FirstFatalError, so the UnknownFatalError case also matches that
      /// marker.
      /// </summary>
      UnknownFatalError   = FirstFatalError,
      CannotOpenCOMPort   = 10,
      CannotInitDevice    = 11,
      DeviceNotInitialized= 12,
      DeviceNotConnected  = 13,
      HardwareFailure     = 14,
      COMPortNotOpen      = 15,
      DeviceIsJammed      = 16, 
      StackerIsFull       = 17, 
      ErrorInConfiguration= 18,
      PowerLost           = 19,
      LastFatalError      = 20

    };

    /// <summary>
    /// The messages are built in, not read through k_ResourceManager.
    /// </summary>
    public static String GetErrorString(e_Error ae_ErrorCode)
    {
      switch (ae_ErrorCode)
      {
        case e_Error.NoError             : return "No Error";
        case e_Error.UnknownError        : return "unknown error";
        case e_Error.ReceiveTimeout      : return "Timeout while waiting for data";
        case e_Error.SendTimeout         : return "Timeout while sending data";
        case e_Error.ReceivedInvalidData : return "Received invalid data";
        case e_Error.NotSupported        : return "Function is not supported by the device or protocol";
        case e_Error.InvalidArgument     : return "Invalid argument";
        case e_Error.UnknownFatalError   : return "unknown fatal error";
        case e_Error.CannotOpenCOMPort   : return "Cannot open COM-Port";
        case e_Error.CannotInitDevice    : return "Cannot initialize Device";
        case e_Error.DeviceNotInitialized: return "Device is not initialized";
        case e_Error.DeviceNotConnected  : return "Device is not connected";
        case e_Error.HardwareFailure     : return "Hardware failure";
        case e_Error.COMPortNotOpen      : return "COM port is not open";
        case e_Error.StackerIsFull       : return "Stacker is full";
        case e_Error.DeviceIsJammed      : return "Device is jammed";
        case e_Error.PowerLost           : return "Power lost";
        // Codes without a case fall through to here. This covers FraudDetected,
        // ErrorInConfiguration, LastError, LastFatalError and any other cast integer, so 7 gives
        // "Unknown Errorcode: 7".
        default: return String.Format("Unknown Errorcode: {0}", (Int32) ae_ErrorCode);
      }
    }
  }
}
