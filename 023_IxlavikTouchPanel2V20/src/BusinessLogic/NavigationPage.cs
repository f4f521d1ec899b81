using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// Specialized page for navigation between pages.
	/// </summary>
  [Serializable]
  [UIImage(UIElementImageIndex.NavigationPage)]
  [LocalizedText("ElementClass_NavigationPage")]
  public class NavigationPage : Page
  {
    /// <summary>
    /// No fixed page ID is given here. PreElementAdded may later make this page the main navigation
    /// page.
    /// </summary>
    public NavigationPage() : base (null)
		{
		}


    public bool IsPageReachableFromHere(PageRef clPageID)
    {
      // A new visited list for each call lets the recursion stop on cyclic page links.
      return IsPageReachableFromHereImpl(clPageID, Root, new ArrayList());
    }
    

		[Browsable(false)]
		public override int ImageIndex
		{
			get
			{
				// The main navigation page uses its own image index, separate from other
				// navigation pages.
				if (PageID == PageRef.MainNavigationPage)
					return 19;
				else
          return base.ImageIndex;
			}
		}


    public override Type[] PossibleChildTypes
    {
      // Navigation pages nest: they hold only navigation buttons and further navigation pages.
      get { return new Type[] {typeof(NavigationButton), typeof(NavigationPage)}; }
    }


    public override void PreElementAdded(Element clParent)
    {
      // After deserialization the first root's page must become MainPage.
      if ((m_clPageID == null) || m_clPageID.IsEmpty)
      {
        // Only a page added directly under Root while Root has no NavigationPage yet becomes the
        // main page. Later pages keep an empty ID.
        if ((clParent is Root) && (clParent.Children[typeof(NavigationPage)] == null))
          m_clPageID = PageRef.MainNavigationPage;
      }
  
      base.PreElementAdded(clParent);
    }
  

    public override bool CanDeleteChild(Element clChild)
    {
      if (!base.CanDeleteChild(clChild))
        return false;
      
      if ((clChild is NavigationButton) &&
        (((NavigationButton) clChild).SubFunction == ButtonFunction.Navigation))
      {
        // Deletion is only allowed if the naviation button's referenced navigation page
        // has another reference or is not referenced at all.
        PageRef clPageID = ((NavigationButton) clChild).PageID;
        
        // Empty or unresolved references, and references to the main page, never block deletion.
        if ((clPageID != null) && !clPageID.IsEmpty &&(clPageID != PageRef.MainNavigationPage) && (Root.GetPage(clPageID) != null))
        {
          // The button may go only if another navigation button also refers to the page, so that
          // page stays reachable.
          ResourceUsage[] aclReferences = Root.GetResourceUsage(clPageID, true);
          bool boNotOnlyReferenceToSelf = false;

          for (int i = 0; i < aclReferences.Length; i++)
          {
            if ((aclReferences[i].Element is NavigationButton) &&
              (aclReferences[i].Element != clChild))
            {
              boNotOnlyReferenceToSelf = true;
              break;
            }
          }

          if (!boNotOnlyReferenceToSelf)
            return false;
        }
      }
      else if (clChild is NavigationPage)
      {
        // Check referenced pages of the navigation page and its sub navigation pages.
        ArrayList aclReferencedPageIDs = new ArrayList();

        ((NavigationPage) clChild).CollectReferencedPageIDs(aclReferencedPageIDs);

        // Every page referenced inside the subtree being deleted needs a referring navigation
        // button elsewhere, otherwise deletion is refused.
        foreach (PageRef clPageID in aclReferencedPageIDs)
        {
          ResourceUsage[] aclReferences = Root.GetResourceUsage(clPageID, true);
          bool boOtherReferenceFound = false;

          for (int i = 0; i < aclReferences.Length; i++)
          {
            if (aclReferences[i].Element is NavigationButton)
            {
              // Check if the navigation button is below the navigation page
              // we are trying to delete.
              Element clElement = ((NavigationButton) aclReferences[i].Element).Parent;
              // Climb from the referring button. Reaching clChild means the button lies inside the
              // page being deleted.
              while (clElement != null)
              {
                if (clElement == clChild)
                  break;
                clElement = clElement.Parent;
              }
              // A navigation-button reference inside the subtree is skipped; the first one outside
              // counts as another reference.
              if (clElement != null)
                continue;

              boOtherReferenceFound = true;
              break;
            }
          }

          if (!boOtherReferenceFound)
            return false;
        }
      }

      return true;
    }


    /// <summary>
    /// Recurses into nested navigation pages and adds each non-empty page ID once. Browser buttons
    /// are ignored.
    /// </summary>
    private void CollectReferencedPageIDs(ArrayList clPageIDs)
    {
      foreach (Element clChild in Children)
      {
        if ((clChild is NavigationButton) &&
          (((NavigationButton) clChild).SubFunction == ButtonFunction.Navigation))
        {
          // Add this page if not already in the list.
          PageRef clPageID = ((NavigationButton) clChild).PageID;
          if ((clPageID != null) && !clPageID.IsEmpty && !clPageIDs.Contains(clPageID))
            clPageIDs.Add(clPageID);
        }
        else if (clChild is NavigationPage)
        {
          ((NavigationPage) clChild).CollectReferencedPageIDs(clPageIDs);
        }
      }
    }
  

    public override bool CanMoveElement(Element clElement, int sdwIndex)
    {
      if (!base.CanMoveElement(clElement, sdwIndex))
        return false;

      if ((clElement is NavigationButton) &&
        (((NavigationButton) clElement).SubFunction == ButtonFunction.Navigation))
      {
        // Check if page of this button is referenced not only by this button.
        NavigationButton clButton = (NavigationButton) clElement;
        PageRef clPageID = clButton.PageID;
        if ((clPageID != null) && !clPageID.IsEmpty &&(clPageID != PageRef.MainNavigationPage)&& (Root.GetPage(clPageID) != null))
        {
          // Check if the navigation page this button refers to is any of the
          // navigation pages the button is moved to from, i.e. moved to another navigation
          // page.
          bool boButtonRefersToCurrentPage = false;
          // Walk this page and its navigation-page ancestors. On a match, clTmp stays on the page
          // the button refers to.
          NavigationPage clTmp = this;
          while (clTmp != null)
          {
            if (clPageID == clTmp.PageID)
            {
              boButtonRefersToCurrentPage = true;
              break;
            }

            clTmp = clTmp.Parent as NavigationPage;
          }

          if (boButtonRefersToCurrentPage)
          {
            // Referring buttons are searched below the main navigation page.
            ResourceUsage[] aclReferences = Root.MainNavigationPage.GetResourceUsage(clPageID, true);
            bool boOtherReferenceFound = false;

            for (int i = 0; i < aclReferences.Length; i++)
            {
              if ((aclReferences[i].Element is NavigationButton) &&
                (((NavigationButton) aclReferences[i].Element).SubFunction == ButtonFunction.Navigation) &&
                (aclReferences[i].Element != clElement))
              {
                // Check if other naviation button is above the navigation page
                // we are trying to move the button from.

                NavigationButton clReferringButton = (NavigationButton) aclReferences[i].Element;
                // A referring button outside the target page's subtree is another path to it, so
                // the move is allowed.
                if (!clTmp.IsAncestorOf(clReferringButton))
                {
                  boOtherReferenceFound = true;
                  break;
                }
              }
            }
            
            // Refuse a move that would leave the page reachable only from inside itself.
            if (!boOtherReferenceFound)
              return false;
          }
        }
      }

      return true;
    }


    /// <summary>
    /// Moves root-level navigation pages whose stored parent ID equals this page's ID under this
    /// page, then repeats for the nested pages.
    /// </summary>
    public void FixUpAfterLoadImage()
    {
      Root clRoot = Root;
      int sdwIndex = 0;

      while (sdwIndex < clRoot.Children.Count)
      {
        Element clElement = clRoot.Children[sdwIndex];
        
        if ((clElement is NavigationPage) && (((NavigationPage)clElement).m_clParentPageID == PageID))
        {
          NavigationPage clSubNavigationPage = (NavigationPage) clElement;

          // We got a sub navigation page which has this page as its parent. Find
          // appropriate position of the navigation button pointing to that sub navigation
          // page.
          int sdwButtonPos = -1;
          for (int i = 0; i < Children.Count; i++)
          {
            Element clButton = Children[i];
            if ((clButton is NavigationButton) &&
              (((NavigationButton)clButton).SubFunction == ButtonFunction.Navigation) &&
              (((NavigationButton)clButton).PageID == clSubNavigationPage.PageID))
            {
              // Place the sub page directly after the button that points to it. Without such a
              // button, -1 is passed unchanged.
              sdwButtonPos = i + 1;
              break;
            }
          }

          Trace.WriteLine(string.Format("I#FixUpAfterLoadImage({0}): moving SubNavigationPage {1} to here", m_clPageID.ToUInt16(), clSubNavigationPage.PageID.ToUInt16()));
          InternalMoveElement(clSubNavigationPage, sdwButtonPos);
        }
        else
        {
          // The index advances only when nothing was moved at this position.
          sdwIndex++;
        }
      }

      // Fix up sub navigation pages.
      for (int i = 0; i < Children.Count; i++)
      {
        // The recursion runs after the moves, so moved sub pages collect their own sub pages too.
        Element clElement = Children[i];
        if (clElement is NavigationPage)
        {
          ((NavigationPage) clElement).FixUpAfterLoadImage();
        }
      }
    }


    public override ParamDesc ParamDesc
    {
      get { return Ixlavik.TouchPanel2V20.BusinessLogic.ParamDesc.PageNavigation; }
    }

    /// <summary>
    /// Member variable is public for speed reasons, don't access from outside Ixlavik.TouchPanel2V20.BusinessLogic!
    /// </summary>
    public PageRef m_clParentPageID;


    #region Private

    private bool IsPageReachableFromHereImpl(PageRef clPageID, Root clRoot, ArrayList clPagesAlreadyVisited)
    {
      // This page is marked before its children are scanned, so a link back to it is not followed
      // again.
      clPagesAlreadyVisited.Add(PageID);
      
      for (int i = 0; i < Children.Count; i++)
      {
        Element clElement = Children[i];
        // Hidden buttons and browser buttons do not count as a path.
        if ((clElement is NavigationButton) &&
          ((NavigationButton) clElement).Visible &&
          (((NavigationButton) clElement).SubFunction == ButtonFunction.Navigation))
        {
          PageRef clPageID1 = ((NavigationButton) clElement).PageID;
          
          if (clPageID1 == clPageID)
            return true;
          else if (!clPagesAlreadyVisited.Contains(clPageID1))
          {
            // The search recurses only into targets that are navigation pages.
            Page clPage = clRoot.GetPage(clPageID1);
            if ((clPage is NavigationPage) && ((NavigationPage)clPage).IsPageReachableFromHereImpl(clPageID, clRoot, clPagesAlreadyVisited))
              return true;
          }
        }
      }

      return false;
    }

    #endregion Private


    #region Serialization
    
    protected NavigationPage(SerializationInfo clInfo, StreamingContext clContext) :
      base(clInfo, clContext)
    {}

    #endregion Serialization


	}  // NavigationPage


	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
}
