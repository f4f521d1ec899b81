/*
 * Defines the exception that table management throws, for example when a communication object data
 * type has no known size; each constructor passes its arguments to the matching UserException
 * constructor.
 */
using UserExceptions;

namespace TableManagement.Exceptions
{
    /// <summary>
    /// die Basisklasse für TableManager Exceptions
    /// </summary>
    public class TableManagerException : UserException
    {
        public TableManagerException()
            : base()
        {
        }

        public TableManagerException(string strMessage)
            : base(strMessage)
        {
        }

        public TableManagerException(string strMessage, System.Exception clInnerException)
            : base(strMessage, clInnerException)
        {
        }
    }
}
