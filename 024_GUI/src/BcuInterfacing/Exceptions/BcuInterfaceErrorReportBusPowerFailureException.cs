/*
 * Reports a bus power failure carried in a status report; because it derives from
 * BcuInterfaceErrorReportException, one report-error catch covers it with its sibling report
 * errors.
 */
using System;

namespace BcuInterfacing.Exceptions
{
   public class BcuInterfaceErrorReportBusPowerFailureException : BcuInterfaceErrorReportException
   {
      public BcuInterfaceErrorReportBusPowerFailureException() {}
      public BcuInterfaceErrorReportBusPowerFailureException( string strMessage )
			: base( strMessage ) {}
      /// <summary>
      /// Hands the message and cause to the base type unchanged.
      /// </summary>
      public BcuInterfaceErrorReportBusPowerFailureException( string strMessage, Exception clInnerException )
         : base( strMessage, clInnerException ) {}
   }
}
