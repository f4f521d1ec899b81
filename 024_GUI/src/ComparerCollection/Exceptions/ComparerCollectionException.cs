using System;
using UserExceptions;

namespace ComparerCollection.Exceptions
{
	/// <summary>
	/// Exception class for the comparer collection.
	/// </summary>
	public class ComparerCollectionException : UserException
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ComparerCollectionException()
			: base()
		{
		}
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strMessage">The exception message to display to the user.</param>
		public ComparerCollectionException( string strMessage )
			: base( strMessage )
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="strMessage">The exception message to display to the user.</param>
		/// <param name="clInnerException">The underlying exception which was thrown.</param>
		public ComparerCollectionException( string strMessage, Exception clInnerException )
			: base( strMessage, clInnerException )
		{
		}
	}
}
