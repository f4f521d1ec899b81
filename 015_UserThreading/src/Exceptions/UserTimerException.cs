using System;
using UserExceptions;

namespace UserThreading.Exceptions
{
  /// <summary>
  /// User Timer Exception.
  /// </summary>
  public class UserTimerException: UserException
  {
    #region Constructors.

    /// <summary>
    /// Initializes a new instance of the UserTimerException class.
    /// </summary>
    public UserTimerException()
    {
    }

    /// <summary>
    /// Initializes a new instance of the UserTimerException class with a specified error message.
    /// </summary>
    /// <param name="strMessage">
    /// The error message that explains the reason for the exception.
    /// </param>
    public UserTimerException(string strMessage): base(strMessage)
    {
    }

    /// <summary>
    /// Initializes a new instance of the UserTimerException class with a 
    /// specified error message and a reference to the inner exception 
    /// that is the cause of this exception.
    /// </summary>
    /// <param name="strMessage">
    /// The error message that explains the reason for the exception.
    /// </param>
    /// <param name="clInnerException">
    /// The exception that is the cause of the current exception. If the 
    /// innerException parameter is not a null reference, the current 
    /// exception is raised in a catch block that handles the inner exception.
    /// </param>
    public UserTimerException(string strMessage, Exception clInnerException): base(strMessage, clInnerException)
    {
    }
    #endregion
  }
}
