/*
 * Models a page that holds only non-visual function modules. The order of PossibleChildTypes also
 * decides where new children go: GetChildDefaultPosition places a child before existing children
 * of later-listed types. CanAddChildren limits single-instance types to one instance and allows
 * scene modules only under the old scene philosophy. CanDeleteChild protects general settings and
 * the user whose ID is 0. DeleteChild first nulls out other elements' references to a deleted
 * user. Image creation starts a fix-up list in the context, which
 * CreateImageFixUpCommunicationObjects later replays and clears. The page cannot be copied or cut.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  ///////////////////////////////////////////////////////////////////////////////
  ///////////////////////////////////////////////////////////////////////////////

  /// <summary>
  /// Specialized page which only holds non visual function modules.
  /// </summary>
  [Serializable]
  [UIImage(UIElementImageIndex.NonVisualFunctionsPage)]
  [LocalizedText("ElementClass_NonVisualFunctionsPage")]
  public class NonVisualFunctionsPage : Page
  {
    /// <summary>
    /// The page always uses the fixed NonVisualFunctionsPage reference.
    /// </summary>
    public NonVisualFunctionsPage() :
      base(PageRef.NonVisualFunctionsPage)
    {}


    public override Type[] PossibleChildTypes
    {
      get { return new Type[] {typeof(GeneralSettings),
                               typeof(SceneModule),
                               typeof(LogicGate),
                               typeof(LockModule),
                               typeof(User) }; }
    }


    protected override int GetChildDefaultPosition(Element clChild)
    {
      Type[] atPossibleChildTypes = PossibleChildTypes;

      // For example, a LogicGate sits at index 2, so the succeeding types are {LockModule, User}.
      // A type that is not listed gives -1, so the copy below takes all five types.
      int nIndexInPossibleChildTypes =
        Array.IndexOf(atPossibleChildTypes, clChild.GetType());

      // The last listed type, User, returns -1 without searching the children.
      if (nIndexInPossibleChildTypes == (atPossibleChildTypes.Length - 1))
        return -1;

      Type[] atSucceedingTypes = new Type[atPossibleChildTypes.Length - 1 - nIndexInPossibleChildTypes];
      Array.Copy(atPossibleChildTypes, nIndexInPossibleChildTypes + 1, atSucceedingTypes, 0, atPossibleChildTypes.Length - 1 - nIndexInPossibleChildTypes);

      // The result is whatever Children.IndexOf reports for the later types.
      int nSucceedingIndex = Children.IndexOf(atSucceedingTypes);

      return nSucceedingIndex;
    }


    public override int CanAddChildren(Type clType)
    {
      int nResult = base.CanAddChildren(clType);

      // Only a non-zero base result is refined here. A zero from the base is returned unchanged.
      if (nResult != 0)
      {
        if ((clType == typeof(GeneralSettings)) ||
          (clType == typeof(Thermostat)) ||
          (clType == typeof(PresenceSimulation)) ||
          (clType == typeof(SceneModule)) ||
          (clType == typeof(Timer)))
        {
          // An existing child of a single-instance type blocks a second one. If there is none, the
          // result is set to 1, replacing the base count.
          if (Children[clType] != null)
            nResult = 0;
          // Scene modules are only allowed with the old scene philosophy.
          else if ((clType == typeof(SceneModule)) &&
                   (Root != null) &&
                   (Root.GeneralSettings.ScenePhilosophy != ScenePhilosophy.OldConcept))
            nResult = 0;
          else
            nResult = 1;
        }
      }
      
      return nResult;
    }


    public override void AddChild(Element clChild, int sdwIndex)
    {
      // The child must be addable and must not already have a parent; otherwise ArgumentException
      // is thrown before any undo unit starts.
      if (!CanAddChild(clChild))
        throw new ArgumentException();

      if (clChild.Parent != null)
        throw new ArgumentException();

      // Wraps the insertion and the ChildAdded notification in one undo unit, which is ended with
      // false and the exception rethrown on failure.
      ParentUndoUnit ctxt = StartUndoTransaction(true, "");

      try
      {
        InternalAddChild(clChild, sdwIndex);
        
        ChildAdded(clChild);

        EndUndoTransaction(ctxt, true);
      }
      catch (Exception)
      {
        EndUndoTransaction(ctxt, false);
        throw;
      }
    }


    public override bool CanDeleteChild(Element child)
    {
      if (!base.CanDeleteChild(child))
        return false;

      // Can't delete general settings.
      if (child is GeneralSettings)
        return false;

      // Can't delete admin user.
      if (child is User)
      {
        if (((User) child).UserID.ToUInt16() == 0)
          return false;
      }

      return true;
    }


    public override void DeleteChild(Element clChild)
    {
      if (!CanDeleteChild(clChild))
        throw new ArgumentException();

      ResourceUsage[] auResUse = null;
      // Only a deleted User has its references cleared; for any other child auResUse stays null.
      if (clChild is User)
      {
        auResUse = Root.GetResourceUsage(((User) clChild).UserID);
      }

      if (auResUse != null)
      {
        foreach (ResourceUsage stResUse in auResUse)
        {
          if (stResUse.Element != clChild)
          {
            // Each referencing element other than the user itself gets its named property set to
            // null by reflection. The name must match a public property, otherwise GetProperty
            // returns null and the call throws.
            System.Reflection.PropertyInfo clPropInfo =
              stResUse.Element.GetType().GetProperty(stResUse.Property);
            clPropInfo.SetValue(stResUse.Element, null, null);
          }
        }
      }

      // The index is taken before removal, so ChildDeleted receives the child's former position.
      int sdwIndex = Children.IndexOf(clChild);

      InternalDeleteChild(clChild);

      ChildDeleted(clChild, sdwIndex);
    }


    [Browsable(false)]
    public override bool CanCopy
    {
      get { return false; }
    }


    [Browsable(false)]
    public override bool CanCut
    {
      get { return false; }
    }


    public override void CreateImage(CreateImageContext ctxt)
    {
      // Starts an empty list in the context before the base image is built, so the later fix-up
      // pass has a list to walk.
      ctxt.m_astRegisterFixUpCommunicationObjectsData = new ArrayList();

      base.CreateImage(ctxt);
    }


    public void CreateImageFixUpCommunicationObjects(CreateImageContext ctxt)
    {
      // The list is set to null once replayed, so a second call finds no list and does nothing.
      if (ctxt.m_astRegisterFixUpCommunicationObjectsData != null)
      {
        foreach (CreateImageContext.RegisterFixUpCommunicationObjectsData stData in ctxt.m_astRegisterFixUpCommunicationObjectsData)
        {
          stData.m_clElement.FixUpCommunicationObjects(ctxt, stData.m_wOffsObjIndex);
        }
        ctxt.m_astRegisterFixUpCommunicationObjectsData = null;
      }
    }


    #region Serialization
    
    protected NonVisualFunctionsPage(SerializationInfo clInfo, StreamingContext clContext) :
      base(clInfo, clContext)
    {}

    #endregion Serialization
  }


  ///////////////////////////////////////////////////////////////////////////////
  ///////////////////////////////////////////////////////////////////////////////
}
