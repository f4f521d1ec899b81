using System.Resources;

namespace Ixlavik.TouchPanel2V20.ResourceFactory
{
	/// <summary>
	/// Holds the resource manager of the designer's own strings (Strings.resx).
	/// </summary>
	public class ResFactory
	{
		private static ResourceManager s_clResourceManager;

		public static ResourceManager ResourceManager
		{
			get
			{
				if (s_clResourceManager == null)
				{
					s_clResourceManager = new ResourceManager("Ixlavik.TouchPanel2V20.ResourceFactory.Strings", typeof(ResFactory).Assembly);
				}
				return s_clResourceManager;
			}
		}
	}
}
