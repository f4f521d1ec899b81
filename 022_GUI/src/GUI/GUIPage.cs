/*
 * Lays out one sub-page of a configured page on a grid of columns and lines, creating a GUI
 * control for each configuration element. The 9-line layout is used when the shortcut bar is
 * visible, and the 12-line layout otherwise. The element counter BaseForm.wElementNr is static and
 * is not reset here, so the next constructor call, for the next sub-page, continues with the first
 * element that did not fit. Placing and advancing is done by CreateInteractionUnit and
 * SetNextInteractionUnitPosition, whose true result means the sub-page is full. Shortcut buttons
 * of the first sub-page are afterwards copied to later sub-pages, and their references are set.
 */
using Configuration;
using DeviceSettings;
using Microsoft.WindowsCE.Forms;
using System;

namespace GUI
{
	////////////////////////////////////////////////////////////////////////////////
	//
	// CLASS: GUIPage
	//
	////////////////////////////////////////////////////////////////////////////////
	public class GUIPage : BasePage
	{
		/// <summary>
		/// Public field; it is not assigned in the constructor, which keeps the configuration page
		/// in Tag instead.
		/// </summary>
		public Configuration.Page clConfigurationPage;
		////////////////////////////////////////////////////////////////////////////////
		// member functions
		//
		//////////////////////////////////////////////////////////////////////////////
		// constructor
		public GUIPage(Configuration.Page clConfigPage, int wSubPageNr, GUIPage clFirstSubPage)
			: base(clConfigPage.boPasswordProtection, clConfigPage.wPasswordUser)
		{
			try
			{
				bool boEmergencyCallPageBreak = false;

				// Startposition of first element on current page
				m_wLine = 0;
				m_wColumn = 0;
				m_wShortcutButtonNr = 0;

				Text = clConfigPage.strCaption;

				// Later sub-pages point to the first one, so shared data such as the shortcut
				// count is always read from one place.
				if (clFirstSubPage != null)
				{
					this.clFirstSubPage = clFirstSubPage;
				}
				else
				{
					this.clFirstSubPage = this;
				}

				this.wSubPageNr = wSubPageNr;
				Tag = clConfigPage;

				// Create debug menu
				clPictureBox.ContextMenu = clDebugMenu;

				if (clConfigPage.boShortcutBarVisible)
				{
					m_boBuildShortCutBar = true;
					m_awFunctionPosY = GUI.NineElements.cawFunctionPosY;
					m_wLinesPerPage = GUI.NineElements.csdwLinesPerPage;
					// Occupancy grid indexed [column, line]; its line count must match the chosen
					// layout's Y positions.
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

				int wLength;
				GUIInteractionUnit clGUIInteractionUnit;
				Configuration.InteractionUnit clConfigInteractionUnit;
				Configuration.TContainer clTContainer;

				// Starts at the current value of the shared counter instead of 0, which is how a
				// sub-page picks up where the previous one stopped.
				for (; BaseForm.wElementNr < clConfigPage.clInteractionUnits.Count; BaseForm.wElementNr++)
				{
					////////////////////////////////////////////////////////
					//
					m_boShortCutButton = false;

					clConfigInteractionUnit = clConfigPage.clInteractionUnits[BaseForm.wElementNr];

					////////////////////////////////////////////////////////
					//
					if (clConfigInteractionUnit.enParamDesc == Configuration.ParamDesc.Container)
					{
						if (!clConfigInteractionUnit.boVisible)
						{
							// Invisible containers use no grid position at all.
							continue;
						}

						clTContainer = (Configuration.TContainer)clConfigInteractionUnit;

						wLength = clTContainer.clInteractionUnits.Count;
						// Example: a container with 4 children shows only the first two, on two
						// consecutive lines of the same column.
						if (wLength > 2)
							wLength = 2;		// display maximal 2 radio buttons in a container to avoid display-overlaps.

						for (int i = 0; i < wLength; i++)
						{
							// A unit placed on the last line would need the line below it, which
							// does not exist on this sub-page.
							if (m_wLine == (m_wLinesPerPage - 1))
							{
								//////////////////////////////////////////////////////
								// Abfrage wegen SW-Seitenumbruch bzw. AmblisitSeitenumbruch
								if (GUI.clGeneralSettings.enButtonOrder == ButtonOrder.RightThenDown)
								{
									// With right-then-down order, a unit on the last line always
									// starts a new sub-page; other orders let
									// SetNextInteractionUnitPosition try another position.
									boEmergencyCallPageBreak = true;
								}
								else
								{
									boEmergencyCallPageBreak = SetNextInteractionUnitPosition();
								}

								if (boEmergencyCallPageBreak)
								{
									// Definitely break from current sub-page
									break;
								}
							}

							m_aboPositionOccupied[m_wColumn, m_wLine + i] = true;

							// Munip the caption for the next page
							Configuration.InteractionUnit clTmp = clTContainer.clInteractionUnits[i];
							// The container caption moves to its first child, and the second child
							// gets an empty caption so that no title is drawn twice.
							if (i == 0)
								clTmp.strCaption = clTContainer.strCaption;
							else
								clTmp.strCaption = "";

							if (clTmp.boVisible)
							{
								// The first child is made large only when two children are shown,
								// so a single child keeps the normal height.
								clGUIInteractionUnit =
										CreateInteractionUnit(m_wColumn,
											m_wLine + i,
											clTmp,
											(i == 0) && (wLength == 2));

								clGUIInteractionUnit.wElementID = BaseForm.wElementNr;
								if (i == 1)
									clGUIInteractionUnit.boSuppressTitle = true;
							}
						}

						if (!boEmergencyCallPageBreak)
						{
							boEmergencyCallPageBreak = SetNextInteractionUnitPosition();
							if (boEmergencyCallPageBreak)
							{
								// The for loop's own increment is skipped by break, so the counter
								// is advanced here to keep the next sub-page from repeating this
								// container.
								BaseForm.wElementNr++; // De facto element was shown on this page
							}
						}

						if (!boEmergencyCallPageBreak)
						{
							continue; // to next GUI element on new page
						}
						else
						{
							break; // to create new sub-page
						}
					}
					////////////////////////////////////////////////////////
					//
					if (clConfigInteractionUnit.enParamDesc == Configuration.ParamDesc.ValueSet ||
						clConfigInteractionUnit.enParamDesc == Configuration.ParamDesc.SwitchControl ||
						clConfigInteractionUnit.enParamDesc == Configuration.ParamDesc.ThermostatControl)
					{
						// Same last-line check as for containers, because these controls always
						// occupy two lines.
						if (m_wLine == (m_wLinesPerPage - 1))
						{
							//////////////////////////////////////////////////////
							// Abfrage wegen SW-Seitenumbruch bzw. AmblisitSeitenumbruch
							if (GUI.clGeneralSettings.enButtonOrder == ButtonOrder.RightThenDown)
							{
								boEmergencyCallPageBreak = true;
							}
							else
							{
								boEmergencyCallPageBreak = SetNextInteractionUnitPosition();
							}

							if (boEmergencyCallPageBreak)
							{
								break;
							}
						}

						//Buttons 2 lines height
						m_aboPositionOccupied[m_wColumn, m_wLine] = true;
						// The second line is reserved so that the layout logic does not place
						// another unit over the lower half.
						m_aboPositionOccupied[m_wColumn, m_wLine + 1] = true;
						clGUIInteractionUnit = CreateInteractionUnit(m_wColumn, m_wLine, clConfigInteractionUnit, false);
						// CreateInteractionUnit may return null; the position is then still marked
						// occupied and advanced.
						if (clGUIInteractionUnit != null)
						{
							clGUIInteractionUnit.wElementID = BaseForm.wElementNr;
						}
						boEmergencyCallPageBreak = SetNextInteractionUnitPosition();
					}
					else
					{
						// All other element types take a single grid cell.
						m_aboPositionOccupied[m_wColumn, m_wLine] = true;
						clGUIInteractionUnit = CreateInteractionUnit(m_wColumn, m_wLine, clConfigInteractionUnit, false);
						if (clGUIInteractionUnit != null)
						{
							clGUIInteractionUnit.wElementID = BaseForm.wElementNr;
						}
						boEmergencyCallPageBreak = SetNextInteractionUnitPosition();
					}

					//////////////////////////////////////////////////////
					// Abfrage wegen SW-Seitenumbruch bzw. AmblisitSeitenumbruch
					if (boEmergencyCallPageBreak)
					{
						// Counts the element just placed, because break bypasses the loop
						// increment.
						BaseForm.wElementNr++; // De facto element was shown on this page

						// Definitely break from current sub-page
						break;
					}
				}

				// Shortcut count collected while this sub-page was laid out; later sub-pages
				// overwrite it with the first sub-page's value.
				sdwNrOfShortcuts = m_wShortcutButtonNr;
				GUIShortcutButton clShortcut;
				GUIShortcutButton clFurtherShortcut;
				// For the first sub-page, clFirstSubPage is this page, so its own controls are
				// scanned.
				foreach (System.Windows.Forms.Control cl in this.clFirstSubPage.Controls)
				{
					// The exact type comparison excludes subclasses of GUIShortcutButton.
					if (cl.GetType() == typeof(GUIShortcutButton))
					{
						clShortcut = (GUIShortcutButton)cl;

						// if Subpage is not the first page
						if (clShortcut.enShortcutLocation == ShortcutLocation.ShortcutBar
								&& wSubPageNr > 1)
						{
							// Buttons in the shortcut bar are duplicated onto every sub-page after
							// the first, so the bar looks the same on each one.
							clFurtherShortcut = new GUIShortcutButton((GUIShortcutButton)cl);
							sdwNrOfShortcuts = this.clFirstSubPage.clFirstSubPage.sdwNrOfShortcuts;
							Controls.Add(clFurtherShortcut);
							SetShortcutButtonReferences(clFurtherShortcut);
						}

						// normal shortcut
						SetShortcutButtonReferences(clShortcut);
					}
				}
			}
			catch (System.Exception e)
			{
				// Any failure during layout is rethrown wrapped, keeping the original exception as
				// the inner exception.
				throw new GUIException("Exception occured in GUIPage constructor !", e);
			}
		}
	}
}
