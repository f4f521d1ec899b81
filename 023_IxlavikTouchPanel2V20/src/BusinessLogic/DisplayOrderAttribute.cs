/*
 * Marks a property with a sort rank. CompareTo orders two marks by ascending Order and throws
 * ArgumentException for any other object, and ElementPropertyComparer relies on this to order
 * descriptors.
 */
using System;
using System.Drawing.Design;
using System.Resources;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region class DisplayOrderAttribute
	[AttributeUsageAttribute(AttributeTargets.Property)]
	public class DisplayOrderAttribute : Attribute, IComparable
	{
		private int m_sdwOrder;
		public DisplayOrderAttribute(int sdwOrder)
		{
			m_sdwOrder = sdwOrder;
		}
		public int Order
		{
			get { return m_sdwOrder; }
		}
		public int CompareTo(object obj)
		{
			if (obj is DisplayOrderAttribute)
			{
				return this.Order.CompareTo(((DisplayOrderAttribute)obj).Order);
			}
			throw new ArgumentException();
		}
	}
	#endregion
}
