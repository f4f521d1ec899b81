/*
 * Reports a status-report error about an invalid application id; a catch of
 * BcuInterfaceErrorReportException also catches it, since it derives from that type.
 */
using System;

namespace BcuInterfacing.Exceptions
{
   public class BcuInterfaceErrorReportApplicationIdInvalidException : BcuInterfaceErrorReportException
   {
      public BcuInterfaceErrorReportApplicationIdInvalidException() {}
      public BcuInterfaceErrorReportApplicationIdInvalidException( string strMessage )
			: base( strMessage ) {}
      /// <summary>
      /// Forwards the message and cause to the report-error base unchanged.
      /// </summary>
      public BcuInterfaceErrorReportApplicationIdInvalidException( string strMessage, Exception clInnerException )
         : base( strMessage, clInnerException ) {}
   }
}
