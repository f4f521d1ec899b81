/*
 * Gives the asynchronous-support code its own exception type, derived from UserException, so
 * callers can catch its failures apart from those of other libraries.
 */
using System;

using UserExceptions;



namespace AsynchronousSupporting.Exceptions
{
   /// <summary>
   /// AsynchronousSupportException for AsynchronousSupporting library.
   /// </summary>
   public class AsynchronousSupportException : UserException
   {
      public AsynchronousSupportException()
      {
      }



      public AsynchronousSupportException(string strMessage)
			: base(strMessage)
      {
      }



      /// <summary>
      /// Passes the message and the causing exception to UserException unchanged.
      /// </summary>
      public AsynchronousSupportException(string strMessage, Exception clInnerException)
         : base(strMessage, clInnerException)
      {
      }
   }
}
