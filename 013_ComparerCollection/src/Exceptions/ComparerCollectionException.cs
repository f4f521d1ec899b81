/*
 * Exception thrown by the comparers in this namespace. It derives from UserException, and each
 * constructor forwards its message and inner exception to the base.
 */
using System;
using UserExceptions;

namespace ComparerCollection.Exceptions
{
	public class ComparerCollectionException : UserException
		{
		public ComparerCollectionException() :
			base()
			{
			}

		public ComparerCollectionException(string strMessage) :
			base(strMessage)
			{
			}

		public ComparerCollectionException(string strMessage, Exception clInnerException) :
			base(strMessage, clInnerException)
			{
			}
		}
}
