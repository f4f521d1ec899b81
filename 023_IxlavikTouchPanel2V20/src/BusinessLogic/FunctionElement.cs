using System;

namespace Ixlavik.TouchPanel2V20.BusinessLogic 
{
	/// <summary>Abstract base class for function elements in a design.</summary>
	[Serializable]
	public abstract class FunctionElement : Element
	{
		/// <summary>
		/// Initializes a new <see cref="FunctionElement"/> instance.
		/// </summary>
		protected FunctionElement()
		{
		}

		/// <summary>
		/// Initializes a new <see cref="FunctionElement"/> instance by loading it from a
		/// serialized stream.
		/// </summary>
		/// <param name="clInfo">The serialization info holding the data from which to initialize the
		/// instance.</param>
		/// <param name="clContext">The streaming context.</param>
		protected FunctionElement(System.Runtime.Serialization.SerializationInfo clInfo,
			System.Runtime.Serialization.StreamingContext clContext) : base(clInfo,clContext)
		{
		}
	}
}
