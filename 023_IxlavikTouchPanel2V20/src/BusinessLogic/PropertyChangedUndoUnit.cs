/*
 * Undoes a property change by using reflection to write the saved old value back into the named
 * property of the target object.
 */
using System.Reflection;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Summary description for PropertyChangedUndoUnit.
	/// </summary>
	public class PropertyChangedUndoUnit : IUndoUnit
	{
		private object m_clObject;
		private string m_strProperty;
		private object m_clOldValue;

		public PropertyChangedUndoUnit(object clObject, string strProperty, object clOldValue)
		{
			m_clObject = clObject;
			m_strProperty = strProperty;
			m_clOldValue = clOldValue;
		}
		#region IUndoUnit members

		public void Do(UndoManager clUndoManager)
		{
			// The property is looked up by name on the object's runtime type when undo runs. The
			// name must therefore match a public property with a setter.
			PropertyInfo clPropInfo = m_clObject.GetType().GetProperty(m_strProperty);
			clPropInfo.SetValue(m_clObject, m_clOldValue, null);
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
				return string.Format("PropertyChanged({0} = {1})", m_strProperty, m_clOldValue);
			}
		}
		#endregion

	}
}
