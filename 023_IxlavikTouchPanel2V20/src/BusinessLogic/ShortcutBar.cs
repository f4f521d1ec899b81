#region Using Directives

using System;
using System.ComponentModel;
using System.Runtime.Serialization;

#endregion /* Using Directives */

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    /// <summary>
    /// Subelement für Funktion Geräte-Index
    /// 
    /// <para>Dient der Definition der ShortcutBar</para>
    /// </summary>
    [Serializable]
    [LocalizedText("ElementClass_ShortcutBar")]
    [UIImage(UIElementImageIndex.ShortcutBar)]
    public class ShortcutBar : VisualElement
    {
        #region Konstruktoren

        /// <summary>
        /// Initialisiert das Element ShortcutBar.
        /// </summary>
        public ShortcutBar()
        {
        }

        #endregion /* Konstruktoren */

        #region Methoden

        /// <summary>
        /// Teilt mit, welche Unterelement von diesem Element bei als neue Unterelement akzeptiert werden.
        /// </summary>
        public override Type[] PossibleChildTypes
        {
            get
            {
                // Only NavigationButton children are accepted; a new array is returned on each
                // call.
                return new Type[] { typeof(NavigationButton) }; 
            }
        }

        /// <summary>
        /// Sagt, wieviele Exemplare eines bestimmten Typs von Unterelementen bei diesem Element zugefügt werden können.
        /// </summary>
        /// <param name="clType">
        /// Typ, von dem ein weiteres Exemplar zugefügt werden soll; muss von <see cref="PossibleChildTypes"/> geliefert worden sein.
        /// </param>
        /// <returns>
        /// Die Anzahl der Exemplare, die theoretisch zugefügt werden können; 
        /// muss 0 sein bei ungültigem <paramref name="clType"/>.
        /// </returns>
        public override int CanAddChildren(Type clType)
        {
            int nCanChildren = base.CanAddChildren(clType);
            if ((nCanChildren != 0)
                    && (clType == typeof(NavigationButton)))
            {
                // At most 3 buttons; the difference is clamped at 0 if more already exist.
                nCanChildren =
                    (3 - Children.GetCountOfType(clType));
                if (nCanChildren < 0)
                {
                    nCanChildren = 0;
                }
            }
            return nCanChildren;
        }

        /// <summary>
        /// Erzeugt ein Byte-für-Byte-Abbild für dieses Element und seinen Unterbaum in einen Datenstrom. 
        /// </summary>
        /// <param name="ctxt">modul-internes Kontext-Objekt, von wo der Datenstrom bezogen werden kann.</param>
        public override void CreateImage(CreateImageContext ctxt)
        {
        }

        /// <summary>
        /// Lädt in diesem Element und seinen Unterbaum (Unterelemente) von einem Datenstrom.
        /// </summary>
        /// <param name="ctxt">modul-internes Kontext-Objekt, wo der Datenstrom entnommen werden kann.</param>
        public override void LoadFromImage(LoadImageContext ctxt)
        {
        }

        /// <summary>
        /// Liefert, ob die gegebene Eigenschaft im Eigenschaftsfenster angezeigt werden soll.
        /// </summary>
        /// <param name="prop">
        /// <see cref="PropertyDescriptor"/> der Eigenschaft, deren Sichtbarkeit fragt wird
        /// </param>
        /// <returns>
        /// <see langword="true"/>, wenn die Eigenschaft im Eigenschaftsfenster angezeigt werden soll
        /// </returns>
        protected override bool IsPropertyVisible(PropertyDescriptor prop)
        {
            // None of this element's properties appear in the property window.
            return false;
        }

        public override bool CanMoveElement(Element clElement, int sdwIndex)
        {
            // The base rule is checked first; only then are navigation buttons tested.
            if (!base.CanMoveElement(clElement, sdwIndex))
            {
                return false;
            }
            // Ein Navigations-Button, der auf eine Seite verweist, darf nur verschoben
            // werden, wenn ein anderer Navigations-Button ausgehend von der
            // Main-Navigation-Page auch auf dieselbe Seite verweist.
            if ((clElement is NavigationButton)
                && (((NavigationButton)clElement).SubFunction == ButtonFunction.Navigation))
            {
                // Only Navigation buttons whose PageID is non-empty, is not the main navigation
                // page and resolves to an existing page are checked; any other element may move
                // once the base allows it.
                NavigationButton clChildNavButton = (NavigationButton)clElement;
                PageRef clRef = clChildNavButton.PageID;
                if ((clRef != null) && !clRef.IsEmpty &&
                    (clRef != PageRef.MainNavigationPage) &&
                    (Root.GetPage(clRef) != null))
                {
                    // Suche von der Main-Navigation-Page aus, wieviele
                    // Shortcut-Navigations-Buttons auf die links der Page verweisen.
                    ResourceUsage[] aclLinkages = Root.MainNavigationPage.GetResourceUsage(clRef, true);
                    bool bFoundNavButton = false;
                    // The button being moved is excluded, so its own link never counts; only
                    // another Navigation-function NavigationButton permits the move.
                    foreach (ResourceUsage clLinkage in aclLinkages)
                    {
                        if ((clLinkage.Element is NavigationButton)
                            && (((NavigationButton)clLinkage.Element).SubFunction == ButtonFunction.Navigation)
                            && (clLinkage.Element != clElement))
                        {
                            bFoundNavButton = true;
                            break;
                        }
                    }
                    if (!bFoundNavButton)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion /* Methoden */

        #region Serialisierung

        /// <summary>
        /// Initialisiert das Visualisierungselement aus der gegebenen Serialisierungsinformation
        /// </summary>
        /// <param name="clInfo">Serialisierungsinformation, aus der das Visuelement initialisiert wird.</param> 
        /// <param name="clContext">Details zum Serialisierungskontext, ignoriert.</param> 
        protected ShortcutBar(SerializationInfo clInfo, StreamingContext clContext)
            : base(clInfo, clContext)
        {
        }

        #endregion /* Serialisierung */
    }
}
