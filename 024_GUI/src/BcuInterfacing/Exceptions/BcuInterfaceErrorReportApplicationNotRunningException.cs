/*
 * Reports a status-report error saying the application is not running; it derives from
 * BcuInterfaceErrorReportException, so a general report-error handler also receives it.
 */
using System;

namespace BcuInterfacing.Exceptions
{
   public class BcuInterfaceErrorReportApplicationNotRunningException : BcuInterfaceErrorReportException
   {
      public BcuInterfaceErrorReportApplicationNotRunningException() {}
      public BcuInterfaceErrorReportApplicationNotRunningException( string strMessage )
			: base( strMessage ) {}
      /// <summary>
      /// Keeps the underlying exception as the inner exception through the base constructor.
      /// </summary>
      public BcuInterfaceErrorReportApplicationNotRunningException( string strMessage, Exception clInnerException )
         : base( strMessage, clInnerException ) {}
   }
}
