/*
 * Defines a page of function elements that keeps an optional ShortcutBar as its child at index 0.
 * ShortcutBarVisible is derived purely from whether such a child exists, and toggling it adds or
 * deletes the bar. The AddChild and DeleteChild overrides raise the no-undo change notification
 * for that property whenever a bar enters or leaves. The remaining child-handling overrides allow
 * at most one bar and give it position 0 by default. While the bar is present, they keep other
 * elements from being moved or copied into index 0.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    [Serializable]
    [LocalizedText("ElementClass_FunctionPage")]
    [UIImage(UIElementImageIndex.FunctionPage)]
    public class FunctionPage : Page
    {
        #region Contructor

        /// <summary>
        /// Casting null to PageRef selects that base constructor overload. A new page starts with a
        /// shortcut bar already added.
        /// </summary>
        public FunctionPage()
            : base((PageRef)null)
        {
            InternalAddChild(new ShortcutBar());
        }

        protected FunctionPage(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }

        #endregion


        #region ShortcutBarVisible

        [LocalizedText("ElementPage_ShortcutBarVisible", "1|PropCategory_Appearance")]
        [DefaultValue(true)]
        [DisplayOrder(150)]
        public bool ShortcutBarVisible
        {
            get
            {
                // There is no backing field; the presence of a ShortcutBar child is the only
                // state.
                return (ShortcutBar)Children[typeof(ShortcutBar)] != null;
            }

            set
            {
                if (value != ShortcutBarVisible)
                {
                    if (value)
                    {
                        ShortcutBar clShortcutBar = (ShortcutBar)Children[typeof(ShortcutBar)];
                        if (clShortcutBar == null)
                        {
                            clShortcutBar = new ShortcutBar();

                            // The bar is inserted at index 0, the slot the other overrides reserve
                            // for it.
                            AddChild(clShortcutBar, 0);
                        }
                    }
                    else
                    {             
                        ShortcutBar clShortcutBar = (ShortcutBar)Children[typeof(ShortcutBar)];
                        if (clShortcutBar != null)
                        {
                            DeleteChild(clShortcutBar);
                        }
                    }

                    // The change is reported without undo. The AddChild and DeleteChild overrides
                    // called above report the same change as well.
                    PropertyChangedNoUndo("ShortcutBarVisible", ! value, value);
                }
            }
        }


        #endregion


        #region children handling

        /// <summary>
        /// Get set of possible types of children
        /// </summary>
        public override Type[] PossibleChildTypes
        {
            get
            {
                // A new array is built on each call. ShortcutBar is listed here, but
                // CanAddChildren limits it to a single instance.
                return new Type[] {
                                      typeof(FunctionButton), 
                                      typeof(BoolState),
                                      typeof(ValueState), 
                                      typeof(ValueView),
                                      typeof(ValueSet),
                                      typeof(ThermostatControl),
                                      typeof(SwitchControl),
                                      typeof(PictureBox),
                                      typeof(Container),
                                      typeof(ShortcutBar)
                                  };
            }
        }

        protected override int GetChildDefaultPosition(Element clChild)
        {
            if (clChild is ShortcutBar)
            {
                return 0;
            }
            return base.GetChildDefaultPosition(clChild);
        }

        public override int CanAddChildren(Type clType)
        {
            int iResult = base.CanAddChildren(clType);
            
            // Whatever nonzero count the base allows, a ShortcutBar is capped at 1, or at 0 when
            // one is already a child. A base result of 0 is left unchanged.
            if (iResult != 0 && clType == typeof(ShortcutBar))
            {
                if (Children[clType] != null)
                {
                    iResult = 0; // only one ShortcutBar allowed
                }
                else
                {
                    iResult = 1;
                }
            }

            return iResult;
        }

        public override bool CanMoveElement(Element clElement, int sdwIndex)
        {
            // While the bar is visible, index 0 is reserved for it; only the bar itself may be
            // moved there.
            if (sdwIndex == 0 && ShortcutBarVisible && ! (clElement is ShortcutBar))
                return false;

            return base.CanMoveElement(clElement, sdwIndex);
        }

        public override bool CanAddCopyOf(Element clOriginal, int sdwIndex)
        {
            // While the bar is visible, no copy of any element type may be placed at index 0.
            if (sdwIndex == 0 && ShortcutBarVisible)
                return false;

            return base.CanAddCopyOf(clOriginal, sdwIndex);
        }

        public override void AddChild(Element clChild, int sdwIndex)
        {
            base.AddChild(clChild, sdwIndex);
            if (clChild is ShortcutBar)
            {
                PropertyChangedNoUndo("ShortcutBarVisible", false, true);
            }
        }

        public override void DeleteChild(Element child)
        {
            base.DeleteChild(child);
            if (child is ShortcutBar)
            {
                PropertyChangedNoUndo("ShortcutBarVisible", true, false);
            }
        }

        #endregion


        #region public properties - ParamDesc

        /// <summary>
        /// Element parameters
        /// </summary>
        public override ParamDesc ParamDesc
        {
            get
            {
                return BusinessLogic.ParamDesc.PageFunction;
            }
        }

        #endregion
    }
}
