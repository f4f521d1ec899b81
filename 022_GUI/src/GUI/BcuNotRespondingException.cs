/*
 * Declares an exception type, derived from UserException, whose only constructor takes no
 * arguments and sets nothing of its own.
 */
using UserExceptions;

namespace GUI
{
	class BcuNotRespondingException : UserException
	{
		public BcuNotRespondingException()
		{
		}
	}
}
