/*
 * Models the root of a touch panel configuration tree. It owns the top-level pages, finds pages,
 * navigation buttons and users by reference, and rules on which children may be added, moved,
 * copied or deleted. It also writes the whole tree to a binary image and reads it back. A Root is
 * built either fully populated (a main navigation page, plus a NonVisualFunctionsPage holding
 * GeneralSettings and user 0) or in an unloaded form that LoadFromImage then completes. The Device
 * reference is not serialized and comes from the constructor, CreateUnloadedRoot or
 * InternalSetDevice.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	// --------------------------------------------------

	[Serializable]
	[LocalizedText("ElementClass_Root")]
    [UIImage(UIElementImageIndex.Root)]
    public class Root: Element
    {
        // --------------------------------------------------
        // Data members
        
        [NonSerialized]
		private Device		m_clDevice;
        /// <summary>
        /// True only while LoadFromImage runs; its finally block clears it, so it cannot stay set
        /// after a failed load. Other classes in the assembly read it through InLoadFromImage.
        /// </summary>
        [NonSerialized]
        private bool		m_boInLoadFromImage = false;

        // --------------------------------------------------
		// Constructors

		public Root(Device clDevice)
		{
			// Builds a complete default tree: a main navigation page, then a
			// NonVisualFunctionsPage that holds GeneralSettings and user 0.
			m_clDevice = clDevice;

			NavigationPage clMainPage = new NavigationPage();
			InternalAddChild(clMainPage);

			NonVisualFunctionsPage clNonVisualFunctions = new NonVisualFunctionsPage();
			InternalAddChild(clNonVisualFunctions);

			GeneralSettings clSettings = new GeneralSettings();
			clNonVisualFunctions.AddChild(clSettings);

			// User 0 is the built-in technician account. Its caption is only looked up when a
			// device is given, because the text resource manager is reached through the device.
			User clTechnician = new User(new UserRef((ushort)0));
			if (clDevice != null)
			{
				clTechnician.Caption = clDevice.TextResourceManager.FindOrAddTextResource("Administrator");
			}
			clNonVisualFunctions.AddChild(clTechnician);
		}

		/// <summary>
		/// Creates no children, so CreateUnloadedRoot can add just the non-visual page; the device
		/// stays null until assigned.
		/// </summary>
		private Root()
		{
			m_clDevice = null;
		}

		/// <summary>
		/// Creates an unloaded instance of a Root without the children elements expected in the constructor.
		/// </summary>
		/// <returns>The new instance.</returns>
		public static Root CreateUnloadedRoot(Device clDevice)
		{
			Root clRoot = new Root();
			clRoot.m_clDevice = clDevice;

			// No navigation page is created here; LoadFromImage adds a main navigation page when
			// the image brings none.
			NonVisualFunctionsPage clNonVisualFunctions = new NonVisualFunctionsPage();
			clRoot.InternalAddChild(clNonVisualFunctions);

			GeneralSettings clSettings = new GeneralSettings();
			// Both page references start empty; LoadFromImage points NavigationHomePageID at the
			// main navigation page if it is still empty after loading.
			clSettings.NavigationHomePageID = new PageRef();
			clSettings.StandardPageID = new PageRef();
			clNonVisualFunctions.AddChild(clSettings);

			User clTechnician = new User(new UserRef((ushort)0));
            if (clDevice != null)
            {
			    clTechnician.Caption = clDevice.TextResourceManager.FindOrAddTextResource("Administrator");
            }
			clNonVisualFunctions.AddChild(clTechnician);

			return clRoot;
		}

        // --------------------------------------------------
        // Properties

        [Browsable(false)]
		public Device Device
		{
			get { return m_clDevice; }
		}

		public Page GetPage(PageRef clPageID)
		{
			// Casting to object makes the null test a plain reference comparison, bypassing any
			// operator overload on PageRef. A null or empty reference returns null without
			// searching.
			if ((object)clPageID == null || clPageID.IsEmpty)
				return null;

			// Search in root for standard pages
			foreach (Element clElement in Children)
			{
				// The first pass matches direct children of any Page type, so a top-level page
				// wins over a nested one with the same ID.
				if (clElement is Page && clPageID.Equals(((Page)clElement).PageID))
					return (Page)clElement;
			}

			// Check all navigation pages for subpage
			foreach (Element clElement in Children)
			{
				// The second pass descends into each top-level navigation page, where only nested
				// NavigationPages can match.
				if (clElement is NavigationPage)
				{
					Page clPage = FindSubNavigationPage((NavigationPage)clElement, clPageID, null);
					if (clPage != null)
						return clPage;
				}
			}

			return null;
		}

		/// <summary>
		/// Depth-first search through nested NavigationPages. clExclude is never returned, but its
		/// own children are still searched. clPageID must not be null here because Equals is called
		/// on it.
		/// </summary>
		internal static Page FindSubNavigationPage(NavigationPage clNavigationPage, PageRef clPageID, Page clExclude)
		{
			foreach (Element clElement in clNavigationPage.Children)
			{
				if (clElement is NavigationPage)
				{
					if (clElement != clExclude && clPageID.Equals(((NavigationPage)clElement).PageID))
						return (Page)clElement;
					else
					{
						Page clPage = FindSubNavigationPage((NavigationPage)clElement, clPageID, clExclude);
						if (clPage != null)
							return clPage;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Depth-first search for the first NavigationButton whose PageID equals clPageID by the ==
		/// operator, descending into nested NavigationPages. Other child types are ignored.
		/// </summary>
		internal static NavigationButton FindNavigationButton(NavigationPage clNavigationPage, PageRef clPageID)
		{
			foreach (Element clElement in clNavigationPage.Children)
			{
				if (clElement is NavigationButton)
				{
					if (((NavigationButton)clElement).PageID == clPageID)
						return (NavigationButton)clElement;
				}
				else if (clElement is NavigationPage)
				{
					NavigationButton clButton = FindNavigationButton((NavigationPage)clElement, clPageID);
					if (clButton != null)
						return clButton;
				}
			}

			return null;
		}

		public User GetUser(UserRef clUserID)
		{
			// Users are only sought among direct children of the NonVisualFunctionsPage. A null or
			// empty ID, or a missing page, returns null.
			if ((object)clUserID == null || clUserID.IsEmpty)
				return null;

			NonVisualFunctionsPage clNonVisualFunctions = NonVisualFunctionsPage;
			if (clNonVisualFunctions == null)
				return null;

			foreach (Element clElement in clNonVisualFunctions.Children)
			{
				if (clElement is User && clUserID.Equals(((User)clElement).UserID))
					return (User)clElement;
			}
			return null;
		}

		[Browsable(false)]
		public GeneralSettings GeneralSettings
		{
			get
			{
				// Returns null while no NonVisualFunctionsPage exists, which an unloaded or partly
				// loaded root can have.
				NonVisualFunctionsPage clNonVisualFunctions = NonVisualFunctionsPage;
				if (clNonVisualFunctions == null)
					return null;
				return (GeneralSettings)clNonVisualFunctions.Children[typeof(GeneralSettings)];
			}
		}

		[Browsable(false)]
		public NonVisualFunctionsPage NonVisualFunctionsPage
		{
			get { return (NonVisualFunctionsPage)Children[typeof(NonVisualFunctionsPage)]; }
		}

		[Browsable(false)]
		public NavigationPage MainNavigationPage
		{
			// Resolved through GetPage with the fixed main page reference, so it is null while no
			// page carries that ID. An unloaded root is one such case until LoadFromImage
			// finishes.
			get { return (NavigationPage)GetPage(PageRef.MainNavigationPage); }
		}

        [Browsable(false)]
        internal bool InLoadFromImage
        {
            get { return m_boInLoadFromImage; }
        }

		/// <summary>
		/// The order of this array drives GetChildDefaultPosition, so reordering or inserting a
		/// type changes where new children are placed.
		/// </summary>
		public override Type[] PossibleChildTypes
		{
			get
			{
				return new Type[] 
				{ 
					typeof(NonVisualFunctionsPage), 
					typeof(NavigationPage),
					typeof(FunctionPage), 
					typeof(Thermostat), 
					typeof(PresenceSimulation), 
					typeof(Timer),
					typeof(AlarmModule)
				};
			}
		}

		/// <summary>
		/// Placement follows the order of PossibleChildTypes. For a FunctionPage (index 2), the
		/// search types are Thermostat, PresenceSimulation, Timer and AlarmModule, and the result
		/// is the position Children.IndexOf finds for them. An AlarmModule, the last type, returns
		/// -1 at once.
		/// </summary>
		protected override int GetChildDefaultPosition(Element clChild)
		{
			Type[] aChildTypes = this.PossibleChildTypes;
			int nIndex = Array.IndexOf(aChildTypes, (System.Type)clChild.GetType());
			if (nIndex == aChildTypes.Length - 1)
				return -1;

			System.Type[] aSearchTypes = new Type[aChildTypes.Length - 1 - nIndex];
			Array.Copy(aChildTypes, nIndex + 1, aSearchTypes, 0, aChildTypes.Length - 1 - nIndex);
			return Children.IndexOf(aSearchTypes);
		}

		public override int CanAddChildren(System.Type clType)
		{
			// Only when the base check allows the type is the extra rule applied. A
			// NonVisualFunctionsPage, or any PredefinedFunctionPage subclass, is allowed once: 0
			// if a child of that exact type already exists, otherwise 1.
			int nResult = base.CanAddChildren(clType);
			if (nResult != 0)
			{
				// No double NonVisualFunctionsPage
				if (clType == typeof(NonVisualFunctionsPage) || clType.IsSubclassOf(typeof(PredefinedFunctionPage)))
				{
					if (Children[clType] != null)
						nResult = 0;
					else
						nResult = 1;
				}
			}
			return nResult;
		}

		/// <summary>
		/// Beyond the base checks, a NavigationPage that is not a direct child of this root is
		/// refused.
		/// </summary>
		public override bool CanMoveElement(Element clElement, int sdwIndex)
		{
			if (! base.CanMoveElement(clElement, sdwIndex))
				return false;

			// NavigationPage can only be moved at toplevel
			if (clElement is NavigationPage && clElement.Parent != this)
				return false;

			return true;
		}

		public override bool CanAddCopyOf(Element clOriginal, int sdwIndex)
		{
			if (! base.CanAddCopyOf(clOriginal, sdwIndex))
				return false;

			// NavigationPage cannot be copied and pasted
			if (clOriginal is NavigationPage)
				return false;

			return true;
		}

		/// <summary>
		/// Keeps at least one NavigationPage among the root's direct children: with a count of 1,
		/// deletion is refused. The NonVisualFunctionsPage is never deletable.
		/// </summary>
		public override bool CanDeleteChild(Element child)
		{
			if (! base.CanDeleteChild(child))
				return false;

			// Cannot delete last remaining NavigationPage
			if (child is NavigationPage && Children.GetCountOfType(typeof(NavigationPage)) < 2)
				return false;

			// Cannot delete predefined page
			if (child is NonVisualFunctionsPage)
				return false;

			return true;
		}

		/// <summary>
		/// The root itself can be neither copied nor cut.
		/// </summary>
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

        /// <summary>
        /// ImageMinVersion and ImageVersion bound the versions LoadFromImage accepts. ImageVersion
        /// is also the version that CreateImage writes.
        /// </summary>
        public static ushort ImageMinVersion
        {
            get
            {
                return 259;
            }
        }

        public static ushort ImageVersion
        {
            get
            {
                return 514;
            }
        }

        // --------------------------------------------------
        // Serialization

        public override void CreateImage(CreateImageContext ctxt)
        {
            // Cached communication object indexes are invalidated before any page is written.
            InvalidateCommunicationObjectIndexes();
            // The header reserves a size field whose offset is kept in dwpOffsetSize.
            // PatchElementSize fills it in at the end, so every write for this element must come
            // before that call.
            ushort dwpOffsetSize = ctxt.WriteElementHeader(0, ParamDesc.StartIndicator);
            ctxt.WriteElementData(Caption);
            ctxt.WriteElementData(ImageVersion);
            ctxt.WriteElementData((ushort)Device.ManufacturerID);
            ctxt.WriteElementData((ushort)Device.ApplicationProgramNumber);

            // The write order is fixed: non-visual page, function pages, navigation pages,
            // predefined pages. The communication object fix-up comes last, after every page is
            // written.
            NonVisualFunctionsPage clNonVisualFunctions = NonVisualFunctionsPage;
            if (clNonVisualFunctions != null)
                clNonVisualFunctions.CreateImage(ctxt);

            // Function pages first
            foreach (Element clElement in Children)
            {
                if (clElement is FunctionPage)
                    clElement.CreateImage(ctxt);
            }

            // Then navigation pages
            foreach (Element clElement in Children)
            {
                if (clElement is NavigationPage)
                    clElement.CreateImage(ctxt);
            }

            // Then predefined pages
            foreach (Element clElement in Children)
            {
                if (clElement is PredefinedFunctionPage)
                    clElement.CreateImage(ctxt);
            }

            // Finally, pass fixup attribute to nonvisualfunctions page
            if (clNonVisualFunctions != null)
                clNonVisualFunctions.CreateImageFixUpCommunicationObjects(ctxt);

            ctxt.PatchElementSize(dwpOffsetSize);
        }

        public override void LoadFromImage(LoadImageContext ctxt)
        {
            // The flag is set before the existing children are removed, so the whole rebuild,
            // removals included, runs with InLoadFromImage true.
            m_boInLoadFromImage = true;
            while (Children.Count > 0)
                Children.Remove(Children[0]);

            try
            {
                Caption = ctxt.ReadElementDataTextRef();
                // The version is read as two bytes and set on the context. The context's combined
                // value must lie between ImageMinVersion and ImageVersion, or the load aborts with
                // a low or high version reason.
                byte bVersionMajor = ctxt.ReadElementDataByte();
                byte bVersionMinor = ctxt.ReadElementDataByte();
                ctxt.SetVersion(bVersionMajor, bVersionMinor);
                if (ctxt.Version < ImageMinVersion)
                {
                    Trace.WriteLine(String.Format("W#LoadFromImage: Unexpected version {0}.{1} (too low)", bVersionMajor, bVersionMinor));
                    throw new LoadImageException(ctxt.CurrentParamDesc, LoadImageException.Reason.UnknownVersionLow, ctxt.Version);
                }
                if (ctxt.Version > ImageVersion)
                {
                    Trace.WriteLine(String.Format("W#LoadFromImage: Unexpected version {0}.{1} (too high)", bVersionMajor, bVersionMinor));
                    throw new LoadImageException(ctxt.CurrentParamDesc, LoadImageException.Reason.UnknownVersionHigh, ctxt.Version);
                }

                // These defaults apply when the image version is below the threshold checked next;
                // older images carry no identity fields.
                UInt16 wManufacturerID = 0x1E;
                UInt16 wApplicationID = 0x47B0;   //Change NOV - new Image

                if (ctxt.Version >= 0x0105) //READ MANUFACTURER ID AND APPLICATIONID
                {
                    wManufacturerID = ctxt.ReadElementDataWord();
                    wApplicationID = ctxt.ReadElementDataWord();
                }
               
                // A device with no manufacturer yet takes its identity from the image. Otherwise
                // both values must match exactly, or the load fails with the two manufacturer IDs
                // in the exception.
                if (Device.ManufacturerID == 0)
                {
                    Trace.WriteLine(String.Format("W#LoadFromImage: Setting ManufacturerID/ApplicationID = {0}/{1:X4} in LoadFromImage",
                        wManufacturerID, wApplicationID));
                    Device.ManufacturerID = (byte)wManufacturerID;
                    Device.ApplicationProgramNumber = wApplicationID;
                }
                else if (Device.ManufacturerID != wManufacturerID || Device.ApplicationProgramNumber != wApplicationID)
                {
                    Trace.WriteLine(String.Format("W#LoadFromImage: Unexpected ManufacturerID/ApplicationID {0}/{1:X4} instead of {2}/{3:X4}", 
                        wManufacturerID, wApplicationID,Device.ManufacturerID,Device.ApplicationProgramNumber));
                    throw new LoadImageException(ctxt.CurrentParamDesc, LoadImageException.Reason.UnknownApplicationProgramNumber, 
                    		new byte[] { (byte)wManufacturerID, (byte)Device.ManufacturerID });
                }


                LoadImageContext clChildContext;
                // Each child header yields a sub-context until ReadElementHeader returns null.
                // Unknown descriptors are traced and skipped.
                while ((clChildContext = ctxt.ReadElementHeader()) != null)
                {
                    Element clChild = null;

                    switch (clChildContext.CurrentParamDesc)
                    {
                        case ParamDesc.PageGeneric:
                            // Generic page data is loaded into the existing
                            // NonVisualFunctionsPage, or into a newly added one, so at most one
                            // such page results.
                            NonVisualFunctionsPage clNonVisualFunctions = (NonVisualFunctionsPage)Children[typeof(NonVisualFunctionsPage)];
                            if (clNonVisualFunctions == null)
                            {
                                clNonVisualFunctions = new NonVisualFunctionsPage();
                                AddChild(clNonVisualFunctions);
                            }
                            clNonVisualFunctions.LoadFromImage(clChildContext);
                            break;

                        case ParamDesc.PageFunction:
                            clChild = new FunctionPage();
                            break;

                        // The page ID is peeked: skip three, read the ID, then rewind five so the
                        // page's own LoadFromImage starts where it expects. An image page carrying
                        // the main ID reloads the existing main page instead of adding a second
                        // one.
                        case ParamDesc.PageNavigation:
                            // Skip UI-Version
                            clChildContext.Skip(3);

                            // Extract ID and skip back
                            PageRef clNavigationPageID = clChildContext.ReadElementDataPageRef();
                            clChildContext.Skip(-5);

                            if (clNavigationPageID.Equals(PageRef.MainNavigationPage) && GetPage(PageRef.MainNavigationPage) != null)
                                GetPage(PageRef.MainNavigationPage).LoadFromImage(clChildContext);
                            else
                                clChild = new NavigationPage();
                            break;

                        case ParamDesc.PageFunctionPredefined:
                            // The factory chooses the concrete predefined page from the context;
                            // the child is loaded and added below like any other page.
                            clChild = PredefinedFunctionPage.CreateFromImageContext(clChildContext);
                            break;

                        default:
                            Trace.WriteLine(String.Format("W#Root.LoadFromImage: ignoring unexpected child {0}", clChildContext.CurrentParamDesc));
                            break;
                    }

                    if (clChild != null)
                    {
                        clChild.LoadFromImage(clChildContext);

                        // Add the new page after pages already loaded, so their dependencies are resolved before loading of this page.
                        // The NonVisualFunctionsPage (if present) is already loaded to simplify dependency resolution, so it is
                        // placed to the last position here.
                        AddChild(clChild);
                    }
                }

                // Fix up navigation pages, create main page if missing
                NavigationPage clNavigationPage = MainNavigationPage;
                // Only a main page that came from the image, or already existed, is fixed up; a
                // page created just below is not.
                if (clNavigationPage != null)
                    clNavigationPage.FixUpAfterLoadImage();
                if (clNavigationPage == null)
                {
                    // No main page in imported blob
                    // Insert after all other customized pages but before the NonVisualFunctionsPage
                    clNavigationPage = new NavigationPage();
                    // After this, GeneralSettings is used without a null check, so the
                    // NonVisualFunctionsPage and its GeneralSettings must exist here. An empty
                    // home page reference then takes the main page's ID.
                    InternalAddChild(clNavigationPage);
                }

                // Fix up general settings
                if (GeneralSettings.NavigationHomePageID == null || GeneralSettings.NavigationHomePageID.IsEmpty)
                    GeneralSettings.NavigationHomePageID = clNavigationPage.PageID;


                // Initialize Caption of SceneChannel
                NonVisualFunctionsPage clNonVisualPage = this.NonVisualFunctionsPage;
                // Scene channel captions are initialized only after every page has loaded. A
                // missing non-visual page or SceneModule skips this step.
                if (clNonVisualPage != null)
                {
                    SceneModule clSceneModule = (SceneModule)clNonVisualPage.Children[typeof(SceneModule)];
                    if (clSceneModule != null)
                    {
                        foreach (Element clSceneElement in clSceneModule.Children)
                        {
                            if (clSceneElement is SceneChannel)
                            {
                                ((SceneChannel)clSceneElement).InitializeCaption();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs even when a version or identity check throws; children removed before the
                // failure are not restored.
                m_boInLoadFromImage = false;
            }
        }


        /// <summary>
        /// Deserialization constructor. The non-serialized device reference stays null until
        /// InternalSetDevice assigns it.
        /// </summary>
        protected Root(System.Runtime.Serialization.SerializationInfo clInfo, System.Runtime.Serialization.StreamingContext clContext)
			: base(clInfo, clContext)
		{
		}

		// --------------------------------------------------
		// Internal methods

		internal void InternalSetDevice(Device clDevice)
		{
			// Attaches the device for construction paths that leave it null, such as
			// deserialization.
			m_clDevice = clDevice;
		}
    }
}
