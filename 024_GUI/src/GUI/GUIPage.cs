/*
 * Builds one page of interaction-unit controls from a Configuration.Page. Elements are laid into a
 * grid of columns and lines, and the number of lines depends on whether the shortcut bar is
 * visible. Elements are taken from wElementNr onward. Placement stops as soon as the last-line
 * check or SetNextInteractionUnitPosition yields true, so later elements are not placed on this
 * page. Afterwards, the shortcut buttons of the first sub-page are copied onto later sub-pages,
 * and each button gets its references set. Any failure is rethrown as a GUIException carrying the
 * original exception.
 */
using System;
using System.Windows.Forms;
using Configuration;
using System.ComponentModel;

namespace GUI
{
    /// <summary>
    /// GUIPages based on
    /// </summary>
    public class GUIPage : BasePage
    {
        #region public member variables
        public Configuration.Page clConfigurationPage;
        #endregion

        /// <summary>
        /// Initializes a instance of the class BasePage and fills it with the information 
        /// provided by the <see cref="Configuration.Page">Configuration.Page</see> object.
        /// </summary>
        /// <param name="clConfigPage">The Configuration Page, which should be converted into a GUIPage</param>
        /// <param name="clFirstSubPage">First Page of a series of pages (when  onl a reference to the first page,
        /// but nall others it has to be null !)</param>
        public GUIPage(Configuration.Page clConfigPage, Int32 wSubPageNr, GUIPage clFirstSubPage) : base(clConfigPage.boPasswordProtection, clConfigPage.wPasswordUser)
        {
            // Wrapping everything means a caller sees a single exception type, whatever step
            // failed.
            try
            {
                bool boNewLine = false;
                m_wLine = 0;
                m_wColumn = 0;
                m_wShortcutButtonNr = 0;
                Text = clConfigPage.strCaption;

                // The first sub-page points to itself, so clFirstSubPage is never null after this.
                if (clFirstSubPage != null)
                    this.clFirstSubPage = clFirstSubPage;
                else
                    this.clFirstSubPage = this;

                this.wSubPageNr = wSubPageNr;

                Tag = clConfigPage;

                // Visible shortcut bar: the nine-element layout; otherwise the twelve-element one.
                // The occupancy grid is sized columns × lines of the chosen layout.
                if (clConfigPage.boShortcutBarVisible) //true = 9 Rows , false = 12 Rows
                {
                    m_boBuildShortCutBar = true;
                    m_awFunctionPosY = GUI.NineElements.cawFunctionPosY;
                    m_wLinesPerPage = GUI.NineElements.csdwLinesPerPage;
                    m_aboPositionOccupied = new bool[GUI.csdwColumnsPerPage, m_wLinesPerPage];
                }
                else
                {
                    m_boBuildShortCutBar = false;
                    m_awFunctionPosY = GUI.TwelveElements.cawFunctionPosY;
                    m_wLinesPerPage = GUI.TwelveElements.csdwLinesPerPage;
                    m_aboPositionOccupied = new bool[GUI.csdwColumnsPerPage, m_wLinesPerPage];
                }

                sdwNrOfSubPages = 0;

                while (wElementNr < clConfigPage.clInteractionUnits.Count)
                {
                    m_boShortCutButton = false;

                    //InteractionUnit
                    InteractionUnit clInteractionUnit = clConfigPage.clInteractionUnits[(int)wElementNr];

                    #region Prepare Position
                    // An invisible container is skipped entirely and takes no grid slot.
                    if (clInteractionUnit.enParamDesc == Configuration.ParamDesc.Container)
                    {
                        if (!clInteractionUnit.boVisible)
                        {
                            wElementNr++;
                            continue;
                        }

                        InteractionUnit clElement;

                        //Containers
                        Configuration.TContainer clContainer = (Configuration.TContainer)clInteractionUnit;

                        // Only the first two children are used; a container with three children
                        // places children 0 and 1 on consecutive lines.
                        int wEleCount = clContainer.clInteractionUnits.Count;
                        //*** Maximum number of elements in a container is:  2 ***
                        if (wEleCount > 2)
                            wEleCount = 2;

                        for (int i = 0; i < wEleCount; i++)
                        {

                            //Position occupied
                            if (m_wLine == m_wLinesPerPage - 1)
                            {
                                if (GUI.clGeneralSettings.enButtonOrder == Configuration.ButtonOrder.RightThenDown)
                                {
                                    boNewLine = true;
                                }
                                else
                                {
                                    boNewLine = SetNextInteractionUnitPosition();
                                }

                                if (boNewLine)
                                    break;
                            }

                            m_aboPositionOccupied[m_wColumn, m_wLine + i] = true;

                            clElement = clContainer.clInteractionUnits[i];

                            //Title for the First Element is the Title Of The Container
                            if (i == 0)
                                clElement.strCaption = clContainer.strCaption;
                            else
                                clElement.strCaption = "";
                            if (clElement.boVisible)
                            {
                                // Only the first of exactly two children is created as a large
                                // control. So with two children, child 0 is large and child 1 is
                                // normal with its title suppressed; a lone child is normal.
                                GUIInteractionUnit clNew = CreateInteractionUnit(m_wColumn, m_wLine + i, clElement, i == 0 && wEleCount == 2);
                                // Both children get the container's index as their element ID.
                                clNew.wElementID = wElementNr;

                                if (i == 1)
                                    clNew.boSuppressTitle = true;
                            }
                        }

                        // The cursor is advanced only when the children loop did not stop early.
                        // If that advance returns true, the container was fully placed, so the
                        // index moves past it before the loop ends.
                        if (!boNewLine)
                        {
                            //Update Position for Next Element
                            boNewLine = SetNextInteractionUnitPosition();
                            if (boNewLine) wElementNr++;
                        }

                        // When the stop came from inside the children loop, wElementNr is not
                        // increased. The same container then remains the next element to place.
                        if (boNewLine)
                            break;

                        //Done with Element now go for the Next
                        wElementNr++;
                        continue;
                    }

                    //Value Setters, Switch Controls, Thermostat Controls
                    if (clInteractionUnit.enParamDesc == Configuration.ParamDesc.ValueSet ||
                        clInteractionUnit.enParamDesc == Configuration.ParamDesc.SwitchControl ||
                        clInteractionUnit.enParamDesc == Configuration.ParamDesc.ThermostatControl)
                    {
                        // These controls take two lines, so they follow the same last-line rule as
                        // containers.
                        if (m_wLine == m_wLinesPerPage - 1)
                        {
                            if (GUI.clGeneralSettings.enButtonOrder == Configuration.ButtonOrder.RightThenDown)
                            {
                                boNewLine = true;
                            }
                            else
                            {
                                boNewLine =SetNextInteractionUnitPosition();
                            }
                            if (boNewLine)
                                break;
                        }

                        // Both lines of the cell are marked as taken.
                        m_aboPositionOccupied[m_wColumn, m_wLine] = true;
                        m_aboPositionOccupied[m_wColumn, m_wLine + 1] = true;

                        GUIInteractionUnit clNew = CreateInteractionUnit(m_wColumn, m_wLine, clInteractionUnit, false);
                        // CreateInteractionUnit may return null; the element ID is set only on a
                        // control that was created.
                        if(clNew != null)
                            clNew.wElementID = wElementNr;

                        boNewLine = SetNextInteractionUnitPosition();
                    }

                    //Simple & Extended InteractionUnit, InputCheckBox
                    else
                    {
                        // Single-line elements take one cell.
                        m_aboPositionOccupied[m_wColumn, m_wLine] = true;
                        GUIInteractionUnit clNew = CreateInteractionUnit(m_wColumn, m_wLine, clInteractionUnit, false);
                        if (clNew != null)
                            clNew.wElementID = wElementNr;

                        boNewLine = SetNextInteractionUnitPosition();
                    }
                    #endregion

                    // Here the element has already been placed, so the index always advances, even
                    // when the loop stops.
                    if (boNewLine)
                    {
                        wElementNr++;
                        break;
                    }
                    else
                        wElementNr++;
                }

                //store number of shortcut buttons
                sdwNrOfShortcuts = m_wShortcutButtonNr;

                //create copy of main page shortcuts
                foreach (Control clControl in this.clFirstSubPage.Controls)
                {
                    // An exact type comparison, so subclasses of GUIShortcutButton are not
                    // matched.
                    if (clControl.GetType() == typeof(GUIShortcutButton))
                    {
                        GUIShortcutButton clShortcutButton = (GUIShortcutButton)clControl;

                        // Shortcut-bar buttons are copied only onto sub-pages numbered above 1,
                        // and those pages take their shortcut count from the first sub-page.
                        if (clShortcutButton.enShortcutLocation == ShortcutLocation.ShortcutBar && wSubPageNr > 1)
                        {
                            GUIShortcutButton clNewShortcutButton = new GUIShortcutButton(clShortcutButton);
                            sdwNrOfShortcuts = this.clFirstSubPage.clFirstSubPage.sdwNrOfShortcuts;
                            this.Controls.Add(clNewShortcutButton);
                            SetShortcutButtonReferences(clNewShortcutButton);
                        }
                        // The first sub-page's own buttons get their references set again each
                        // time a sub-page is built.
                        SetShortcutButtonReferences(clShortcutButton);
                    }
                }
            }
            catch (Exception clException)
            {
                // The original exception is kept as the inner exception.
                throw new GUIException("Exception occured in GUIPage constructor !", clException);

            }


        }
    }
}
