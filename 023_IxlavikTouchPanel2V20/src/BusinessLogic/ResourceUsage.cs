namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	#region ResourceUsage
	/// <summary>
	/// ResourceUsage contains the usage information about a resource, ie. who uses it
	/// and in which property.
	/// </summary>
	public struct ResourceUsage
	{
		/// <summary>
		/// Being a struct, a default instance holds a null element and a null property name.
		/// </summary>
		private Element m_clElement;
		private string m_strProperty;

		/// <summary>
		/// Initializes a new instance of the ResourceUsage struct.
		/// </summary>
		/// <param name="clElement">
		/// A Element.
		/// </param>
		/// <param name="strProperty">
		/// A string.
		/// </param>
		public ResourceUsage(Element clElement, string strProperty)
		{
			m_clElement = clElement;
			m_strProperty = strProperty;
		}

		/// <summary>
		/// Gets the object that uses the resource.
		/// </summary>
		public object Element
		{
			// Typed as object although only an Element can be stored, so callers must cast to
			// reach Element members.
			get { return m_clElement; }
		}

		/// <summary>
		/// Gets the property that uses the resource.
		/// </summary>
		public string Property
		{
			get { return m_strProperty; }
		}
	}
	#endregion
}
