/*
 * Wraps a 16-bit reference number in a serializable base class and reserves UInt16.MaxValue for an
 * empty reference. Equality, hashing and the == and != operators all compare the runtime type
 * first and the number second. Two references with the same number but different subclasses are
 * therefore unequal. ToString shows the type name with the number, or a dash when the reference is
 * empty.
 */
using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /***********************************************************************/
    [Serializable]
    public abstract class ResourceRef
    {
        #region fields

        #region internal

        protected UInt16 m_wRef;

        /// <summary>Number of an empty reference</summary>
        public const UInt16 Invalid = UInt16.MaxValue;

        #endregion

        #endregion

        #region constructor/destructor

        #region public

        protected ResourceRef()
        {
            // A parameterless construction yields an empty reference, the same value as Invalid.
            m_wRef = UInt16.MaxValue;
        }

        #endregion

        #region internal

        /// <summary>
        /// Accepts any number, including Invalid, which makes the reference empty.
        /// </summary>
        protected ResourceRef(UInt16 wRef)
        {
            m_wRef = wRef;
        }

        #endregion

        #endregion

        #region properties

        #region public

        public bool IsEmpty => m_wRef == UInt16.MaxValue;

        #endregion

        #endregion

        #region methods

        #region public

        public UInt16 ToUInt16()
        {
            return m_wRef;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return ToUInt16() == ((ResourceRef) obj).ToUInt16();
        }

        /***********************************************************************/
        /// <summary>
        /// Berechnung des Hashcodes
        /// </summary>
        public override int GetHashCode()
        {
            // The type's hash moves into the upper bits and the number is added to the low 16
            // bits, so number 5 adds 5. Bits shifted out are lost, but equal references still hash
            // equal.
            return (GetType().GetHashCode() << 16) + ToUInt16();
        }


        public override string ToString()
        {
            if (m_wRef == UInt16.MaxValue)
            {
                return $"{GetType().Name}(-)";
            }
            return $"{GetType().Name}({m_wRef})";
        }

        #endregion

        #endregion

        #region operators

        #region public

        public static bool operator == (ResourceRef a, ResourceRef b)
        {
            // Handles two nulls and the same instance before any member is read.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            if (a.GetType() != b.GetType())
            {
                return false;
            }
            return a.ToUInt16() == b.ToUInt16();
        }

        public static bool operator != (ResourceRef a, ResourceRef b)
        {
            return !(a == b);
        }
        #endregion

        #endregion
    }
}
