/*
 * Exception thrown while building an image when a table or the parameter space would exceed its
 * limit; FailReason tells which limit was hit.
 */
using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    public class CreateImageException : System.Exception
    {
        public enum Reason
        {
            ExternalGroupAddressOverflow,
            ExternalAssociationOverflow,
            ExternalCommunicationObjectOverflow,
            InternalGroupAddressOverflow,
            InternalAssociationOverflow,
            InternalCommunicationObjectOverflow,
            ParameterSpaceOverflow,
        };

        private Reason m_enReason;

        public CreateImageException(Reason enReason)
        {
            m_enReason = enReason;
        }

        public Reason FailReason
        {
            get { return m_enReason; }
        }
    }
}
