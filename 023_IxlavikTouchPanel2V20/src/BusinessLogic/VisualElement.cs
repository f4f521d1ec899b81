/*
 * Base for elements shown on a page, adding a visibility flag with undo support and a way to find
 * the enclosing page. InitializeCaption gives each element a globally unique standard caption,
 * except for shortcut bars and elements inside a Container, which keep an inherited caption.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic {
  [Serializable]
  [LocalizedText ("ElementClass_VisualElement")]
  public abstract class VisualElement : Element {

    bool m_boVisible;

    protected VisualElement () {
      this.m_boVisible = true;
    }

    [DefaultValue (true)]
    [LocalizedText ("Element_Visible", "1|PropCategory_Appearance")]
    [DisplayOrder (120)]
    public bool Visible {
      get { return this.m_boVisible; }
      set {
        if (value != this.m_boVisible) {
          // The change is recorded in its own undo transaction; on an exception the transaction is
          // ended without commit and the exception is rethrown.
          ParentUndoUnit clParentUndoUnit = this.StartUndoTransaction (false);
          try {
            bool boOldValue = this.m_boVisible;
            this.m_boVisible = value;
            PropertyChanged ("Visible", boOldValue, this.m_boVisible);
            this.EndUndoTransaction (clParentUndoUnit, true);
          } catch (Exception e) {
            EndUndoTransaction (clParentUndoUnit, false /*commit*/);
            throw;
          }
        }
      }
    }

    [Browsable (false)]
    public Page Page {
      // Walks up the parent chain to the nearest Page and returns null when the element is not
      // under any page.
      get {
        Element el = Parent;
        while (el != null && !(el is Page)) {
          el = el.Parent;
        }
        return (Page)el;
      }
    }

    public override void InitializeCaption () {
      Root clRoot = Root;
      if (clRoot == null) {
        return;
      }
      if (clRoot.Device == null) {
        return;
      }
      if (this is ShortcutBar) {
        // Bars have inherited caption
        return;
      }
      if (Parent is Container) {
        // Click areas in button have inherited caption
        return;
      }
      TextResourceManager clTextResourceManager = clRoot.Device.TextResourceManager;
      if (clTextResourceManager == null) {
        return;
      }
      string sBaseText = GetStdCaption (clTextResourceManager, UniquenessRule.Global);
      Caption = clTextResourceManager.FindOrAddTextResource (sBaseText);
    }

    protected VisualElement (SerializationInfo clInfo, StreamingContext clContext) : base (clInfo, clContext) {
    }
  }
}
