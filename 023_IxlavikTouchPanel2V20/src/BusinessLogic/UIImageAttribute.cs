/*
 * An attribute for classes that carries one image index, either a UI element index or a
 * group-address index, depending on which constructor is used.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    #region

    using System;

    #endregion

    [AttributeUsage(AttributeTargets.Class)]
    public class UIImageAttribute : Attribute
    {
        UIGroupAddressImageIndex m_enGroupAddressImageIndex;
        UIElementImageIndex m_enElementImageIndex;
        /// <summary>
        /// Each constructor sets only its own field, so the other property keeps its type's default
        /// value.
        /// </summary>
        public UIImageAttribute(UIElementImageIndex enImageIndex)
        {
            m_enElementImageIndex = enImageIndex;
        }

        public UIImageAttribute(UIGroupAddressImageIndex enImageIndex) { m_enGroupAddressImageIndex = enImageIndex; }

        public UIElementImageIndex UIElementImageIndex { get { return m_enElementImageIndex; } }
        public UIGroupAddressImageIndex UIGroupAddressImageIndex { get { return m_enGroupAddressImageIndex; } }
    }
}
