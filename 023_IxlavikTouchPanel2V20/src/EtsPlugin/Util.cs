using System;
using System.Globalization;
using System.Reflection;
using Ixlavik.TouchPanel2V20.BusinessLogic;
using EIBA.Interop.EtecFwk;

using SHDocVw;

namespace Ixlavik.TouchPanel2V20.EtsPlugin
{
    internal class Util
    {
	/// <summary>
	/// Gets the UI culture defined by the ETS plugin and the loaded Assembly.
	/// </summary>
	/// <returns>Culture info or null.</returns>
	public static CultureInfo GetUICulture()
	{
	    // Order: user setting, then the ETS LCID, then its primary language, then "en", then "de";
	    // null is returned if all fail.
	    CultureInfo cixUI = null;

	    // Check Global Setting
	    string strUiLanguage =
		(string)GlobalUserSettings.Get("UILanguage", "");

	    if (strUiLanguage.Length > 0) {
		try {
		    cixUI = new CultureInfo(strUiLanguage);
		    // A culture counts only if its satellite assembly loads; otherwise the next source is
		    // tried.
		    Assembly.GetExecutingAssembly().GetSatelliteAssembly(cixUI);
		} catch(Exception ex) {
		    System.Diagnostics.Trace.WriteLine(string.Format("W#Problem loading UILanguage {0}: {1}", strUiLanguage, ex));
		    cixUI = null;
		}
	    }

	    // Try to load ETS culture
	    if(cixUI == null) {
		uint langId = GetEtsLanguage();
		try {
		    cixUI = new CultureInfo((int) langId);
		    Assembly.GetExecutingAssembly().GetSatelliteAssembly(cixUI);
		} catch(Exception ex) {
		    System.Diagnostics.Trace.WriteLine(string.Format("W#Problem loading ETS language {0}: {1}", langId,  ex));
		    // The retry happens only when bits above the low 10 are set, for example 0x0C07
		    // becomes 0x07.
		    if((langId & 0XFC00) != 0) {
			langId = langId & 0X3FF;
			try {
			    cixUI = new CultureInfo((int) langId);
			    Assembly.GetExecutingAssembly().GetSatelliteAssembly(cixUI);
			} catch(Exception ex2) {
			    System.Diagnostics.Trace.WriteLine(string.Format("W#Problem loading ETS language {0}: {1}", langId,  ex2));
			    cixUI = null;
			} 
		    }
		}
	    }

	    // Try to load english as fallback
	    if(cixUI == null) {
		try {
		    cixUI = new CultureInfo("en");
		    Assembly.GetExecutingAssembly().GetSatelliteAssembly(cixUI);
		} catch(Exception ex) {
		    System.Diagnostics.Trace.WriteLine(string.Format("W#Problem loading english language: {0}",  ex));
		}
	    }
	    // Try to load german as fallback
	    if(cixUI == null) {
		try {
		    cixUI = new CultureInfo("de");
		    Assembly.GetExecutingAssembly().GetSatelliteAssembly(cixUI);
		} catch(Exception ex) {
		    System.Diagnostics.Trace.WriteLine(string.Format("W#Problem loading german language: {0}",  ex));
		}
	    }

	    if(cixUI == null) {
		System.Diagnostics.Trace.WriteLine("W#Could not load any UICulture");
	    } else {
		System.Diagnostics.Trace.WriteLine(string.Format("I#Using UI Culture {0}", cixUI.Name));
	    }
	    return cixUI;
	}

	/// <summary>
	/// Obtains the language from the ETS.
	/// </summary>
	/// <returns>Returns the LCID reported by the ETS,
	/// 1033 by default.</returns>
	public static uint GetEtsLanguage()
	{
	    // 1033 stays only if GetDefaultLCID returns without setting it; an exception still
	    // propagates after the release.
	    uint lcid = 1033;
	    ILocalise clETSLocaliser = new LocaliseClass();
	    try {
		clETSLocaliser.GetDefaultLCID(out lcid);
	    } finally {
		if (System.Runtime.InteropServices.Marshal.IsComObject(clETSLocaliser))
		System.Runtime.InteropServices.Marshal.ReleaseComObject(
		    clETSLocaliser);
	    }
	    return lcid;
	}
    }
}
