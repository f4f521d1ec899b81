namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
    /// <summary>
    /// This class defines all global Constants used in this project
    /// </summary>

    public class Guids
    {
	/// <summary>
	/// These GUIDs are the COM class identities of the plug-in classes, so changing one breaks
	/// their registration with ETS.
	/// </summary>
	public const string UiPlugInGuid = "6318ECC3-D1C2-48A8-9459-45C02145CA28";
	public const string HawkPlugInGuid = "051DFBA5-C8DB-43BD-BCA1-580E7D3954FB";
	public const string DataPlugInGuid = "30321EE8-7C7E-46A5-A804-2FB64D22F7CE";
    }
}
