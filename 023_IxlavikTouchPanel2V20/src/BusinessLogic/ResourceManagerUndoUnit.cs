/*
 * Undo units for text and resource manager changes: restoring a resource's earlier value, and
 * reversing the addition or deletion of a language. Each unit records what it needs when created
 * and makes one manager call in Do.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region ChangeResourceUndoUnit

	/// <summary>
	/// Summary description for ChangeResourceUndoUnit.
	/// </summary>
	public class ChangeResourceUndoUnit : IUndoUnit
	{
		private IResourceManager m_clResourceManager;
		private ResourceRef m_clResourceRef;
		/// <summary>
		/// This is the value the resource had before the change. Do writes it back through
		/// SetResource.
		/// </summary>
		private object m_clOldValue;
		
		public ChangeResourceUndoUnit(IResourceManager clResourceManager, ResourceRef clResourceRef, object clOldValue)
		{
			m_clResourceManager = clResourceManager;
			m_clResourceRef = clResourceRef;
			m_clOldValue = clOldValue;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// Undo sets the old value again instead of removing the new one, so any kind of value
			// change is reversed.
			m_clResourceManager.SetResource(m_clResourceRef, m_clOldValue);
		}
		public string Description
		{
			get
			{
				return null;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("ChangeResourceUndoUnit({0}, {1}, {2})", m_clResourceManager, m_clResourceRef, m_clOldValue);
			}
		}
		#endregion

	}

	#endregion
	#region AddLanguageUndoUnit

	/// <summary>
	/// Summary description for AddLanguageUndoUnit.
	/// </summary>
	public class AddLanguageUndoUnit : IUndoUnit
	{
		private TextResourceManager m_clResourceManager;
		/// <summary>
		/// This is the identifier of the language that was added. Deleting it reverses the
		/// addition.
		/// </summary>
		private ushort m_wLang;

		public AddLanguageUndoUnit(TextResourceManager clResourceManager, ushort wLang)
		{
			m_clResourceManager = clResourceManager;
			m_wLang = wLang;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			m_clResourceManager.DeleteLanguage(m_wLang);
		}
		public string Description
		{
			get
			{
				return null;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("AddLanguageUndoUnit({0}, {1})", m_clResourceManager, m_wLang);
			}
		}
		#endregion

	}

	#endregion
	#region DeleteLanguageUndoUnit

	/// <summary>
	/// Summary description for DeleteLanguageUndoUnit.
	/// </summary>
	public class DeleteLanguageUndoUnit : IUndoUnit
	{
		private TextResourceManager m_clResourceManager;
		private ushort m_wLang;
		/// <summary>
		/// This is the code and name text the language had. AddLanguage needs it when recreating
		/// the deleted language, since the numeric identifier alone is not enough.
		/// </summary>
		private string m_strLangCodeAndName;
		
		public DeleteLanguageUndoUnit(TextResourceManager clResourceManager, ushort wLang, string strLangCodeAndName)
		{
			m_clResourceManager = clResourceManager;
			m_wLang = wLang;
			m_strLangCodeAndName = strLangCodeAndName;
		}

		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// Both the identifier and the saved text are passed back, so the recreated language
			// has the same identity and label.
			m_clResourceManager.AddLanguage(m_wLang, m_strLangCodeAndName);
		}
		public string Description
		{
			get
			{
				return null;
			}
		}
		public string InternalDescription
		{
			get
			{
				return string.Format("DeleteLanguageUndoUnit({0}, {1})", m_clResourceManager, m_wLang);
			}
		}
		#endregion

	}

	#endregion
}
