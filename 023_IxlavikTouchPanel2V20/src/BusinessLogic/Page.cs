/*
 * Base for pages of the panel model, holding visibility, the page ID and optional password
 * protection, and keeping navigation buttons in step with the page. When a page is added,
 * PostElementAdded makes its ID unique and then links or creates a navigation button on the parent
 * navigation page. When it is deleted, PostElementDeleted removes or clears every reference to its
 * ID. Visibility changes are passed on to the page's navigation buttons, and Check reports visible
 * pages that cannot be reached. CreateImage and LoadFromImage share one field order; sub
 * navigation pages are written after the page element, and the first navigation buttons in the
 * child stream are restored into the shortcut bar.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.ResourceFactory;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic {
  [Serializable]
  public abstract class Page : Element {

    bool m_boVisible;
    /// <summary>
    /// Protected so that subclasses and their image loaders can set it directly; it is cleared on
    /// deletion and reassigned in PostElementAdded when it is missing or already taken.
    /// </summary>
    protected PageRef m_clPageID;
    bool m_boPasswordProtection;
    UserRef m_clPasswordUser;

    public Page (PageRef clPageID) : base () {
      this.m_boVisible = true;
      this.m_clPageID = clPageID;
      this.m_boPasswordProtection = false;
      this.m_clPasswordUser = null;
    }

    [DefaultValue (true)]
    [LocalizedText ("Element_Visible", "1|PropCategory_Appearance")]
    [DisplayOrder (120)]
    public bool Visible {
      get { return this.m_boVisible; }
      set {
        if (value != this.m_boVisible) {
          // The page flag and the matching navigation buttons change in one undo transaction, so a
          // single undo reverts both; on an exception the transaction is ended without commit and
          // the exception is rethrown.
          ParentUndoUnit clParentUndoUnit = this.StartUndoTransaction (true);
          try {
            bool boOldValue = this.m_boVisible;
            this.m_boVisible = value;
            PropertyChanged ("Visible", boOldValue, this.m_boVisible);
            Root rtOwner = Root;
            if (rtOwner != null) {
              // Every navigation button that refers to this page ID takes the same visibility, so
              // hiding a page also hides the buttons that lead to it.
              ResourceUsage[] clResourceUsage = rtOwner.GetResourceUsage (this.PageID, true);
              if (clResourceUsage != null) {
                foreach (ResourceUsage use in clResourceUsage) {
                  if (use.Element is NavigationButton) {
                    ((NavigationButton)use.Element).Visible = value;
                  }
                }
              }
            }
            this.EndUndoTransaction (clParentUndoUnit, true);
          } catch (Exception e) {
            EndUndoTransaction (clParentUndoUnit, false /*commit*/);
            throw;
          }
        }
      }
    }

    [DisplayOrder (200)]
    [LocalizedText ("ElementPage_PasswordProtection", "1|PropCategory_Appearance")]
    [DefaultValue (false)]
    [AffectsPropertyVisibility]
    public bool PasswordProtection {
      get { return this.m_boPasswordProtection; }
      set {
        if (value != this.m_boPasswordProtection) {
          ParentUndoUnit clParentUndoUnit = this.StartUndoTransaction (true);
          try {
            bool boOldValue = this.m_boPasswordProtection;
            this.m_boPasswordProtection = value;
            PropertyChanged ("PasswordProtection", boOldValue, this.m_boPasswordProtection);
            // Turning protection on with no user set assigns user 0 and reports that as its own
            // PasswordUser change; turning protection off keeps the stored user.
            if (value) {
              if (this.m_clPasswordUser == null || this.m_clPasswordUser.IsEmpty) {
                UserRef oldUser = this.m_clPasswordUser;
                this.m_clPasswordUser = new UserRef (0 /* Administrator */);
                PropertyChanged ("PasswordUser", oldUser, this.m_clPasswordUser);
              }
            }
            // PasswordUser is shown in the grid only while protection is on.
            PropertyVisibilityChanged ();
            EndUndoTransaction (clParentUndoUnit, true);
          } catch (Exception) {
            EndUndoTransaction (clParentUndoUnit, false);
            throw;
          }
        }
      }
    }

    [DisplayOrder (210)]
    [LocalizedText (">ElementPage_PasswordUser", "1|PropCategory_Appearance")]
    public UserRef PasswordUser {
      get {
        // The getter also fills in user 0 when protection is on but no user is stored, so a
        // protected page never returns an empty user here.
        if (this.m_boPasswordProtection) {
          if (this.m_clPasswordUser == null || this.m_clPasswordUser.IsEmpty) {
            this.m_clPasswordUser = new UserRef (0 /* Administrator */);
          }
        }
        return this.m_clPasswordUser;
      }
      set {
        if (value != this.m_clPasswordUser) {
          UserRef oldUser = this.m_clPasswordUser;
          this.m_clPasswordUser = value;
          PropertyChanged ("PasswordUser", oldUser, this.m_clPasswordUser);
        }
      }
    }

    [Browsable (false)]
    public PageRef PageID {
      get { return this.m_clPageID; }
    }

    public override void PostElementAdded () {
      base.PostElementAdded ();
      Root rtOwner = Root;
      // A page ID is kept only if no other page directly under the root uses it and, for
      // navigation pages, no other sub navigation page below the main navigation page has it.
      if (this.m_clPageID != null && !this.m_clPageID.IsEmpty) {
        foreach (Element el in rtOwner.Children) {
          if (el is Page && el != this && this.m_clPageID.Equals (((Page)el).PageID)) {
            this.m_clPageID = null;
            break;
          }
        }
        if (this.m_clPageID != null && this is NavigationPage && Root.FindSubNavigationPage (rtOwner.MainNavigationPage, this.m_clPageID, this) != null) {
          this.m_clPageID = null;
        }
      }
      if (this.m_clPageID == null || this.m_clPageID.IsEmpty) {
        // Takes the lowest ID from 3 upward that no page has; with pages 3 and 4 present, the page
        // gets 5.
        for (ushort usPageID = (ushort)3 /* First free page ID */; ; ++usPageID) {
          if (rtOwner.GetPage (new PageRef (usPageID)) == null) {
            this.m_clPageID = new PageRef (usPageID);
            break;
          }
        }
      }
      // Create navigation buttons for pages other than the main navigation page and the non visual functions page
      if (rtOwner != null && (rtOwner.UndoManager == null || !rtOwner.UndoManager.InUndoRedo) && !rtOwner.InLoadFromImage &&
          this.PageID != PageRef.MainNavigationPage && this.PageID != PageRef.NonVisualFunctionsPage) {
        // This step is skipped during undo or redo and while an image is loading. A page nested
        // under a navigation page gets its button there, and any other page gets it on the main
        // navigation page.
        NavigationPage parentNavPage = Parent is NavigationPage ? (NavigationPage)Parent : rtOwner.MainNavigationPage;
        if (parentNavPage != null) {
          // First looks anywhere below the main navigation page for a button already pointing at
          // this page; failing that, it adopts an unassigned navigation button on the parent page
          // whose caption equals this page's caption.
          NavigationButton navigationButton = Root.FindNavigationButton (rtOwner.MainNavigationPage, this.m_clPageID);
          if (navigationButton == null) {
            foreach (Element el in parentNavPage.Children) {
              if (el is NavigationButton && ((NavigationButton)el).SubFunction == ButtonFunction.Navigation) {
                if (((NavigationButton)el).PageID == null || ((NavigationButton)el).PageID.IsEmpty) {
                  if (((NavigationButton)el).Caption == this.Caption) {
                    navigationButton = (NavigationButton)el;
                    navigationButton.PageID = this.PageID; // PageID wurde ja oben schon neu gesetzt, bzw Standardwert wenn nicht eingestellt
                    break;
                  }
                }
              }
            }
          }
          // A new button is created only when none could be found or adopted, and it copies the
          // page's ID, caption and visibility.
          if (navigationButton == null) {
            navigationButton = new NavigationButton ();
            navigationButton.SubFunction = ButtonFunction.Navigation;
            navigationButton.PageID = this.PageID;
            navigationButton.Caption = this.Caption;
            navigationButton.Visible = this.Visible;
            parentNavPage.AddChild (navigationButton);
          }
        }
      }
    }

    /// <summary>
    /// The main navigation page gets a localized default text, the non visual functions page gets a
    /// fixed resource marked $Invisible$, and other pages get a standard caption; nothing happens
    /// without a root or device.
    /// </summary>
    public override void InitializeCaption () {
      Root clRoot = Root;
      if (clRoot == null) {
        return;
      }
      if (clRoot.Device == null) {
        return;
      }
      if (this.PageID == PageRef.MainNavigationPage) {
        Caption = GetLocalizedDefaultText ("MainNavigationPage");
      } else if (this.PageID == PageRef.NonVisualFunctionsPage) {
        TextResourceManager clTextResourceManager = clRoot.Device.TextResourceManager;
        if (clTextResourceManager != null) {
          Caption = clTextResourceManager.FindOrAddTextResource ("$Invisible$Touch Panel 2");
        }
      } else {
        TextResourceManager clTextResourceManager = clRoot.Device.TextResourceManager;
        if (clTextResourceManager != null) {
          // Function pages and sub navigation pages get globally unique captions; other pages use
          // no uniqueness rule.
          UniquenessRule enRule = UniquenessRule.None;
          if (this is FunctionPage) {
            enRule = UniquenessRule.Global;
          } else if (this is NavigationPage && this.PageID != PageRef.MainNavigationPage) {
            enRule = UniquenessRule.Global;
          }
          string sBaseText = GetStdCaption (clTextResourceManager, enRule);
          Caption = clTextResourceManager.FindOrAddTextResource (sBaseText);
        }
      }
    }

    public override void PostElementDeleted (Element clParent) {
      // Root is reached through the former parent. Navigation buttons that refer to this page ID
      // are removed from their parents, and other non-page elements have the referring property
      // set to null through reflection.
      ResourceUsage[] clResourceUsage = clParent.Root.GetResourceUsage (this.PageID);
      if (clResourceUsage != null) {
        foreach (ResourceUsage use in clResourceUsage) {
          if (use.Element is NavigationButton && ((NavigationButton)use.Element).SubFunction == ButtonFunction.Navigation) {
            // Navigation Buttons need special treatment because deletion must
            // not fail if child cannot be deleted
            ((Element)use.Element).Parent.DeleteChild ((NavigationButton)use.Element);
          } else if (!(use.Element is Page)) {
            System.Reflection.PropertyInfo pi = use.Element.GetType ().GetProperty (use.Property);
            try {
              pi.SetValue (use.Element, null, null);
            } catch (Exception e) {
              // A failed reset is only traced, so one element that rejects null does not stop the
              // remaining references from being cleared.
              Trace.WriteLine (String.Format ("W#Failed to set {0}.PageID to null: {1}", use.Element, e));
            }
          }
        }
      }
      // The page keeps no ID after deletion; if it is added again, PostElementAdded assigns a
      // fresh one.
      this.m_clPageID = null;
    }

    public override void Check (ICheckResult clResult, Device.CheckOptions enOptions) {
      base.Check (clResult, enOptions);
      // Only visible function pages and sub navigation pages are checked; the main navigation page
      // and hidden pages are skipped.
      if (this.Visible) {
        if (this is FunctionPage ||
            (this is NavigationPage && this.PageID != PageRef.MainNavigationPage)) {
          ResourceUsage[] clResourceUsage = Root.GetResourceUsage (this.PageID, true);
          bool boNavButtonFound = false;
          if (clResourceUsage != null) {
            foreach (ResourceUsage use in clResourceUsage) {
              if (use.Element is NavigationButton && ((NavigationButton)(use.Element)).SubFunction == ButtonFunction.Navigation) {
                boNavButtonFound = true;
                break;
              }
            }
          }
          // Two different errors: either no navigation button refers to the page at all, or
          // buttons exist but the page cannot be reached by walking down from the main navigation
          // page.
          if (!boNavButtonFound) {
            clResult.ReportError (CheckSeverity.Error, this, String.Format (ResFactory.ResourceManager.GetString ("Check_PageUnreachable"), Root.Device.TextResourceManager.GetText (this.Caption, 0)));
          } else if (!Root.MainNavigationPage.IsPageReachableFromHere (PageID)) {
            clResult.ReportError (CheckSeverity.Error, this, String.Format (ResFactory.ResourceManager.GetString ("Check_PageUnreachableViaNavigationHierarchy"), Root.Device.TextResourceManager.GetText (this.Caption, 0)));
          }
        }
      }
    }

    /// <summary>
    /// Hides PasswordUser while PasswordProtection is off, in addition to whatever the base class
    /// hides.
    /// </summary>
    protected override bool IsPropertyVisible (PropertyDescriptor prop) {
      if (!base.IsPropertyVisible (prop)) {
        return false;
      }
      if (prop.Name == "PasswordUser" && !PasswordProtection) {
        return false;
      }
      return true;
    }

    [Browsable (false)]
    public virtual ParamDesc ParamDesc {
      get { return ParamDesc.PageGeneric; }
    }

    public override void CreateImage (CreateImageContext ctxt) {
      // Communication object indexes are invalidated before writing. The field order below is the
      // order LoadFromImage reads back.
      InvalidateCommunicationObjectIndexes ();
      ShortcutBar shortcutBar = (ShortcutBar)Children[typeof (ShortcutBar)];
      ushort usSavePos = ctxt.WriteElementHeader (0, ParamDesc);
      ctxt.WriteElementData (Caption);
      ctxt.WriteElementData (Visible);
      ctxt.WriteElementData (PageID);
      // A parent page ID is written only for a navigation page nested in another navigation page;
      // all other pages write null.
      PageRef clParentPage = null;
      if (this is NavigationPage && Parent is NavigationPage) {
        clParentPage = ((NavigationPage)Parent).PageID;
      }
      ctxt.WriteElementData (clParentPage);
      // Only the presence of the shortcut bar is written; its buttons follow as ordinary children.
      ctxt.WriteElementData (shortcutBar != null);
      ctxt.WriteElementData (PasswordProtection);
      ctxt.WriteElementData (PasswordUser);
      // General settings go first and shortcut bar buttons next, so LoadFromImage finds the
      // shortcut buttons at the start of the child stream.
      Element generalSettings = Children[typeof (GeneralSettings)];
      if (generalSettings != null) {
        generalSettings.CreateImage (ctxt);
      }
      if (shortcutBar != null) {
        foreach (Element el in shortcutBar.Children) {
          el.CreateImage (ctxt);
        }
      }
      // Remaining children follow; the shortcut bar, general settings and sub navigation pages are
      // excluded because they are written elsewhere.
      foreach (Element el in Children) {
        if (!(el is ShortcutBar) && el != generalSettings && !(el is NavigationPage)) {
          el.CreateImage (ctxt);
        }
      }
      ctxt.PatchElementSize (usSavePos);
      // Sub navigation pages are written after the size patch, so they follow this page as
      // separate elements rather than nested ones, and each carries its own parent page ID.
      foreach (Element el in Children) {
        if (el is NavigationPage) {
          Trace.WriteLine (String.Format ("I#CreateImage({0}): rendering SubNavigationPage {1}", PageID.ToUInt16 (), ((NavigationPage)el).PageID.ToUInt16 ()));
          el.CreateImage (ctxt);
        }
      }
    }

    public override void LoadFromImage (LoadImageContext ctxt) {
      this.Caption = ctxt.ReadElementDataTextRef ();
      this.Visible = ctxt.ReadElementDataBool ();
      this.m_clPageID = ctxt.ReadElementDataPageRef ();
      PageRef clParentPage = ctxt.ReadElementDataPageRef ();
      // Only navigation pages keep the parent page ID; other pages read it just to move past it.
      if (this is NavigationPage) {
        ((NavigationPage)this).m_clParentPageID = clParentPage;
      }
      bool boShortcutBarVisible = ctxt.ReadElementDataBool ();
      this.PasswordProtection = ctxt.ReadElementDataBool ();
      this.PasswordUser = ctxt.ReadElementDataUserRef ();
      // The shortcut bar flag applies only to function pages; for any other page it is cleared, so
      // no children go into a bar.
      if (this is FunctionPage) {
        ((FunctionPage)this).ShortcutBarVisible = boShortcutBarVisible;
      } else {
        boShortcutBarVisible = false;
      }
      // The bar is looked up after ShortcutBarVisible has been set on the function page.
      ShortcutBar shortcutBar = boShortcutBarVisible ? (ShortcutBar)Children[typeof (ShortcutBar)] : null;
      bool boCanAddButtonsToShortcutBar = boShortcutBarVisible;
      uint uiShortcutButtonCount = 0;
      LoadImageContext clChildContext;
      while ((clChildContext = ctxt.ReadElementHeader ()) != null) {
        Element el = null;
        switch (clChildContext.CurrentParamDesc) {
        case ParamDesc.Container:
          el = new Container ();
          break;
        case ParamDesc.Button:
          el = Button.Create (clChildContext);
          break;
        case ParamDesc.BoolState:
          el = new BoolState ();
          break;
        case ParamDesc.ValueState:
          el = new ValueState ();
          break;
        case ParamDesc.ValueView:
          el = new ValueView ();
          break;
        case ParamDesc.ValueSet:
          el = new ValueSet ();
          break;
        case ParamDesc.ThermostatControl:
          el = new ThermostatControl ();
          break;
        case ParamDesc.SwitchControl:
          el = new SwitchControl ();
          break;
        case ParamDesc.PictureBox:
          el = new PictureBox ();
          break;
        case ParamDesc.GeneralSettings:
          // General settings are loaded into the existing child when there is one, instead of
          // adding a second; el stays null, so this does not end the run of shortcut buttons.
          GeneralSettings clGeneralSettings = (GeneralSettings)Children[typeof (GeneralSettings)];
          if (clGeneralSettings == null) {
            clGeneralSettings = new GeneralSettings ();
            AddChild (clGeneralSettings);
          }
          clGeneralSettings.LoadFromImage (clChildContext);
          break;
        case ParamDesc.Thermostat:
          el = new Thermostat ();
          break;
        case ParamDesc.TimerGeneral:
          el = new Timer ();
          break;
        case ParamDesc.AlarmMessage:
          el = new AlarmMessage ();
          break;
        case ParamDesc.PresenceSimulationGeneral:
          el = new PresenceSimulation ();
          break;
        case ParamDesc.LogicGate:
          el = new LogicGate ();
          break;
        case ParamDesc.SceneConfiguration:
          el = new SceneModule ();
          break;
        case ParamDesc.Locking:
          el = new LockModule ();
          break;
        case ParamDesc.PasswordUser:
          User clUser = new User ();
          clUser.LoadFromImage (clChildContext);
          // If the page already has a user 0, that user takes the loaded caption and password, so
          // no second user 0 is added; any other user ID is added as a new child.
          if (clUser.UserID.ToUInt16 () == 0) {
            User clAdminUser = null;
            foreach (Element child in Children) {
              if (child is User && ((User)child).UserID.ToUInt16 () == 0) {
                clAdminUser = (User)child;
                break;
              }
            }
            if (clAdminUser != null) {
              clAdminUser.Caption = clUser.Caption;    // Replace caption (ref!) of existing user 0
              clAdminUser.UserPassword = clUser.UserPassword;
            } else {
              AddChild (clUser);
            }
          } else {
            AddChild (clUser);
          }
          break;
        default:
          Trace.WriteLine (String.Format ("W#Page.LoadFromImage: ignoring unexpected child {0}", clChildContext.CurrentParamDesc));
          break;
        }
        if (el != null) {
          el.LoadFromImage (clChildContext);
          // Only an unbroken run of up to 3 navigation buttons at the start goes into the shortcut
          // bar. For example, with children GeneralSettings, button, button, Container, button,
          // the first two buttons go into the bar, and the Container and the last button go onto
          // the page.
          if (boCanAddButtonsToShortcutBar && uiShortcutButtonCount < 3 /* Max 3 shortcut buttons */ && el is NavigationButton) {
            shortcutBar.AddChild (el);
            ++uiShortcutButtonCount;
          } else {
            boCanAddButtonsToShortcutBar = false;
            AddChild (el);
          }
        }
      }
    }


    protected Page (SerializationInfo clInfo, StreamingContext clContext) : base (clInfo, clContext) {
    }
  }
}
