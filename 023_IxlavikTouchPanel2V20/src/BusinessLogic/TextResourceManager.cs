using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

using Ixlavik.TouchPanel2V20.ResourceFactory;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Verwaltet die mehrsprachigen Textressourcen eines Geräts.
	/// </summary>
	[Serializable()]
	public class TextResourceManager : IResourceManager, ISerializable
	{
		#region Konstanten

		public const string InvisibleTextPrefix = "$Invisible$";
		
		#endregion

		#region Typen

		/// <summary>
		/// Filterkriterium für eine Suche in der Text-Resourcen-Datenbank.
		/// </summary>
		public enum Filter 
			{
			/// <summary>
			/// Alle Texte durchsuchen.
			/// </summary>
			AllTexts,
			/// <summary>
			/// Nur intern benutzte Texte (Systemtexte) durchsuchen.
			/// </summary>
			SystemTextsOnly,
			/// <summary>
			/// Nur Texte durchsuchen, die von Benutzern definiert wurden.
			/// </summary>
			UserTextsOnly,
			}

		#endregion

		#region Klassenvariablen

		/// <summary>
		/// Das Device-Objekt, zu dem die Texte gehören.
		/// </summary>
		[NonSerialized] private	Device				m_clDevice;

		/// <summary>
		/// Die aktuell angezeigte Sprache (für Simulation bzw. Vorschau).
		/// </summary>
		[NonSerialized] private ushort				m_wCurrentUILanguage;

		/// <summary>
		/// Ein zweidimensionales Array mit den Texten für alle Sprachen.
		/// Die erste Dimension bezeichnet die Sprache (0 bis n), die zweite die TextId.
		/// Sprache 0 wird immer als erstes Paar gespeichert. Für das erste Paar
		/// gibt die String-Id den Ländercode an, z.B. "DE" für Deutsch. Der
		/// zweite String beschreibt dann die Landessprache, in der alle anderen
		/// Texte geschrieben sind, also in diesem Fall "Deutsch".
		/// Die TextId 0 wird nie verwendet (=> null).
		/// Innerhalb eines Stringpaares für verschiedene Sprachen kann es also folgende Fälle geben:
		///
		///              String Sprache 0   String Sprache 1    Bedeutung
		///              --------------------------------------------------------
		///                   "A"				  "A"				Beliebiger Text wird in beiden Sprachen unterstützt
		///                   "A"				   null				Beliebiger Text wird nur für Sprache 0 unterstützt, in Sprache 1 muss die Sprache 0 angezeigt werden.
		/// 
		/// </summary>
		private		ArrayList					m_aastrTexts;// : IList of ArrayList

		/// <summary>
		/// Eine Liste der TextId's, die für SystemTexts reserviert sind.
		/// </summary>
		[NonSerialized] private	ArrayList					m_aboSystemText;// : IList of Boolean

		/// <summary>
		/// Die maximale DataSize, die alle Texte belegen (bei einer bestimmten
		/// ClusterSize). Dieser Wert wird erst ausgerechnet, wenn an den Texten etwas
		/// geändert wurde.
		/// </summary>
		[NonSerialized] private uint				m_dwCachedTotalDataSize;

		/// <summary>
		/// Die ClusterSize, bei welcher der in m_dwCachedTotalDataSize gespeicherte
		/// Wert ermittelt wurde.
		/// </summary>
		[NonSerialized] private uint				m_dwCachedTotalDataClusterSize;
		
		/// <summary>
		/// Gibt an, ob ein in m_dwCachedTotalDataSize gespeicherter Wert gültig ist
		/// (also seit der Ermittlung dieses Wertes nichts verändert wurde).
		/// </summary>
		[NonSerialized] private bool				m_boCachedTotalDataSizeValid = false;

		/// <summary>
		/// Indicates whether qoutes should be used when exporting to CSV or not.
		/// </summary>
		private	bool				m_boUseQuotedStrings = false;

		#endregion

		#region initialization

		/// <summary>
		/// Initialises an object of type TextResourceManager.
		/// </summary>
		/// <param name="clDevice">The device.</param>
		public TextResourceManager(Device clDevice)
		{
			m_clDevice = clDevice;
			m_aastrTexts = new ArrayList();
			// Language 0 is the base language and must always exist. LanguageCount is therefore at
			// least 1, and BaseLanguageTexts can index it without a check.
			m_aastrTexts.Add(new ArrayList()); // add code language
			// Slot 0 of every language list holds that language's definition in the form
			// "code=name", so real texts start at id 1. "=" gives the base language an empty code
			// and an empty name until one is set.
			BaseLanguageTexts.Add("="); // make empty name
			m_wCurrentUILanguage = 0; // Sprache 0 ist die Ausgangssprache
			m_aboSystemText = new ArrayList();
		}

		#endregion

		#region IResourceManager members

		/// <summary>
		/// Das im Parameter angegebene Resource-Objekt wird unter der angegebenen
		/// Resource-Referenz entsprechend einsortiert.
		/// </summary>
		/// <param name="clResourceRef"></param>
		/// <param name="clResource"></param>
		public void SetResource(ResourceRef clResourceRef, object clResource)
			{
			if (clResource == null)
				{
				if (clResourceRef.ToUInt16() < BaseLanguageTexts.Count)
					{
					DeleteResource((TextRef) clResourceRef);
					m_boCachedTotalDataSizeValid = false;
					}
				}
			else
				{
				string []	astrTexts;
				
				astrTexts = (string[]) clResource;

				// Only the base list is grown here. InternalSetText pads the other language lists
				// itself when it stores a non-null text, but it never pads the base list, so the
				// id must already be in range there.
				while (clResourceRef.ToUInt16() >= BaseLanguageTexts.Count)
					BaseLanguageTexts.Add(null);

				// Add Undo-Info if we have texts or if the text did not exist

				if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
					m_clDevice.UndoManager.Add(new ChangeResourceUndoUnit(this, clResourceRef, GetResource(clResourceRef)));

				// Set text by text

				for (ushort wLang = 0; wLang < LanguageCount; wLang++)
					InternalSetText((TextRef) clResourceRef, wLang, astrTexts[wLang], false);
				
				m_boCachedTotalDataSizeValid = false;
				}
			}



		/// <summary>
		/// Die unter der angegebenen Resource-Referenz gespeicherten Texte werden zurückgeliefert.
		/// </summary>
		/// <param name="clResourceRef"></param>
		/// <returns></returns>
		public object GetResource(ResourceRef clResourceRef)
			{
			if (clResourceRef.ToUInt16() >= BaseLanguageTexts.Count)
				return null;

			if (GetText((TextRef) clResourceRef, 0) == null)
				return null;

			string []	astrTexts = new string[LanguageCount];

			for (ushort wLang = 0 ;  wLang < LanguageCount;  wLang++)
				astrTexts[wLang] = GetText((TextRef) clResourceRef, wLang);

			return astrTexts;
			}




		/// <summary>
		/// Liefert alle vorhandenen Resource-Referenzen.
		/// </summary>
		public TextRef[] GetResources()
			{
			return GetResources(Filter.AllTexts);
			}



		/// <summary>
		/// Liefert alle vorhandenen Textreferenzen mit der Sprache 0 (ausgangssprache!)
		/// </summary>
		/// <param name="enFilter">Schränkt die Anzahl der zurückgelieferten Texte ein.</param>
		public TextRef[] GetResources(Filter enFilter)
			{
			// The counting pass and the filling pass must apply the same filter, or the array is
			// either too short or left with null entries.
			int				iCount = 0;

			for (ushort i = 1; i < BaseLanguageTexts.Count; i++)
				if (BaseLanguageTexts[i] != null)
					{
					switch (enFilter)
						{
						case Filter.AllTexts:
							break;

						case Filter.SystemTextsOnly:
							if (!IsSystemText(new TextRef(i)))
								continue;
							break;

						default: // case TextResourceManager.Filter.UserTextsOnly:
							if (IsSystemText(new TextRef(i)))
								continue;
							break;
						}
						
					iCount++;
					}

			TextRef[]		arclTextRef = new TextRef[iCount];
			int				iTextRef = 0;
			
			for (ushort i = 1; i < BaseLanguageTexts.Count; i++)
				if (BaseLanguageTexts[i] != null)
					{
					TextRef		clTextRef = new TextRef(i);
					
					switch (enFilter)
						{
						case Filter.AllTexts:
							break;

						case Filter.SystemTextsOnly:
							if (!IsSystemText(clTextRef))
								continue;
							break;

						default: // case TextResourceManager.Filter.UserTextsOnly:
							if (IsSystemText(clTextRef))
								continue;
							break;
						}
						
					arclTextRef[iTextRef++] = new TextRef(i);
					}

			return arclTextRef;
			}



		/// <summary>
		/// Löscht eine Resource-Referenz.
		/// </summary>
		public void DeleteResource(TextRef clTextRef)
			{
			ushort		wTextId = clTextRef.ToUInt16();

			if (wTextId < 1  ||  wTextId >= BaseLanguageTexts.Count)
				throw new ArgumentException();

			// Add Undo-Info if we have texts or if the text did not exist
			if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
				m_clDevice.UndoManager.Add(new ChangeResourceUndoUnit(this, clTextRef, GetResource(clTextRef)));

			// Sprache für Sprache löschen

			for (ushort wLang = 0; wLang < LanguageCount; wLang++)
				InternalSetText(clTextRef, wLang, null, false);

			m_boCachedTotalDataSizeValid = false;
			}


		
		/// <summary>
		/// Löscht alle Textresourcen.
		/// </summary>
		public void DeleteAllResources()
			{
			// With undo enabled, every text is deleted on its own so that it can be restored, and
			// all deletions are grouped into one parent unit. Without undo, each list is cut back
			// to slot 0 so that the language definitions survive.
			if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
				{
				ParentUndoUnit		clUndoUnit = new ParentUndoUnit(false);

				m_clDevice.UndoManager.Open(clUndoUnit);
				
				for (ushort i = 1; i < BaseLanguageTexts.Count; i++)
					if (BaseLanguageTexts[i] != null)
						DeleteResource(new TextRef(i));

				m_clDevice.UndoManager.Close(clUndoUnit, true);
				}
			else
				{
				for (ushort wLang = 0; wLang < LanguageCount; wLang++)
					{
					ArrayList		arclLanguageTexts = GetLanguageTexts(wLang);

					if (arclLanguageTexts.Count > 1)
						arclLanguageTexts.RemoveRange(1, arclLanguageTexts.Count - 1);
					}
				}

			m_boCachedTotalDataSizeValid = false;
			}

	
		
		/// <summary>
		/// Deletes all text resources not used by any element.
		/// </summary>
		/// <param name="enFilter">Limits the number of deleted texts.</param>
		public void DeleteAllUnusedResources(Filter enFilter)
			{
			if (m_clDevice == null)
				return;

			ParentUndoUnit		clUndoUnit = new ParentUndoUnit(false);

			m_clDevice.UndoManager.Open(clUndoUnit);
				
			for (ushort i = 1; i < BaseLanguageTexts.Count; i++)
				{
				ResourceUsage []	aclResourceUsage = m_clDevice.Root.GetResourceUsage(new TextRef(i));

				if (aclResourceUsage == null  ||  aclResourceUsage.Length == 0)
					{
					TextRef		clTextRef = new TextRef(i);
					
					switch (enFilter)
						{
						case Filter.AllTexts:
							break;

						case Filter.SystemTextsOnly:
							if (!IsSystemText(clTextRef))
								continue;
							break;

						default: // case TextResourceManager.Filter.UserTextsOnly:
							if (IsSystemText(clTextRef))
								continue;
							break;
						}

					DeleteResource(clTextRef);
					}
				}
				
			m_clDevice.UndoManager.Close(clUndoUnit, true);
			}

	
		#endregion

		#region Language code handling

		/// <summary>
		/// Returns the number of languages contained in this database (at least 1).
		/// </summary>
		public ushort LanguageCount
			{
			get
				{
				return (ushort) m_aastrTexts.Count;
				}
			}

	
		/// <summary>
		/// Interprets the given text as a language code/name definition and
		/// returns the language code.
		/// </summary>
		/// <param name="strText">Text to interpret.</param>
		/// <returns>String with the language code. If the given text isn't a valid
		/// language definition, null is returned (This doesn't indicate an error,
		/// if the given text is a "normal" text and not a language definition!).</returns>
		public static string GetLanguageCodeFromText(string strText)
			{
			// Splits at the first '=', so a code can never contain '=' but a name can. For
			// example, "DE=Deutsch" gives "DE", and a text without '=' gives null.
			int		iIndex = strText.IndexOf("=");

			if (iIndex < 0)
				return null;

			return strText.Substring(0, iIndex);
			}

	
		
		/// <summary>
		/// Interprets the given text as a language code/name definition and
		/// returns the language name.
		/// </summary>
		/// <param name="strText">Text to interpret.</param>
		/// <returns>String with the language name. If the given text isn't a valid
		/// language definition, null is returned (This doesn't indicate an error,
		/// if the given text is a "normal" text and not a language definition!).</returns>
		public static string GetLanguageNameFromText(string strText)
			{
			int		iIndex = strText.IndexOf("=");

			if (iIndex < 0)
				return null;

			return strText.Substring(iIndex + 1);
			}



		/// <summary>
		/// Returns a full language definition string made from the two given
		/// code and name strings.
		/// </summary>
		/// <param name="strCode">Language code.</param>
		/// <param name="strName">Language name.</param>
		public static string MakeLanguageTextFromCodeAndName(string strCode,
			string strName)
			{
			return String.Format("{0}={1}", strCode, strName);
			}

	
		/// <summary>
		/// Returns the code of the specified language.
		/// </summary>
		/// <param name="wLang">Index of the language.</param>
		/// <returns>The code of the language, e.g. "DE" for German.</returns>
		public string GetLanguageCode(ushort wLang)
			{
			return GetLanguageCodeFromText(GetText(new TextRef(0), wLang));
			}

	
		
		/// <summary>
		/// Sets the code of the specified language.
		/// </summary>
		/// <param name="wLang">Index of the language.</param>
		/// <param name="strCode">New language specific code of the language, e.g.
		///		"DE" for German.</param>
		public void SetLanguageCode(ushort wLang, string strCode)
			{
			// Save name
			string		strName = GetLanguageName(wLang);
			InternalSetText(new TextRef(0), wLang,
				MakeLanguageTextFromCodeAndName(strCode, strName), true);
			}

	
		
		/// <summary>
		/// Returns all language codes.
		/// </summary>
		/// <returns>Array of language code strings. Array index is the language
		///		index, so the first item is the code of the base language.</returns>
		public string[] GetLanguageCodes()
			{
			string[]		astrLanguageCodes = new string[LanguageCount];

			for (ushort i = 0; i < LanguageCount; i++)
				astrLanguageCodes[i] = GetLanguageCode(i);
			
			return astrLanguageCodes;
			}

	
		
		/// <summary>
		/// Returns the human-readable name of the given language.
		/// </summary>
		/// <param name="wLang">Language index.</param>
		/// <returns>The specified name.</returns>
		public string GetLanguageName(ushort wLang)
			{
			return GetLanguageNameFromText(GetText(new TextRef(0), wLang));
			}

		
		
		/// <summary>
		/// Sets the human-readable name of the given language.
		/// </summary>
		/// <param name="wLang">Language index.</param>
		/// <param name="strName">New name.</param>
		public void SetLanguageName(ushort wLang, string strName)
			{
			// Save code
			string		strCode = GetLanguageCode(wLang);
			// The stored code is kept and only the name part of the definition text is replaced.
			// The change goes through undo.
			InternalSetText(new TextRef(0), wLang,
				MakeLanguageTextFromCodeAndName(strCode, strName), true);
			}
		

		/// <summary>
		/// Finds the language with the given code.
		/// </summary>
		/// <param name="strCode">Code string. Can't be null or empty.</param>
		/// <returns>Index of the language or -1.</returns>
		public int FindLanguage(string strCode)
			{
			// A language whose definition has no '=' has a null code, so a null strCode would
			// match it.
			for (int wLang = 0; wLang < LanguageCount; wLang++)
				if (GetLanguageCode((ushort) wLang) == strCode)
					return wLang;

			return -1;
			}


		
		/// <summary>
		/// Fügt eine neue Zielsprache an.
		/// </summary>
		/// <param name="strCode">Name der Sprache laut Spezifikation.</param>
		/// <param name="strName">Sprachnamen.</param>
		/// <returns>Index der neuen Sprache.</returns>
		public ushort AddLanguage(string strCode, string strName)
			{
			ushort	wNewLang = LanguageCount;

			m_aastrTexts.Add(new ArrayList());

			// Now set the language definition text
			InternalSetText(new TextRef(0), wNewLang,
				MakeLanguageTextFromCodeAndName(strCode, strName), false);

			if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
				m_clDevice.UndoManager.Add(new AddLanguageUndoUnit(this, wNewLang));

			m_boCachedTotalDataSizeValid = false;

			return wNewLang;
			}



		/// <summary>
		/// Fügt eine neue Zielsprache an.
		/// </summary>
		/// <param name="wLang">Index der neuen Zielsprache.</param>
		/// <param name="strLangCodeAndName">String im Format [Language Code]=[Sprachenname] entsprechend der ISO 3166-2-Spezifikation.</param>
		internal void AddLanguage(ushort wLang, string strLangCodeAndName)
			{
			// Inserts at the given index, so every language from wLang onward moves up by one
			// index.
			m_aastrTexts.Insert(wLang, new ArrayList());
			InternalSetText(new TextRef(0), wLang, strLangCodeAndName, false);

			if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
				m_clDevice.UndoManager.Add(new AddLanguageUndoUnit(this, wLang));
			}



		/// <summary>
		/// Löscht die Sprache mit dem angegebenen Index aus der Datenbank.
		/// </summary>
		/// <param name="wLang">Index der gewüschten Sprache.</param>
		public void DeleteLanguage(ushort wLang)
		{
		  // Alle Texte anonymisieren, die in dieser Sprache definiert sind.

			if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
				{
				// Each translation is cleared through InternalSetText so that undo can restore it.
				// The DeleteLanguageUndoUnit then records the definition text, so the language
				// itself can come back.
				ParentUndoUnit		clUndoUnit = new ParentUndoUnit(true);
				
				m_clDevice.UndoManager.Open(clUndoUnit);

				string		strLanguageDescription = GetText(new TextRef(0), wLang);				
				ArrayList	arclLanguageTexts = GetLanguageTexts(wLang);

				for (ushort wTextId = 1; wTextId < arclLanguageTexts.Count; wTextId++)
					if (arclLanguageTexts[wTextId] != null)
						InternalSetText(new TextRef(wTextId), wLang, null, true);

				m_clDevice.UndoManager.Add(new DeleteLanguageUndoUnit(this, wLang,
					strLanguageDescription));
		
				m_clDevice.UndoManager.Close(clUndoUnit, true);
				}
			
		  // Wenn die zu löschende Sprache die gerade aktuelle Sprache ist, auf
		  // Sprache 0 zurückschalten.

		  if (wLang == m_wCurrentUILanguage)
			m_wCurrentUILanguage = 0;
		  else if (wLang < m_wCurrentUILanguage)
			m_wCurrentUILanguage--;

		  // Sprachbenennung löschen

			m_aastrTexts.RemoveAt(wLang);
			m_boCachedTotalDataSizeValid = false;
		}





		/// <summary>
		/// Nicht vorhandene Standard-Resourcen hinzufuegen.
		/// </summary>
		public void LoadStandardResources()
			{
			ushort[]		awLang = new ushort[LanguageCount];

			for (ushort wLang = 0; wLang < LanguageCount; wLang++)
				awLang[wLang] = wLang;

			LoadStandardResources(awLang);
			}

	
		/// <summary>
		/// Nicht vorhandene Standard-Resourcen hinzufuegen.
		/// </summary>
		public void LoadStandardResources(ushort[] awLang)
			{
			}

	
		
		#endregion

		#region Text member functions

		/// <summary>
		/// Fügt der Text-Resource-Datenbank einen neuen Text an.
		/// </summary>
		/// <param name="strText">Text, der eingetragen werden soll.</param>
		/// <returns>Referenz auf den neuen Text.</returns>
		public TextRef AddTextResource(string strText)
		{
		  // Suche nach einem bereits existierenden freien Eintrag

		  TextRef	clTextRef = null;
		  
		  // The loop does not stop at the first match, so the highest free id below Count is
		  // reused, not the lowest.
		  for (ushort wTextId = 1; wTextId < BaseLanguageTexts.Count; wTextId++)
			if (BaseLanguageTexts[wTextId] == null)
				clTextRef = new TextRef(wTextId);

		  // Ist kein freier Eintrag gefunden, muss ein neuer Eintrag angelegt werden.

		  if (clTextRef == null)
		  {
			ushort		wTextId = (ushort) BaseLanguageTexts.Count;

			// Ids are ushort values. The base list may hold 0xFFFF entries at most, so 0xFFFF
			// itself is never handed out.
			if (wTextId == 0xFFFF)
			  throw new OutOfMemoryException();
			
			BaseLanguageTexts.Add(null);

			clTextRef = new TextRef(wTextId);
		  }

		  // Text in neuem Eintrag abspeichern

		  InternalSetText(clTextRef, 0, strText, true);
		  
		  return clTextRef;
		}


		
		/// <summary>
		/// Sucht in der Text-Resource-Datenbank nach einem vorhanden Text.
		/// </summary>
		/// <param name="strText"></param>
		/// <returns>Referenz auf den Text oder null wenn nicht gefunden.</returns>
		public TextRef FindTextResource(string strText) 
			{
			for (ushort wTextId = 1; wTextId < BaseLanguageTexts.Count; wTextId++)
				if (BaseLanguageTexts[wTextId] != null  &&   BaseLanguageTexts[wTextId].Equals(strText))
					return new TextRef(wTextId);

			return null;
			}

	
	
		/// <summary>
		/// Sucht in der Text-Resource-Datenbank nach allen Texten mit einem bestimmten Text.
		/// </summary>
		/// <param name="strText"></param>
		/// <returns></returns>
		public TextRef[] FindTextResources(string strText)
			{
			int		iCount = 0;

			for (ushort i = 1; i < BaseLanguageTexts.Count; i++)
				if (BaseLanguageTexts[i] != null  &&   BaseLanguageTexts[i].Equals(strText))
					iCount++;

			TextRef[]		arclTextRef = new TextRef[iCount];
			int				iTextRef = 0;
			
			for (ushort i = 1; i < BaseLanguageTexts.Count; i++)
				if (BaseLanguageTexts[i] != null  &&   BaseLanguageTexts[i].Equals(strText))
					arclTextRef[iTextRef++] = new TextRef(i);

			return arclTextRef;
			}
	
		
		/// <summary>
		/// Sucht einen Text in der Text-Datenbank und fügt ihn an, falls er nicht existiert.
		/// </summary>
		/// <param name="strText"></param>
		/// <returns></returns>
		public TextRef FindOrAddTextResource(string strText)
			{
			TextRef		clTextRef = FindTextResource(strText);

			if (clTextRef == null)
				clTextRef = AddTextResource(strText);

			return clTextRef;
			}
		

		/// <summary>
		/// Fügt einem bestehenden Text eine Übersetzung hinzu.
		/// </summary>
		/// <param name="clTextRef">Text, dem eine Übersetzung zugefügt werden soll.</param>
		/// <param name="wLang">Index der Sprache, deren Übersetzung zugefügt werden soll.</param>
		/// <param name="strText">Übersetzung.</param>
		public void SetText(TextRef clTextRef, ushort wLang, string strText)
		{
		  // Parameter überprüfen

		  if (clTextRef == null  ||  clTextRef.IsEmpty)
			throw new ArgumentException();

		  ushort		wTextId = clTextRef.ToUInt16();

		  if (wTextId < 1  ||  wTextId >= BaseLanguageTexts.Count)
			throw new ArgumentException();
	
		  if (wLang == 0)
		  {
			// A base text may never be null or empty, because a null base text marks the id as
			// free. Translations may be cleared.
			if (strText == null  ||  strText == "")
			  throw new ArgumentException();
		  }

		  // Handle empty text

		  if (wLang != 0  &&  strText == "")
			strText = null;

		  InternalSetText(clTextRef, wLang, strText, true);
		}



		/// <summary>
		/// Fügt einem bestehenden Text eine Übersetzung hinzu.
		/// </summary>
		/// <param name="clTextRef">Text, dem eine Übersetzung zugefügt werden soll.</param>
		/// <param name="wLang">Index der Sprache, deren Übersetzung zugefügt werden soll.</param>
		/// <param name="strText">Übersetzung.</param>
		/// <param name="boCreateUndoUnit">Für normale Aufrufe TRUE. Bei Internen
		///		Aufrufen, die bereits eine umfassendere UndoUnit öffnen, hier FALSE
		///		übergeben, um eine Überflüssige UndoUnit zu vermeiden.</param>
		private void InternalSetText(TextRef clTextRef, ushort wLang, string strText,
			bool boCreateUndoUnit)
			{
			if (clTextRef == null  ||  clTextRef.IsEmpty)
				throw new ArgumentException();

			ushort		wTextId = clTextRef.ToUInt16();

			ArrayList	arclLanguageTexts = GetLanguageTexts(wLang);

			// Lists of non-base languages may be shorter than the base list, and any missing tail
			// means "not translated". They are padded with nulls only when a non-null text is
			// stored, so clearing a translation never grows a list.
			if (wLang != 0  &&  strText != null)
				for (;;)
					{
					if (arclLanguageTexts.Count > wTextId)
						break;

					arclLanguageTexts.Add(null);
					}
			else // Language == 0 muss immer geben
				if (strText == null  &&  wTextId >= arclLanguageTexts.Count)
					return;

			// Undo info and the device notification are produced only for a real change. The size
			// cache is invalidated either way.
			if ((string) arclLanguageTexts[wTextId] != strText)
				{
				if (boCreateUndoUnit  &&  m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
					m_clDevice.UndoManager.Add(new ChangeResourceUndoUnit(this, clTextRef,
						GetResource(clTextRef)));
			
				arclLanguageTexts[wTextId] = strText;

				if (m_clDevice != null)
					m_clDevice.TextResourceChanged(clTextRef, wLang);
				}

			m_boCachedTotalDataSizeValid = false;
			}


		
		/// <summary>
		/// Liefert die Übersetzung eines nicht sprachspezifischen Texts.
		/// </summary>
		/// <param name="clTextRef">Gibt den Text an.</param>
		/// <param name="wLang">Index der gewünschten Sprache.</param>
		/// <returns></returns>
		public string GetText(TextRef clTextRef, ushort wLang)
			{
			if (clTextRef == null  ||  clTextRef.IsEmpty)
				return null;

			ushort		wTextId = clTextRef.ToUInt16();

			// Ids past the end of the base list throw rather than return null. Callers must not
			// pass references to texts that were never created.
			if (wTextId >= BaseLanguageTexts.Count)
				throw new ArgumentException();

			// A translation list that is shorter than the id means the text has no translation in
			// that language, so null is returned instead of an index error.
			if (wLang != 0  &&  wTextId >= GetLanguageTexts(wLang).Count)
				return null;

			return (string) GetLanguageTexts(wLang)[wTextId];
			}
				
		
		/// <summary>
		/// Die aktuell angezeigte Sprache (für Simulation bzw. Vorschau).
		/// </summary>
		public ushort CurrentUILanguage
			{
			get
				{
				return m_wCurrentUILanguage;
				}
			set
				{
				if (value >= LanguageCount)
					throw new ArgumentException();

				m_wCurrentUILanguage = value;
				}
			}

		
		/// <summary>
		/// Liefert die Übersetzung eines nicht sprachspezifischen Texts in der gerade 
		/// aktuellen Sprache <see cref="CurrentUILanguage"/>.
		/// </summary>
		/// <param name="clTextRef">Gibt den Text an.</param>
		/// <returns>Übersetzung in der aktuellen Sprache.</returns>
		public string GetText(TextRef clTextRef)
			{
			return GetText(clTextRef, CurrentUILanguage);
			}

		#endregion

		#region Smart handling

		/// <summary>
		/// Returns the new TextRef (which has sometimes to created before) for
		/// the Element.PropertyDescriptor which should get the text strNewText,
		/// but only if the new text differs from the old text.
		/// </summary>
		/// <param name="clElement">The Element whose property is changed.</param>
		/// <param name="clPropertyDescriptor">The propertyDescriptor which is adressing the property.</param>
		/// <param name="strNewText">The text the Element's property should get (after the
		///		method was called).</param>
		/// <param name="boReplaceEqualTexts">Indicates whether texts which are used
		///		by more than one element should be replaced, too.</param>
		/// <param name="boTranslationsExist">Returns TRUE if and only if translations
		///		existed for the text.</param>
		/// <returns>TextRef for the Element's property after calling this method.</returns>
		public TextRef SmartGetNewTextRef(Element clElement,
			PropertyDescriptor clPropertyDescriptor, string strNewText,
			bool boReplaceEqualTexts, out bool boTranslationsExist)
			{
			boTranslationsExist = false;
			
			TextRef		clOldTextRef = (TextRef) clPropertyDescriptor.GetValue(clElement);
			TextRef		clNewTextRef = null;
			
			if (clOldTextRef == null  ||  clOldTextRef.IsEmpty)
				{
				//
				// The property is currently not represented by any text
				//

				// If the user tried to set an empty text, ignore it
				
				if (strNewText == "")
					return new TextRef();

				// ok, a non-empty text should be set
				
				// look for a new text

				clNewTextRef = FindTextResource(strNewText);

				// An existing text with the same base wording is shared rather than duplicated.
				if (clNewTextRef != null)
					// if ther's a matching text, we don't need to do anything
					// further
					return clNewTextRef;


				clNewTextRef = AddTextResource(strNewText);				
				}
			else //  (clOldTextRef != null)
				{
				//
				// The property is currently represented by a text
				//
				
				// if the text which the property has got and which the property should
				// get are the same, we don't need to do anything

				string		strOldText = GetText(clOldTextRef, 0);

				// Object.Equals also treats two nulls as equal, so an old reference whose base
				// text is missing is not touched when the new text is null.
				if (Object.Equals(strOldText, strNewText))
					return clOldTextRef;

				
				// <- now we know that the texts differ
				//    (sometines we don't know if the old text exists (strOldText == null)

				if (strNewText == "")
					// find a text with an empty text
					clNewTextRef = new TextRef(); // empty text
				else
					// find a text with a non-empty text
					clNewTextRef = FindTextResource(strNewText);

				if (clNewTextRef != null)
					{
					//
					// The text shall be changed and an text which matches the new
					// text was found.
					//

					// if we shall replace all equal texts...
					if (boReplaceEqualTexts)
						{
						ResourceUsage []	aclResourceUsage =
							clElement.Root.GetResourceUsage(clOldTextRef);

						// Every other element and property that uses the old text is switched to
						// the new reference by setting the property through reflection, by its
						// name. The current element is left for the caller.
						foreach (ResourceUsage clResourceUsage in aclResourceUsage)
							// if it's not the current element-propertyDescriptor combination...
							if (clResourceUsage.Element != clElement
								||  clResourceUsage.Property !=
								clPropertyDescriptor.Name)
								// .. use textReference clNewTextRef instead of the old reference
								clResourceUsage.Element.GetType().InvokeMember(
									clResourceUsage.Property,
									BindingFlags.SetProperty, null,
									clResourceUsage.Element,
									new Object[] {clNewTextRef});
						}
					}
				else
					{
					//
					// Nothing found. "Add"
					//

					// if the text shall not be changed...
					if (!boReplaceEqualTexts)
						{
						ResourceUsage []	aclResourceUsage =
							clElement.Root.GetResourceUsage(clOldTextRef);

						// If there are more usages of the old text, we leav as it is
						// but create a new text.
						if (aclResourceUsage.Length > 1)
							clNewTextRef = AddTextResource(strNewText);
						}

					if (clNewTextRef == null)
						{
						//
						// If the new text shall be set for all equal texts
						// OR there's only as much TextRef's like ElementPropertyDescriptor
						// combinations.
						//

						// change text language independend
						clNewTextRef = clOldTextRef;
						// The text is edited in place, so every user of the reference sees the new
						// wording. Existing translations are kept unchanged, and the flag tells
						// the caller that they belong to the old wording.
						SetText(clOldTextRef, 0, strNewText);
						for (ushort wLang = 1; wLang < LanguageCount; wLang++)
							if (GetText(clOldTextRef, wLang) != null)
								{
								boTranslationsExist = true;
								break;
								}
						}
					}
				}

			return clNewTextRef;
			}



		#endregion

		#region other handling
		
		/// <summary>
		/// Komprimiert eine Textresource-Datenbank. Dabei werden gelöschte Resourcen komplett
		/// aus der Datenbank entfernt.
		/// </summary>
		public void Compact()
		{
		}


		#endregion
		
		#region Statistic functions

		/// <summary>
		/// Liefert die nach worst case benötigte Datengröße zurück, die eine einzelne Resource
		/// alleine belegen müsste.
		/// </summary>
		/// <param name="dwClusterSize">ClusterSize, bei der man den Worst Case ausrechnen soll.
		///		0 = keine ClusterSize verwenden.</param>
		/// <returns>Total benötigte Bytes aller Texte in der Datenbank.</returns>
		public uint GetTotalDataSize(uint dwClusterSize)
			{
			// falls noch keine Informationen gecacht sind oder sich die ClusterSize
			// geändert hat, neu ausrechnen

			if (!m_boCachedTotalDataSizeValid  ||  dwClusterSize != m_dwCachedTotalDataClusterSize)
				{
				// The cached value is reused only while the valid flag is set and the cluster size
				// is the same as last time. Every mutating method clears the flag.
				uint		dwTotalDataSize = 0;
				
				for (ushort wLang = 0; wLang < LanguageCount; wLang++)
					foreach (string strResource in GetLanguageTexts(wLang))
						if (strResource != null)
							using (MemoryStream clMemoryStream = new MemoryStream())
							using (StreamWriter clStreamWriter =
									   new StreamWriter(clMemoryStream,
														Encoding.UTF8))
								{
								clStreamWriter.Write(strResource);
								clStreamWriter.Flush();

								// Encoding.UTF8 makes the StreamWriter write the 3-byte UTF-8
								// preamble at the start of the empty stream, so each text is
								// counted with those 3 bytes. The language definitions in slot 0
								// are counted as well.
								uint	dwSize = (uint) clMemoryStream.Length;

								// falls wir bei der Ergebnisgröße die ClusterSize
								// berücksichtigen sollen, müssen wir jetzt den Wert
								// auf ein ganzzahliges Vielfaches der ClusterSize
								// aufrunden
								if (dwClusterSize != 0)
									dwSize = (dwSize + dwClusterSize - 1) /
												 dwClusterSize * dwClusterSize;

								// Resultat zum bisherigen Wert aufaddieren
								dwTotalDataSize += dwSize;
								}

				// Ergebnis cachen
				m_dwCachedTotalDataSize = dwTotalDataSize;
				m_dwCachedTotalDataClusterSize = dwClusterSize;
				m_boCachedTotalDataSizeValid = true;
				}

			return m_dwCachedTotalDataSize;
			}

		#endregion

		#region Check

		/// <summary>
		/// Überprüft die Textressourcen auf Konsistenz bzw. Fehler. Gefundene Fehler oder
		/// Inkonsistenzen werden an die entsprechende Routine reportet.
		/// </summary>
		/// <param name="clResult">Callback, mit dem gefundene Fehler oder Inkonsistenzen
		///		an die Check-aufrufende Funktion zurückgemeldet werden.</param>
		/// <param name="enOptions">Zusätzliche Optionen, die angeben, in welchem Umfang
		///		der Check ablaufen soll bzw. welche Fehler nicht gemeldet werden sollen.</param>
		public void Check(ICheckResult clResult, Device.CheckOptions enOptions)
			{
			// Starts at 1 because the base language cannot miss a translation. In preview mode,
			// only the language currently shown is checked.
			for (ushort wLang = 1; wLang < LanguageCount; wLang++)
				if (enOptions != Device.CheckOptions.Preview  ||
					wLang == CurrentUILanguage)
					{
					int		iMissing = 0;
					
					foreach (TextRef clText in GetResources())
						{
						string		strBaseText = GetText(clText, 0);

						// We don't check newly created & not completed invisible texts
						if (strBaseText.StartsWith(InvisibleTextPrefix))
							continue;
						
						string		strText = GetText(clText, wLang);

						if (strText == null)
							++iMissing;
						}

					// One error is reported per language, with the number of missing texts, rather
					// than one error per text.
					if (iMissing > 0)
						clResult.ReportError(CheckSeverity.Error, this,
							String.Format(ResFactory.ResourceManager.GetString("Check_NotAllTextsTranslated"),
							iMissing, GetLanguageName(wLang), GetLanguageCode(wLang)));
					}
			}

		#endregion

		#region System text detection
		
		/// <summary>
		/// Gibt an, ob der angegebene Text ein intern benutzter Text ist.
		/// </summary>
		/// <param name="clTextRef">Text, den es zu testen gilt.</param>
		public bool IsSystemText(TextRef clTextRef)
			{
			// A list that is shorter than the id means "not a system text". The list is filled
			// only by SetSystemText.
			return clTextRef != null  &&  !clTextRef.IsEmpty  &&
				clTextRef.ToUInt16() < m_aboSystemText.Count  &&
					(bool) m_aboSystemText[clTextRef.ToUInt16()];
			}


		
		/// <summary>
		/// Stellt die interne Liste der intern verwendeten Texte fest. Diese Liste
		/// wird im Device gepflegt. Diese Funktion sollte daher nach jedem Laden eines
		/// geräts aufgerufen werden.
		/// </summary>
		public void SetSystemTextMark()
			{
			// The marks are rebuilt from scratch from the device's settings, so this needs
			// m_clDevice to be non-null. Ids that are no longer used lose their mark.
			m_aboSystemText.Clear();

			ResourceRef[]		arclResourceRef =
				m_clDevice.Root.GeneralSettings.GetUsedResources(typeof(TextRef),
				false);
	
			foreach (ResourceRef clResourceRef in arclResourceRef)
				{
				TextRef		clTextRef = (TextRef) clResourceRef;
				SetSystemText(clTextRef);
				}

			// The caption of user 0 and the caption of the main navigation page are always treated
			// as system texts, in addition to the texts used by the general settings.
			SetSystemText(m_clDevice.Root.GetUser(new UserRef(0)).Caption);

			// Initialize the caption of the main navigation page, if not yet existing.
			if (m_clDevice.Root.MainNavigationPage.Caption == null)
				m_clDevice.Root.MainNavigationPage.InitializeCaption();
			
			SetSystemText(m_clDevice.Root.MainNavigationPage.Caption);
			}


		
		/// <summary>
		/// Markiert einen Text als internen Systemtext.
		/// </summary>
		/// <param name="clTextRef">Zu markierender Text.</param>
		private void SetSystemText(TextRef clTextRef)
			{
			if (clTextRef != null  &&  !clTextRef.IsEmpty)
				{
				while (m_aboSystemText.Count <= clTextRef.ToUInt16())
					m_aboSystemText.Add(false);

				m_aboSystemText[clTextRef.ToUInt16()] = true;
				}
			}

		#endregion

		#region Import/Export

		/// <summary>
		/// Exportiert alle Texte in eine Tabelle im Format einer CSV-Datei.
		/// </summary>
		/// <param name="strPath">Die zu erstellende Datei.</param>
		/// <param name="enFilter">Nur eine bestimmte Untermenge aller Texte exportieren.</param>
		public void ExportAsCsv(string strPath, Filter enFilter)
			{
			ushort[]		awLang = new ushort[LanguageCount];
			for (ushort wLang = 0; wLang < awLang.Length; wLang++)
				awLang[wLang] = wLang;
			
			ExportAsCsv(strPath, GetResources(enFilter), awLang);
			}



		/// <summary>
		/// Exportiert alle Texte in eine Tabelle im Format einer CSV-Datei.
		/// </summary>
		/// <param name="strPath">Die zu erstellende Datei.</param>
		/// <param name="awLang">Array der zu exportierenden Sprachen.</param>
		/// <param name="enFilter">Nur eine bestimmte Untermenge aller Texte exportieren.</param>
		public void ExportAsCsv(string strPath, ushort[] awLang, Filter enFilter)
			{
			ExportAsCsv(strPath, GetResources(enFilter), awLang);
			}



		/// <summary>
		/// Exportiert alle Texte in eine Tabelle im Format einer CSV-Datei.
		/// </summary>
		/// <param name="strPath">Die zu erstellende Datei.</param>
		/// <param name="awLang">Array der zu exportierenden Sprachen.</param>
		/// <param name="aclTextRef">Array der zu exportierenden Texte.</param>
		public void ExportAsCsv(string strPath, TextRef[] aclTextRef, ushort[] awLang)
		{
			using (StreamWriter clStreamWriter = new StreamWriter(strPath, false,
													   Encoding.UTF8))
				{
				// CSV header

				clStreamWriter.Write(FormatAsCsvCell("0"));
				// The header starts with the cell "0", followed by the definition text of each
				// exported language. GetImportLanguages and ImportFromCsv rely on this first cell.
				for (int iLang = 0; iLang < awLang.Length; iLang++)
					{
					clStreamWriter.Write("\t");
					clStreamWriter.Write(FormatAsCsvCell(GetText(new TextRef(0), awLang[iLang])));
					}
				clStreamWriter.WriteLine();

				// Texts

				for (int iText = 0; iText < aclTextRef.Length; iText++)
					{
					TextRef		clTextRef = aclTextRef[iText];

					// First check for invisible text
					if (GetText(clTextRef, 0).StartsWith(InvisibleTextPrefix))
						continue;
					
					// The row key is "Ref" plus the decimal id. The import matches rows by their
					// base text, not by this key.
					clStreamWriter.Write(FormatAsCsvCell(String.Format("Ref{0}",
														   clTextRef.ToUInt16())));

					for (int iLang = 0; iLang < awLang.Length; iLang++)
						{					
						// The tab is written even when the translation is null, so every row has
						// the same number of columns as the header.
						clStreamWriter.Write("\t");
						string		strText = GetText(clTextRef, awLang[iLang]);
						
						if (strText != null)
							clStreamWriter.Write(FormatAsCsvCell(strText));
						}

					clStreamWriter.WriteLine();
					}
				}
			}



		/// <summary>
		/// Liefert die Sprachdefinitionen aus der Kopfzeile einer CSV-Datei.
		/// </summary>
		public string[] GetImportLanguages(string strPath)
			{
			string[]	astrLanguages = null;

			// Zuerst suchen wir in der Tabelle die richtigen Sprachen heraus

			using (StreamReader clStreamReader = new StreamReader(strPath, Encoding.UTF8))
				{
				string		strRow = clStreamReader.ReadLine();
				string []	astrTexts = SplitCsvRow(strRow);
			
				// A file is rejected unless its first cell is "0", as written by ExportAsCsv. The
				// remaining cells are the language definitions.
				if (astrTexts.Length == 0  ||  astrTexts[0] != "0")
					throw new Exception(ResFactory.ResourceManager.GetString("Message_InvalidCsvFileFormat"));

				astrLanguages = new string[astrTexts.Length - 1];
				Array.Copy(astrTexts, 1, astrLanguages, 0, astrTexts.Length - 1);
				}

			return astrLanguages;
			}



		/// <summary>
		/// Importiert neue Übersetzungen aus einer mit der Funktion ExportAsCsv()
		/// erzeugten Datei. Die Übersetzungen werden allen Texten zugeordnet,
		/// deren Text in der Ursprache mit dem Text in der Datei übereinstimmt.
		/// </summary>
		/// <remarks>
		/// Für die Übersetzung zählen nur solche Sprachen, die auch in der Ursprache
		/// Texte enthalten.
		/// </remarks>
		/// <param name="strPath">Pfadname einer mit ExportAsCsv() erzeugten Textdatei.</param>
		/// <param name="astrCodes">Sprachencodes, die importiert werden sollen.</param>
		public void ImportFromCsv(string strPath, string []astrCodes)
			{
			using (StreamReader clStreamReader = new StreamReader(strPath, Encoding.UTF8))
				{
				// Check the header

				string		strRow = clStreamReader.ReadLine();
				string []	astrTexts = SplitCsvRow(strRow);
			
				if (astrTexts.Length == 0  ||  astrTexts[0] != "0")
					throw new Exception(ResFactory.ResourceManager.GetString("Message_InvalidCsvFileFormat"));

				// Get language codes

				int			iBaseLanaguage = -1;
				// For each column, the index of the language to import into, or -1 when the column
				// is not imported. Column 0 always stays -1.
				int []		aiTargetLanguage = new int[astrTexts.Length];
				
				for (int i = 0; i < aiTargetLanguage.Length; i++)
					aiTargetLanguage[i] = -1;
				
				for (int iCell = 1; iCell < astrTexts.Length; iCell++)
					{
					string		strCode = GetLanguageCodeFromText(astrTexts[iCell]);

					// The base column is found by comparing codes only, so the language names in
					// the file may differ.
					if (strCode == GetLanguageCode(0))
						iBaseLanaguage = iCell;
					
					// Mark columns which contain relevant languages

					if (Array.IndexOf(astrCodes, strCode) >= 0)
						aiTargetLanguage[iCell] = FindLanguage(strCode);
					}

				// Check for base language

				if (iBaseLanaguage < 0)
					throw new Exception(String.
						Format(ResFactory.ResourceManager.GetString("Message_MissingPrimaryLanguage"), GetLanguageCode(0), GetLanguageName(0)));

				// Save possible changes

				ParentUndoUnit		clUndoUnit = null;

				if (m_clDevice != null  &&  m_clDevice.UndoManager.Enabled)
					{
					clUndoUnit = new ParentUndoUnit(false);
					m_clDevice.UndoManager.Open(clUndoUnit);
					}

				try
					{
					// Read all rows

					string	strRow2;
					while ((strRow2 = clStreamReader.ReadLine()) != null)
						{
						string []	astrTexts2 = SplitCsvRow(strRow2);

						// Rows that are too short to contain the base column are skipped.
						if (iBaseLanaguage >= astrTexts2.Length)
							continue;

						// Get the original language text.

						string	strTargetBaseLanguageCell = astrTexts2[iBaseLanaguage];

						if (strTargetBaseLanguageCell != null)
							{
							// Look up matching texts in the resource database
							TextRef []	aclTextRef = FindTextResources(strTargetBaseLanguageCell);

							foreach (TextRef clDbTextRef in aclTextRef)
								{
								// From each matching text change the language to each
								// imported language.
								for (int iCell = 1; iCell < astrTexts2.Length;
									 iCell++)
									if (aiTargetLanguage[iCell] > 0
										&&  iCell != iBaseLanaguage)
										SetText(clDbTextRef,
											(ushort) aiTargetLanguage[iCell],
											astrTexts2[iCell]);
								}
							}
						}
					}
				finally
					{
					// The parent undo unit is closed even when a row throws, so the changes made
					// so far remain one undo step.
					if (clUndoUnit != null)
						m_clDevice.UndoManager.Close(clUndoUnit, true);
					}
				}
			}



		/// <summary>
		/// Erzeugt eine Menge von Dateien, welche die Texte enthalten. Die Dateien
		/// werden im Format X0000.TXT im angegebenen Dateiverzeichnis abgelegt.
		/// </summary>
		/// <param name="strDirectory">Zielverzeichnis in dem die Textdateien gespeichert
		///		werden sollen.</param>
		public void CreateImageFiles(string strDirectory)
			{
			CreateImageFiles(strDirectory, null);
			}



		/// <summary>
		/// Erzeugt eine Menge von Dateien, welche die Texte enthalten. Die Dateien
		/// werden im Format X0000.TXT im angegebenen Dateiverzeichnis abgelegt.
		/// </summary>
		/// <param name="strDirectory">Zielverzeichnis in dem die Textdateien gespeichert
		///		werden sollen.</param>
		/// <param name="clProgress"></param>
		public void CreateImageFiles(string strDirectory, IProgressNotify clProgress)
			{
			IProgressNotify		clSubProgress = null;

			if (clProgress != null)
				clSubProgress = new ProgressGear(clProgress, 0, 1, LanguageCount);

			// Ermittlung der bei Bedarf auszuschließenden Dateien

			ArrayList		arlTextIds = new ArrayList();

			// Text 0 (Sprachdefinitionen)

			arlTextIds.Add((ushort) 0);

			// alle anderen Texte

			for (ushort wTextId = 1; wTextId < BaseLanguageTexts.Count; wTextId++)
				if (m_clDevice != null)
					{
					// With a device, only texts that are in use are written. Without one, every id
					// is written, and ids whose text is null produce no file.
					ResourceUsage []	aclResourceUsage = m_clDevice.Root.GetResourceUsage(new TextRef(wTextId), true);

					if (aclResourceUsage != null  &&  aclResourceUsage.Length > 0)
						arlTextIds.Add(wTextId);
					}
				else
					arlTextIds.Add(wTextId);

			ushort []		awTextIds = (ushort[]) arlTextIds.ToArray(typeof(ushort));
			
		    for (ushort wLang = 0; wLang < LanguageCount; wLang++)
				{
				// One directory per language, named "X" plus the language index as four hex
				// digits. For example, language 10 goes to "X000A".
				string		strLanguageDirectory = Path.Combine(strDirectory, String.
					Format("X{0:X04}", wLang));

				Directory.CreateDirectory(strLanguageDirectory);
				
				if (clProgress != null)
					clSubProgress = new ProgressGear(clProgress, wLang, wLang + 1,
						LanguageCount);

				CreateImageFiles(strLanguageDirectory, awTextIds, wLang, clSubProgress);
				}
			}



		/// <summary>
		/// Erzeugt eine Menge von Dateien, welche die Texte enthalten. Die Dateien
		/// werden im Format X0000.TXT im angegebenen Verzeichnis abgelegt.
		/// </summary>
		/// <param name="strDirectory">Zielverzeichnis in denen die Textdateien gespeichert
		///		werden sollen, z.B. c:\windows\.</param>
		/// <param name="aTextIds">Alle auszugebenden Texte.</param>
		/// <param name="wLang">Zu exportierende Sprache.</param>
		/// <param name="clProgress">Objekt zum melden des Fortschritts in Prozent.</param>
		private void CreateImageFiles(string strDirectory, ushort []aTextIds, ushort wLang,
			IProgressNotify clProgress)
			{
			foreach (ushort wTextId in aTextIds)
				{
				string						strText = GetText(new TextRef(wTextId), wLang);

			    if (strText != null)
					{
					string						strFile =
						Path.Combine(strDirectory, String.Format("X{0:X04}.txt", wTextId));
					StreamWriter				clStreamWriter =
						new StreamWriter(strFile, false, Encoding.UTF8);

					try
						{		
						clStreamWriter.Write(strText);
						}
					finally
						{
						clStreamWriter.Close();
						}
					}
			
				if (clProgress != null)
					clProgress.SetProgress(wTextId + 1, BaseLanguageTexts.Count);
				}
			}



		/// <summary>
		/// Lädt alle Texte einer mit CreateImageFiles() erstellten Menge von Textdateien.
		/// </summary>
		/// <param name="strDirectory">Verzeichnis in dem die Textdateien liegen</param>
		public void LoadImageFiles(string strDirectory)
			{
			m_aboSystemText.Clear();

			// System Language

			string		strLanguageDirectory = Path.Combine(strDirectory, "X0000");
			// The base language is loaded first because later languages only accept ids that exist
			// in the base list.
			LoadImageFiles(strLanguageDirectory, 0);

			// Get information about System Texts from current system
			
			Device		clDevice = new Device();

			clDevice.Root.GeneralSettings.InitializeAllTexts();
			// System text marks are copied from a fresh Device whose texts are initialised, not
			// worked out from the loaded texts.
			m_aboSystemText = (ArrayList) clDevice.TextResourceManager.m_aboSystemText.Clone();
				
			// Other languages
			string []	awLang = Directory.GetDirectories(strDirectory);
				
			ushort		wLang;
			foreach (string strDirectory2 in awLang)
				{
				wLang = 0;
				try
					{
					string	strLanguageName = Path.GetFileName(strDirectory2);
					// Directory names with an "X" are read as hex, others as decimal. Names that
					// cannot be parsed yield 0 and are skipped, and so is "X0000", which was
					// already loaded.
					if (strLanguageName.StartsWith("X") || strLanguageName.StartsWith("x"))
						wLang = Convert.ToUInt16(strLanguageName.Substring(1), 16);
					else
						wLang = Convert.ToUInt16(strLanguageName);
					}
				catch (FormatException)
					{
					}

				if (wLang > 0)
					{
					while (LanguageCount <= wLang)
						AddLanguage("", "");

					LoadImageFiles(strDirectory2, wLang);
					}
				}
			}



		/// <summary>
		/// Lädt alle text resourcen einer mit CreateImageFiles() erstellten menge von textdateien.
		/// </summary>
		/// <param name="strDirectory">Verzeichnis in dem die textdateien liegen</param>
		public void LoadImageFiles(string strDirectory, ushort wLang)
			{
			// Get all files in the directory.
			
			string []		awImageFiles = Directory.GetFiles(strDirectory, "*.txt");

			foreach (string strLanguageDirectory in awImageFiles)
				{
				string		strImageFile =
					Path.Combine(strDirectory, strLanguageDirectory);
				string		strTxtId =
					Path.GetFileNameWithoutExtension(strLanguageDirectory);
			

				// The "X" prefix is optional. File names that are not hex numbers are ignored
				// through the FormatException handler.
				if (strTxtId.StartsWith("X")  ||  strTxtId.StartsWith("x"))
					strTxtId = strTxtId.Substring(1);
			
				try
					{
					ushort	wTextId = Convert.ToUInt16(strTxtId, 16);

					StreamReader		clStreamReader =
						new StreamReader(strImageFile, Encoding.UTF8);
					// Only the first line of each file is read.
					string				strText = clStreamReader.ReadLine();
					clStreamReader.Close();
				
					if (wLang == 0)
						{
						while (BaseLanguageTexts.Count <= wTextId)
							BaseLanguageTexts.Add(null);

						// Base texts are stored directly, without undo and without notifying the
						// device.
						BaseLanguageTexts[wTextId] = strText;
						}
					else
						// We may have imported more language codes than we were aspecting.
						// Then we must ignore these additional values.
						if (wTextId < BaseLanguageTexts.Count)
							InternalSetText(new TextRef(wTextId), wLang, strText, true);
					}
				catch (FormatException)
					{
					}
				}
			}



		#endregion

		#region (De)serialisation
		
		/// <summary>
		/// Methode der Serialisierung.
		/// </summary>
		/// <param name="clInfo">Serialisierungsinformationen.</param>
		/// <param name="clContext">Kontext der Serialisierung.</param>
		void ISerializable.GetObjectData(SerializationInfo clInfo,
			StreamingContext clContext)
			{
			// Get languages we shall serialse.
			
			ushort [] awLang = null;
			// Export options can limit the serialized languages. They are written under the
			// consecutive keys Language0, Language1 and so on, in array order, and the
			// deserializer treats Language0 as the base language.
			if (clContext.Context is Device.ExportOptions)
				awLang = ((Device.ExportOptions)(clContext.Context)).ExportLanguages;

			if (awLang == null)
				{
				awLang = new ushort[LanguageCount];
				for (ushort wLang = 0; wLang < LanguageCount; wLang++)
					awLang[wLang] = wLang;
				}

			// Write languages into file.
			
			clInfo.AddValue("LanguageCount", (int) awLang.Length);
			for (int iLang = 0; iLang < awLang.Length; iLang++)
				{
				ushort	wLangIndex = awLang[iLang];
				
				clInfo.AddValue(String.Format("Language{0}", iLang),
					GetLanguageTexts(wLangIndex));
				}
			}
			
		/// <summary>
		/// Konstruktor für Deserialsierung.
		/// </summary>
		/// <param name="clInfo">Serialisierungsinformationen.</param>
		/// <param name="clContext">Kontext der Serialisierung.</param>
		protected TextResourceManager(SerializationInfo clInfo, StreamingContext clContext)
			{
			// Read number of languages.
			
			int		iLanguageCount = clInfo.GetInt32("LanguageCount");
			// Only the text lists are restored. The device, the preview language, the size cache,
			// the system text marks and the quoting flag keep their default values until
			// UpdateAfterDeserialize runs.
			m_aastrTexts = new ArrayList(iLanguageCount);
			
			for (int iLang = 0; iLang < iLanguageCount; iLang++)
				{
				ArrayList	arlLanguageTexts = (ArrayList) clInfo.GetValue(
					String.Format("Language{0}", iLang), typeof(ArrayList));
				m_aastrTexts.Add(arlLanguageTexts);
				}

			// other variables are initialized by UpdateAfterDeserialize

			m_aboSystemText = new ArrayList();
			}





		/// <summary>
		/// This method can be used to update the (after deserialisation) missing
		/// links to the Device object.
		/// </summary>
		/// <param name="clDevice">Link to the device.</param>
		internal void UpdateAfterDeserialize(Device clDevice)
			{
			// Without a device, the system text marks stay empty.
			m_clDevice = clDevice;

			if (m_clDevice != null)
				SetSystemTextMark();
			}
		#endregion
		
		#region privat methods

		private ArrayList GetLanguageTexts(ushort wLang)
			{
			return (ArrayList) m_aastrTexts[wLang];
			}

	
		private ArrayList BaseLanguageTexts
			{
			get
				{
				return (ArrayList) m_aastrTexts[0];
				}
			}

		
		/// <summary>
		/// Converts the string into a literal string.<br></br>
		/// Qoutes are doubled.
		/// </summary>
		/// <param name="strText">The <see cref="System.String"/> to convert.</param>
		/// <returns>The formatted string.</returns>
		private string FormatAsCsvCell(string strText)
			{
			// Quotes inside the text are doubled. For example, a"b becomes "a""b".
			if (m_boUseQuotedStrings)
				return "\"" + strText.Replace("\"", "\"\"") + "\"";

			return strText;
			}



		/// <summary>
		/// Splits a CSV file row into its cell strings.
		/// </summary>
		/// <param name="strRow">Text of the row.</param>
		/// <returns>Array of cell strings.</returns>
		private string []SplitCsvRow(string strRow)
			{
			// Cells are separated by tabs. In quoted mode, tabs between quotes belong to the cell.
			// Without quoting, the row is simply split at every tab.
			if (m_boUseQuotedStrings)
				{
				// Split row into cell strings, using tab character as separator.
				// Tab characters inside quoted strings are not considered.
				// Quotes can be used to copy the quote character, e.g.
				// "X""Y" => X"Y

				ArrayList	arlCells = new ArrayList();
				bool		boInQuotedString = false;
				StringBuilder	strbCell = new StringBuilder();
						
				for (int iPos = 0; iPos < strRow.Length; iPos++)
					{
					if (!boInQuotedString)
						{
						if (strRow[iPos] == '\t')
							{
							arlCells.Add(strbCell.ToString());
							strbCell = new StringBuilder();
							}
							
						else if (strRow[iPos] == '"')
							boInQuotedString = true;
						}
					else
						{
						if (strRow[iPos] == '"')
							{
							if (iPos < strRow.Length - 1  &&  strRow[iPos + 1] == '"')
								strbCell.Append('"');
							else
								boInQuotedString = false;
							}
						else
							strbCell.Append(strRow[iPos]);
						}
					}
						
				// The last cell has no trailing tab and is added after the loop. An empty row
				// gives a single empty cell.
				arlCells.Add(strbCell.ToString());

				return (string []) arlCells.ToArray(typeof(string));
				}
			else
				return strRow.Split('\t');
			}

	
		#endregion
		}
}
