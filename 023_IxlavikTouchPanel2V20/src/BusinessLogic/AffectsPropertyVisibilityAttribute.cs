/*
 * Declares two data-free marker attributes that can be placed only on properties, so code reading
 * them can check only whether a property carries one.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// 可影响属性可见性特性.以此特性标记可直接影响其他属性显示或隐藏的属性
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Property)]
	public class AffectsPropertyVisibilityAttribute : System.Attribute
	{
		/// <summary>
		/// With no parameters, the attribute is applied bare, and C# lets the Attribute suffix be
		/// dropped, as in [AffectsPropertyVisibility].
		/// </summary>
		public AffectsPropertyVisibilityAttribute() : base()
		{
		}
	}

    /// <summary>
    /// 可影响对象可见性特性.以此特性标记可直接影响对象显示或隐藏的属性
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class AffectsCommunicationObjectVisibilityAttribute : System.Attribute
	{
		public AffectsCommunicationObjectVisibilityAttribute() : base()
		{
		}
	}
}
