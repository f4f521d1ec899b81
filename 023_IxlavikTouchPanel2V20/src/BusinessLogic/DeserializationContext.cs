using System;
using System.Collections;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    //like serialization context, but for deserialization
    internal class DeserializationContext
    {
		private DeserializationType m_enDeserializationType;

		public Device.ImportOptions ImportOptions;
		private Device m_clDevice;
		private ImportExportData m_clImportData;

		private ImportExportData m_clSourceImportData;

		//some translataion maps for importing
		private Hashtable m_clTextRefMap;
		private Hashtable m_clSymbolRefMap;
		private Hashtable m_clPageImgRefMap;
		private Hashtable m_clSlideshowImgRefMap;
		private Hashtable m_clPageRefMap;
		private Hashtable m_clUserRefMap;

		//list of internal, but non fatal exceptions
		private ArrayList m_clNonFatalExceptions;


		private byte m_bSerializeVersion;

		public DeserializationContext(byte bSerializeVersion)
		{
			m_enDeserializationType = DeserializationType.Load;
			m_clDevice = null;
			m_clImportData = null;

			m_clNonFatalExceptions = new ArrayList();

			m_bSerializeVersion = bSerializeVersion;
		}

		public DeserializationContext(Device.ImportOptions stImportOptions, byte bSerializeVersion)
		{
			m_enDeserializationType = DeserializationType.Import;
			ImportOptions = stImportOptions;
			m_clDevice = null;
			m_clImportData = null;

			m_clNonFatalExceptions = new ArrayList();

			m_bSerializeVersion = bSerializeVersion;
		}
		
		/// <summary>
		/// Merge sets the device directly and leaves ImportOptions at its default, yet
		/// TranslateTextRef reads ImportOptions.ImportLanguages.
		/// </summary>
		public DeserializationContext(Device clDevice)
		{
			m_enDeserializationType = DeserializationType.Merge;
			m_clDevice = clDevice;
			m_clImportData = null;

			m_clNonFatalExceptions = new ArrayList();

			// A merge always reads data as serialize version 5, whatever the caller's data
			// carries.
			m_bSerializeVersion = 5;
		}

		public DeserializationType Type
		{
			get
			{
				return m_enDeserializationType;
			}
		}

		public byte SerializeVersion
		{
			get
			{
				return m_bSerializeVersion;
			}
		}

		public Device Device
		{
			get
			{
				return m_clDevice;
			}
			set
			{
				m_clDevice = value;
			}
		}

		public ImportExportData ImportData
		{
			get
			{
				return m_clImportData;
			}
			set
			{
				m_clImportData = value;
			}
		}


		public void AddNonFatalException(Exception clException)
		{
			m_clNonFatalExceptions.Add(clException);
		}

		public Exception[] NonFatalExceptions
		{
			get
			{
				// Returns a new array on each call, so adding errors later does not change arrays
				// already handed out.
				return (Exception[])m_clNonFatalExceptions.ToArray(typeof(Exception));
			}
		}


		/// <summary>
		/// Must be called before any Translate method takes effect. Calling it again drops every
		/// earlier mapping.
		/// </summary>
		public void PrepareRefMaps(ImportExportData clSrc)
		{
			m_clTextRefMap = new Hashtable();
			m_clSymbolRefMap = new Hashtable();
			m_clPageImgRefMap = new Hashtable();
			m_clSlideshowImgRefMap = new Hashtable();
			m_clPageRefMap = new Hashtable();
			m_clUserRefMap = new Hashtable();

			//remember the source object to access it later when the ref maps are in use
			m_clSourceImportData = clSrc;
		}

		#region ref maps

		//build the ref mappings from the given src refs to the destiation refs
		public UInt16 TranslateTextRef(UInt16 wRef)
		{
			// Translation runs only once PrepareRefMaps has set up the maps; before that every ref
			// is returned unchanged. When source and destination share the same text manager
			// instance, refs are already valid and pass through as they are.
			if ((wRef != TextRef.Invalid) && (m_clTextRefMap != null) && ((object)Device.TextResourceManager != (object)m_clSourceImportData.TextResourceManager))
			{
				//do we have a mapping?
				//if yes => use it
				if (m_clTextRefMap.ContainsKey(wRef) == true)
				{
					// The cast assumes only UInt16 values are stored; Hashtable hands back a boxed
					// object.
					wRef = (UInt16)m_clTextRefMap[wRef];
				}
				else
				{
					//get language code of the first language
					string strLanguageCode = Device.TextResourceManager.GetLanguageCode(0);
				
					//is this language available in the src?
					int iLanguage = m_clSourceImportData.TextResourceManager.FindLanguage(strLanguageCode);
					// The source is searched for the destination's first language. If the source
					// lacks it, the ref becomes Invalid, and no map entry is made, so the lookup
					// repeats for each later use of the same ref.
					if (iLanguage < 0)
					{
						//given text resource is not available in importing language
						//=> we can't do a mapping and remove the text for the dstination device
						return TextRef.Invalid;
					}
					else
					{
						//lookup the text resource
						TextRef clRef = new TextRef(wRef);
						string strText = m_clSourceImportData.TextResourceManager.GetText(clRef, (UInt16)iLanguage);
						//try to find the text in the current (destination) device
						TextRef clNewRef = Device.TextResourceManager.FindTextResource(strText);
						// Existing texts in the destination are reused by matching the
						// first-language string, so two source refs with equal text end up on one
						// destination ref.
						if (clNewRef == null)
						{
							//not available find => need to add the new text
							clNewRef = Device.TextResourceManager.AddTextResource(strText);
							
						}
						
						//we need all the other languages as well (if available) to support all languages
						foreach (UInt16 wImportLang in ImportOptions.ImportLanguages)
						{
							//skip current language
							if (wImportLang == iLanguage)
							{
								// iLanguage is a source language index, so the language already
								// copied is skipped here.
								continue;
							}

							//is the language also available at the destination device
							strLanguageCode = m_clSourceImportData.TextResourceManager.GetLanguageCode(wImportLang);
							int iDstLanguage = Device.TextResourceManager.FindLanguage(strLanguageCode);
							// Languages selected for import that the destination device does not
							// have are dropped without an error.
							if (iDstLanguage >= 0)
							{
								//add text
								strText = m_clSourceImportData.TextResourceManager.GetText(clRef, wImportLang);
								// A missing translation leaves the destination text for that
								// language as it was.
								if (strText != null)
								{
									Device.TextResourceManager.SetText(clNewRef, (UInt16)iDstLanguage, strText);
								}
							}
						}


						//now create an entry in the mapping table
						m_clTextRefMap[wRef] = clNewRef.ToUInt16();

						// Caching here means each source ref adds or looks up its resource at most
						// once per import. For example, source ref 7 mapped to 12 returns 12 on
						// every later call.
						wRef = clNewRef.ToUInt16();
					}
				}

			}

			return wRef;
		}

		public UInt16 TranslateSymbolRef(UInt16 wRef)
		{
			if ((wRef != SymbolRef.Invalid) && (m_clSymbolRefMap != null) && ((object)Device.SymbolResourceManager != (object)m_clSourceImportData.SymbolResourceManager))
			{
				//do we have a mapping?
				//if yes => use it
				if (m_clSymbolRefMap.ContainsKey(wRef) == true)
				{
					wRef = (UInt16)m_clSymbolRefMap[wRef];
				}
				else
				{
					//get the symbol from source device
					ImageResource clRes = m_clSourceImportData.SymbolResourceManager.GetImage(new SymbolRef(wRef));
					// Reuses a matching image in the destination when one exists, otherwise adds
					// it, so repeated imports do not duplicate symbols.
					ResourceRef clNewRef = Device.SymbolResourceManager.FindOrAddImageResource(clRes);

					//now create an entry in the mapping table
					m_clSymbolRefMap[wRef] = clNewRef.ToUInt16();

					wRef = clNewRef.ToUInt16();
				}
			}

			return wRef;
		}

		public UInt16 TranslatePageImgRef(UInt16 wRef)
		{
			if ((wRef != PageImgRef.Invalid) && (m_clPageImgRefMap != null) && ((object)Device.PageImgResourceManager != (object)m_clSourceImportData.PageImgResourceManager))
			{
				//do we have a mapping?
				//if yes => use it
				if (m_clPageImgRefMap.ContainsKey(wRef) == true)
				{
					wRef = (UInt16)m_clPageImgRefMap[wRef];
				}
				else
				{
					//get the page image from source device
					ImageResource clRes = m_clSourceImportData.PageImgResourceManager.GetImage(new PageImgRef(wRef));
					ResourceRef clNewRef = Device.PageImgResourceManager.FindOrAddImageResource(clRes);

					//now create an entry in the mapping table
					m_clPageImgRefMap[wRef] = clNewRef.ToUInt16();

					wRef = clNewRef.ToUInt16();
				}
			}

			return wRef;
		}

		public UInt16 TranslateSlideshowImgRef(UInt16 wRef)
		{
			if ((wRef != SlideshowImgRef.Invalid) && (m_clSlideshowImgRefMap != null) && ((object)Device.SlideshowImgResourceManager != (object)m_clSourceImportData.SlideshowImgResourceManager))
			{
				//do we have a mapping?
				//if yes => use it
				if (m_clSlideshowImgRefMap.ContainsKey(wRef) == true)
				{
					wRef = (UInt16)m_clSlideshowImgRefMap[wRef];
				}
				else
				{
					//get the slideshow image from source device
					ImageResource clRes = m_clSourceImportData.SlideshowImgResourceManager.GetImage(new SlideshowImgRef(wRef));
					ResourceRef clNewRef = Device.SlideshowImgResourceManager.FindOrAddImageResource(clRes);

					//now create an entry in the mapping table
					m_clSlideshowImgRefMap[wRef] = clNewRef.ToUInt16();

					wRef = clNewRef.ToUInt16();
				}
			}

			return wRef;
		}
		
		public UInt16 TranslatePageRef(UInt16 wRef)
		{
			if ((wRef != PageRef.Invalid) && (m_clPageRefMap != null))
			{
				//do we have a mapping?
				//if yes => use it
				if (m_clPageRefMap.ContainsKey(wRef) == true)
				{
					wRef = (UInt16)m_clPageRefMap[wRef];
				}
				else
				{
					// Pages are not copied here. An unmapped page ref is kept only if that page
					// already exists on the destination device, and otherwise it is cleared to
					// Invalid.
					if (Device.Root.GetPage(new PageRef(wRef)) == null)
					{
						wRef = PageRef.Invalid;
					}
				}
			}

			return wRef;
		}

		public UInt16 TranslateUserRef(UInt16 wRef)
		{
			if ((wRef != UserRef.Invalid) && (m_clUserRefMap != null))
			{
				//do we have a mapping?
				//if yes => use it
				if (m_clUserRefMap.ContainsKey(wRef) == true)
				{
					wRef = (UInt16)m_clUserRefMap[wRef];
				}
				else
				{
					// Same rule as for pages: an unmapped user ref survives only if the user
					// exists on the destination.
					if (Device.Root.GetUser(new UserRef(wRef)) == null)
					{
						wRef = UserRef.Invalid;
					}
				}
			}

			return wRef;
		}

		#endregion

    }
}
