/*
 * Forms the root of the BcuInterfacing exceptions, beneath UserException; the status-report errors
 * and the protocol-entity timeout both derive from it.
 */
using System;

using UserExceptions;



namespace BcuInterfacing.Exceptions
{
   /// <summary>
   /// BcuInterfaceException for BcuInterfacing library.
   /// </summary>
   public class BcuInterfaceException : UserException
   {
      public BcuInterfaceException()   {}
      public BcuInterfaceException( string strMessage )
			: base( strMessage ) {}
      /// <summary>
      /// Forwards the message and cause to UserException unchanged.
      /// </summary>
      public BcuInterfaceException( string strMessage, Exception clInnerException )
         : base( strMessage, clInnerException ) {}
   }
}
