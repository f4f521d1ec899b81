// Stand-in for ETS's framework interop (EIBA.Interop.EtecFwk): logging, localisation, the group
// address formatter and the service provider, as far as the designer plug-in calls them.
using System;
using System.Runtime.InteropServices;

namespace EIBA.Interop.EtecFwk
{
	public enum LOGSEVERITY { LOGSEVERITY_ERROR, LOGSEVERITY_WARNING, LOGSEVERITY_INFO, LOGSEVERITY_DEBUG1, LOGSEVERITY_DEBUG2 }

	public interface ILogSource
	{
		void Log(LOGSEVERITY eSeverity, string strMessage);
		bool get_LogEnabled(LOGSEVERITY eSeverity);
	}

	public interface ILogSourceDisp
	{
		string Source { get; set; }
	}

	/// <summary>ETS's log: errors and warnings go to the standard error stream.</summary>
	public class LogSourceClass : ILogSource, ILogSourceDisp
	{
		public string Source { get; set; }

		public void Log(LOGSEVERITY eSeverity, string strMessage)
		{
			if (get_LogEnabled(eSeverity))
				Console.Error.WriteLine("{0} {1}: {2}", Source, eSeverity, strMessage);
		}

		public bool get_LogEnabled(LOGSEVERITY eSeverity)
		{
			return eSeverity <= LOGSEVERITY.LOGSEVERITY_WARNING;
		}
	}

	public interface ILocalise
	{
		void GetDefaultLCID(out uint lcid);
	}

	/// <summary>ETS's user interface language: the one of the current culture.</summary>
	public class LocaliseClass : ILocalise
	{
		public void GetDefaultLCID(out uint lcid)
		{
			lcid = (uint)System.Globalization.CultureInfo.CurrentUICulture.LCID;
		}
	}

	public interface IFormatterParser
	{
		string Format(object value, string strType, int options);
	}

	/// <summary>Formats values as ETS shows them; group addresses in three levels (main/middle/sub).</summary>
	public class FormatterParserClass : IFormatterParser
	{
		public string Format(object value, string strType, int options)
		{
			int v = Convert.ToInt32(value);
			if (strType == "eteC.GroupAddress")
				return String.Format("{0}/{1}/{2}", (v >> 11) & 0x1F, (v >> 8) & 0x07, v & 0xFF);
			return v.ToString();
		}
	}

	[Guid("6d5140c1-7436-11ce-8034-00aa006009fa")]
	public interface UCOMIServiceProvider
	{
		void QueryService(ref Guid guidService, ref Guid riid, out object ppvObject);
	}

	[Guid("3B1C8E32-1B70-4C51-9BB3-1C7C5A3E1F10")]
	public interface IEtecFwkEventManager
	{
		void GetEventInterface(ref Guid riid, out object ppvObject);
	}

	/// <summary>ETS's service provider; the stand-in offers no services.</summary>
	public class FwkManagerClass : UCOMIServiceProvider
	{
		public void QueryService(ref Guid guidService, ref Guid riid, out object ppvObject)
		{
			ppvObject = null;
		}
	}
}
