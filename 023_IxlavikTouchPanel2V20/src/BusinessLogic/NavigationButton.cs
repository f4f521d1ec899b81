/*
 * Provides a button that is restricted to navigation. The constructor fixes a one-button control
 * philosophy and sets both the main function and the sub-function to Navigation. The MainFunction
 * setter accepts only Navigation or Browser. It applies the change inside one undo transaction,
 * derives the sub-function from the new main function, reports that property visibility changed,
 * and clears the browser link when switching to Navigation. Setting SubFunction goes through
 * MainFunction, which keeps the two values consistent. Check validates the referenced page of
 * navigation buttons before the base checks run.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Specialized button implementing the navigation function of a touch panel.
	/// </summary>
  [Serializable]
  [LocalizedText("ElementClass_NavigationButton")]
  [UIImage(UIElementImageIndex.NavigationButton)]
  public class NavigationButton : Button
  {
    /// <summary>
    /// Writes the fields directly, which bypasses the property setters along with their undo
    /// transactions and change reporting.
    /// </summary>
    public NavigationButton()
    {
      m_enControlPhilosophy = ButtonControlPhilosophy.OneButton;
      m_enMainFunction = ButtonMainFunction.Navigation;
      m_enSubFunction = ButtonFunction.Navigation;
    }
    
    [Browsable(false)]
    [DisplayOrder(200)]
    [LocalizedText("ElementButton_ControlPhilosophy", "2|PropCategory_Function")]
    [DefaultValue(ButtonControlPhilosophy.OneButton)]
    public override ButtonControlPhilosophy ControlPhilosophy
    {
      get { return m_enControlPhilosophy; }
      set
      {
        // The setter never stores anything: OneButton is accepted and does nothing, and any other
        // value is passed to ReportPropertyOutOfRange.
        if (value != ButtonControlPhilosophy.OneButton)
          ReportPropertyOutOfRange("ControlPhilosophy", value);
      }
    }

    [DisplayOrder(210)]
    [LocalizedText("ElementButton_MainFunction", "2|PropCategory_Function")]
    [DefaultValue(ButtonMainFunction.Navigation)]
    [AffectsPropertyVisibility]
    public override ButtonMainFunction MainFunction
    {
      get { return m_enMainFunction; }
      set
      {
        // Assigning the current value does nothing at all, so no undo unit or change notification
        // is produced.
        if (value != m_enMainFunction)
        {
          // Check the passed value.
          switch (value)
          {
            case ButtonMainFunction.Navigation:
            case ButtonMainFunction.Browser:
              break;

            default:
              ReportPropertyOutOfRange("MainFunction", value);
              break;
          }
      
          // Wraps the field change, the sub-function update and the browser-link clear in one undo
          // unit. If any of them fails, the catch ends the unit with false and rethrows.
          ParentUndoUnit ctxt = StartUndoTransaction(false, null);

          try
          {
            // Store and set new MainFunction.
            ButtonMainFunction enOldMainFunction = m_enMainFunction;
            m_enMainFunction = value;
            PropertyChanged("MainFunction", enOldMainFunction, m_enMainFunction);
            
            // Also set SubFunction.
            switch (m_enMainFunction)
            {
              case ButtonMainFunction.Navigation:
                m_enSubFunction = ButtonFunction.Navigation;
                break;

              case ButtonMainFunction.Browser:
                m_enSubFunction = ButtonFunction.Browser;
                break;

              default:
                break;
            }
      
            // Visibility of escape sequences depend on the function, so report the
            // property change.
            PropertyVisibilityChanged();

            // Delete proprietary data if changed from one type to another.
            switch (m_enMainFunction)
            {
              case ButtonMainFunction.Navigation:
                // Only a switch to Navigation clears data. A switch to Browser leaves the existing
                // data untouched.
                BrowserLink = null;
                break;

              case ButtonMainFunction.Browser:
                break;

              default:
                break;
            }

            EndUndoTransaction(ctxt, true);
          }
          catch (Exception)
          {
            EndUndoTransaction(ctxt, false);
            throw;
          }
        }
      }
    }

    [Browsable(false)]
    public override ButtonFunction SubFunction
    {
      get { return m_enSubFunction; }
      // Keeps only the high four bits of the byte before assigning it to MainFunction, so a byte
      // value 0x23 becomes main function 0x20. The stored sub-function is then derived by the
      // MainFunction setter, not taken from value, and nothing changes if the main function stays
      // the same.
      set { MainFunction = (ButtonMainFunction)((byte)value & (byte)0xF0); }
    }
  
    
    protected override bool IsCommunicationObjectVisible(Ixlavik.TouchPanel2V20.BusinessLogic.CommunicationObject co)
    {
      // Navigation buttons never show communication objects, whatever object is passed.
      return false;
    }

    
    public override void Check(ICheckResult clResult, Device.CheckOptions enOptions)
    {
      // Page references are checked only for the Navigation sub-function. Browser buttons go
      // straight to the base checks.
      if (SubFunction == ButtonFunction.Navigation)
      {
        // Check referenced page.

        // Find root element's page of this button.
        Element clPage = Parent;
        
        // Walks up the parents to the nearest Page, whose caption is used in the messages. If
        // there is none, clPage is null and an empty string is used instead.
        while ((clPage != null) && !(clPage is Page))
          clPage = clPage.Parent;

        if ((PageID == null) || PageID.IsEmpty)
        {
          // A missing page ID is an error except in Preview mode.
          if (enOptions != Device.CheckOptions.Preview)
          {
            clResult.ReportError(CheckSeverity.Error,
              this,
              string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Check_NavigationNoPage"),
              (clPage != null) ? Root.Device.TextResourceManager.GetText(clPage.Caption) : "",
              Root.Device.TextResourceManager.GetText(Caption)));
          }
        }
        else
        {
          Page clDestPage = Root.GetPage(PageID);

          // An ID that Root cannot resolve is reported even in Preview mode.
          if (clDestPage == null)
          {
            clResult.ReportError(CheckSeverity.Error,
              this,
              string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Check_NavigationPageNotFound"),
              (clPage != null) ? Root.Device.TextResourceManager.GetText(clPage.Caption) : "",
              Root.Device.TextResourceManager.GetText(Caption)));
          }
          else
          {
            // An invisible target only counts when this button and its page, if any, are visible.
            if ((Visible) && ((clPage == null) || ((Page) clPage).Visible) && (!clDestPage.Visible))
            {
              // Like a missing ID, an invisible target is not reported in Preview mode.
              if (enOptions != Device.CheckOptions.Preview)
              {
                clResult.ReportError(CheckSeverity.Error,
                  this,
                  string.Format(ResourceFactory.ResFactory.ResourceManager.GetString("Check_NavigationPageInvisible"),
                  (clPage != null) ? Root.Device.TextResourceManager.GetText(clPage.Caption) : "",
                  Root.Device.TextResourceManager.GetText(Caption)));
              }
            }
          }
        }
      }
      
      // Base checks run for every button, whatever the sub-function.
      base.Check(clResult, enOptions);
    }
  
  
    #region Serialization
    
    /// <summary>
    /// Serialization constructor; all state is restored by the base class.
    /// </summary>
    protected NavigationButton(SerializationInfo clInfo, StreamingContext clContext) :
      base(clInfo, clContext)
    {}

    #endregion Serialization


	}  // NavigationButton


	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
}
