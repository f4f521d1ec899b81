using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region RangeAttribute
	/// <summary>
	/// RangeAttribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// Bounds are stored as object, so nothing here checks that they share a type or that the
		/// minimum is below the maximum.
		/// </summary>
		private object m_minValue;
		private object m_maxValue;

		public RangeAttribute(object minValue, object maxValue)
		{
			m_minValue = minValue;
			m_maxValue = maxValue;
		}

		/// <summary>
		/// Gets and sets the MinValue property.
		/// </summary>
		public object MinValue
		{
			get { return m_minValue; }
			set { m_minValue = value; }
		}

		/// <summary>
		/// Gets and sets the MaxValue property.
		/// </summary>
		public object MaxValue
		{
			get { return m_maxValue; }
			set { m_maxValue = value; }
		}
	}
	#endregion
}
