/*
 * Signals that a protocol entity timed out; it derives directly from BcuInterfaceException and not
 * from the report-error branch.
 */
using System;



namespace BcuInterfacing.Exceptions
{
   /// <summary>
   /// Is thrown if an protocol entity timed out.
   /// </summary>
   public class BcuInterfaceTimeoutProtocolEntityException : BcuInterfaceException
   {
      /// <summary>
      /// A catch of BcuInterfaceErrorReportException misses this exception, while a catch of
      /// BcuInterfaceException still receives it.
      /// </summary>
      public BcuInterfaceTimeoutProtocolEntityException() {}
      public BcuInterfaceTimeoutProtocolEntityException( string strMessage )
			: base( strMessage ) {}
      public BcuInterfaceTimeoutProtocolEntityException( string strMessage, Exception clInnerException )
         : base( strMessage, clInnerException ) {}
   }
}
