/*
 * Marks a property so that PageRefEditor adds an extra empty entry to its page list, but only when
 * IncludeNullRef is true.
 */
using System;

namespace Ixlavik.TouchPanel2V20.UIControls
{
	/// <summary>
	/// Zusammenfassung für EditorIncludeNullRefAttribute.
	/// </summary>
  [AttributeUsage(AttributeTargets.Property)]
	public class EditorIncludeNullRefAttribute : Attribute
	{
		////////////////////////////////////////////
		#region members

		private bool								m_boIncludeNullRef;

		#endregion
		////////////////////////////////////////////
		#region constructor
		
		public EditorIncludeNullRefAttribute(bool boIncludeNullRef)
		{
			m_boIncludeNullRef=boIncludeNullRef;
		}

		public EditorIncludeNullRefAttribute()
		{
			// The parameterless form, as in [EditorIncludeNullRef], turns the empty entry on.
			m_boIncludeNullRef = true;
		}

		#endregion
		////////////////////////////////////////////
		#region public properties

		public bool IncludeNullRef
		{
			get {return m_boIncludeNullRef;}
		}

		#endregion
		////////////////////////////////////////////
	}
}
