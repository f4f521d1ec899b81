/*
 * Groups the values that identify one GUI interaction unit: parameter descriptor, bitmap, icon,
 * pushed offset, caption and alignment. It also supplies a comparer that matches two identifiers
 * by their field values rather than by reference.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GUI
{
    public class GUIInteractionUnitId
    {
        public Configuration.ParamDesc  enParameterDescriptor;
        public string                   strBitmapName;
        public string                   strIconName;
        public int                      wPushedOffsetY;
        public string                   strCaption;
        public StringAlignment          enAlignment;

        #region Constructor

        /// <summary>
        /// Stores each argument unchanged, with no null or range checks.
        /// </summary>
        public GUIInteractionUnitId( Configuration.ParamDesc enParameterDescriptor, string strBitmapName, string strIconName, int wPushedOffsetY, string strCaption, StringAlignment enAlignment )
        {
            this.enParameterDescriptor = enParameterDescriptor;
            this.strBitmapName = strBitmapName;
            this.strIconName = strIconName;
            this.wPushedOffsetY = wPushedOffsetY;
            this.strCaption = strCaption;
            this.enAlignment = enAlignment;
        }

        #endregion //Constructor
    }

    public class EqualityComparer : IEqualityComparer<GUIInteractionUnitId>
    {
        public bool Equals(GUIInteractionUnitId clKeyLeft, GUIInteractionUnitId clKeyRight)
        {
            bool boResult;

            // Strings are compared with ==, which compares their contents. wPushedOffsetY is not
            // compared, so two identifiers that differ only in that offset count as equal. Both
            // arguments are dereferenced, so a null argument throws NullReferenceException.
            boResult =
                clKeyLeft.enParameterDescriptor == clKeyRight.enParameterDescriptor &&
                clKeyLeft.strBitmapName == clKeyRight.strBitmapName && 
                clKeyLeft.strCaption == clKeyRight.strCaption &&
                clKeyLeft.strIconName == clKeyRight.strIconName &&
                clKeyLeft.enAlignment == clKeyRight.enAlignment;

            return boResult;
        }

        public int GetHashCode(GUIInteractionUnitId clKey)
        {
            return base.GetHashCode();
        }
    }
}
