using System;
using System.Text;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Exception type for LoadImage()
    /// </summary>
    public class LoadImageException : Exception
    {
        /// <summary>
        /// Reason for throwing this exception
        /// </summary>
        public enum Reason
        {
            /// <summary>First parameter in memory is not a start-indicator</summary>
            MissingStartIndicator,
            /// <summary>Unknown parameter found</summary>
            UnknownParamDesc,
            /// <summary>Version number is less than expected (and not compatible)</summary>
            UnknownVersionLow,
            /// <summary>Version number is larger than expected (and not compatible)</summary>
            UnknownVersionHigh,
            /// <summary>Size of parameter not as expected</summary>
            UnexpectedSize,
            /// <summary>Type of parameter not as expected</summary>
            UnexpectedParamDesc,
            /// <summary>Different manufacturer of image detected</summary>
            DifferentManufacturer,
            /// <summary>The image belongs to another application program</summary>
            UnknownApplicationProgramNumber,
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public LoadImageException(ParamDesc enParamDesc, Reason enReason, object data)
        {
            // The data depends on the reason: a byte count for UnexpectedSize, a combined version
            // for the version reasons, and a two-byte array for DifferentManufacturer.
            m_enParamDesc = enParamDesc;
            m_enReason = enReason;
            m_data = data;
        }

        /// <summary>
        /// Properties
        /// </summary>
        public ParamDesc ParamDesc { get { return m_enParamDesc; } }

        /// <summary>
        /// Failure reason
        /// </summary>
        public Reason FailReason { get { return m_enReason; } }

        /// <summary>
        /// Problem data
        /// </summary>
        public object Data { get { return m_data; } }

        /// <summary>
        /// Detailed information message
        /// </summary>
        public override string Message
        {
            get
            {
                switch (this.FailReason)
                {
                    // Every reason without its own case, including UnexpectedSize, shows the same
                    // generic text without the data.
                    default:
                        return ResFactory.ResourceManager.GetString("Message_LoadImageException_Generic");
                    case Reason.UnknownVersionLow:
                        {
                            // Data holds the combined version word. It is split into its high and
                            // low bytes to display it as main.sub next to the minimum supported
                            // version.
                            UInt16 wInvalidVersion = Convert.ToUInt16(this.Data);
                            return string.Format(
                                ResFactory.ResourceManager.GetString("Message_LoadImageException_UnknownVersionLow"),
                                wInvalidVersion >> 8, wInvalidVersion & 0xff,
                                Root.ImageMinVersion >> 8, Root.ImageMinVersion & 0xff);
                        }
                    case Reason.UnknownVersionHigh:
                        {
                            UInt16 wInvalidVersion = Convert.ToUInt16(this.Data);
                            return string.Format(
                                ResFactory.ResourceManager.GetString("Message_LoadImageException_UnknownVersionHigh"),
                                wInvalidVersion >> 8, wInvalidVersion & 0xff,
                                Root.ImageVersion >> 8, Root.ImageVersion & 0xff);
                        }
                    case Reason.DifferentManufacturer:
                        // Data must be a byte[] of at least 2 entries. Each known code is shown by
                        // name and any other code as its number.
                        byte[] abManufacturers = (byte[]) Data;
                        string[] sdwManufacturers = new string[2];
                        for (int i = 0; i < 2; i++)
                        {
                            if (abManufacturers[i] == 30) sdwManufacturers[i] = "Ixlavik";
                            else if (abManufacturers[i] == 12) sdwManufacturers[i] = "Briritor";
                            else if (abManufacturers[i] == 100) sdwManufacturers[i] = "Zallanex";
                            else sdwManufacturers[i] = abManufacturers[i].ToString();
                        }

                        return string.Format(ResFactory.ResourceManager.GetString("Message_LoadImageException_DifferentManufacturer"), sdwManufacturers[0], sdwManufacturers[1]);
                }
            }
        }

        //--------------------------------------------------------------------------------------------
        #region Internal state
        /// <summary>
        /// Parameter id
        /// </summary>
        private ParamDesc m_enParamDesc;

        /// <summary>
        /// Failure reason
        /// </summary>
        private Reason m_enReason;

        /// <summary>
        /// Problem data (like: size others than expected)
        /// </summary>
        private object m_data;
        #endregion
    }
}
