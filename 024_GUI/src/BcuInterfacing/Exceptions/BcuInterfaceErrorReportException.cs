/*
 * Groups the errors carried in BCU status reports: the application-id, not-running and bus-power
 * exceptions derive from it, so one catch handles all three.
 */
using System;



namespace BcuInterfacing.Exceptions
{
   /// <summary>
   /// BCU error transmitted in status report
   /// </summary>
   public class BcuInterfaceErrorReportException : BcuInterfaceException
   {
      public BcuInterfaceErrorReportException() {}
      public BcuInterfaceErrorReportException( string strMessage )
			: base( strMessage ) {}
      /// <summary>
      /// The message and inner exception reach UserException through BcuInterfaceException.
      /// </summary>
      public BcuInterfaceErrorReportException( string strMessage, Exception clInnerException )
         : base( strMessage, clInnerException ) {}
   }
}
