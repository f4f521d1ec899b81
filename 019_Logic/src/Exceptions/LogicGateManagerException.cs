/*
 * Defines the exception type the logic gate manager throws and wraps around lower failures,
 * passing each of its three constructor forms to its base.
 */
namespace Logic.Exceptions
{
    using UserExceptions;

    public class LogicGateManagerException : UserException
    {
        public LogicGateManagerException()
            : base()
        { }

        public LogicGateManagerException(string strMessage)
            : base(strMessage)
        { }

        public LogicGateManagerException(string strMessage, System.Exception clInnerException)
            : base(strMessage, clInnerException)
        { }
    }
}
