using System;
using Microsoft.Win32;


namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Provides methods for accessing the registry.
	/// </summary>
	/// <remarks>
	/// This class allows all derived classes to access the section <i>Software\Ixlavik AG\TouchPanel2\2.0</i> of the registry.
	/// </remarks>
	public abstract class GlobalUserSettings
	{
		#region Registry keys
		/// <summary>
		/// The name of the company.
		/// </summary>
		private const string CompanyName = "Ixlavik AG";

		/// <summary>
		/// The name of the product.
		/// </summary>
		private const string ProductName = "TouchPanel2";

		/// <summary>
		/// The product version. This is not the real version number, but the registry key for this product.
		/// </summary>
		private const string ProductVersion = "2.0";
		#endregion
		

		#region GlobalUserSettings Members
		/// <summary>
		/// Gets the specified value from the registry.
		/// </summary>
		/// <param name="strSetting">The setting to be retrieved.</param>
		/// <param name="clType">The expected type of the setting.</param>
		/// <returns>The value from the registry as object of the required type.</returns>
		/// <remarks>The value is casted to the given type. If converting is not possible an execption is thrown.</remarks>
		/// <exception cref="InvalidCastException">Thrown when the value from the registry can't be converted to the given type.</exception>
		public static object Get(string strSetting, Type clType)
		{
			// A read never creates keys, so a missing key path yields null. Get with a default
			// then falls back to that default.
			RegistryKey clRegKey = GetRegistryKey(false);
			if (clRegKey == null) return null;

			object clValue = clRegKey.GetValue(strSetting);
			// Registry values come back as string, int, long or byte[]. When the type differs they
			// are converted, for example a stored DWORD 8021 becomes the ushort that FtpProxy
			// expects. A failed conversion throws.
			if (clValue != null && clType != null && !clType.IsInstanceOfType(clValue))
			{
				clValue = Convert.ChangeType(clValue, clType);
			}
			return clValue;
		}

		/// <summary>
		/// Gets the specified value from the registry, or the default value if it isn't set in the registry.
		/// </summary>
		/// <param name="strSetting">The setting to be retrieved.</param>
		/// <param name="clDefault">Default value.</param>
		/// <returns>The value from the registry as object of the required type, or the default value if it wasn't set in the registry.</returns>
		public static object Get(string strSetting, object clDefault)
		{
			// clDefault must not be null, because its runtime type is the type requested.
			object clValue = Get(strSetting, clDefault.GetType());
			// A stored value is returned as found, even when it equals the default.
			if (clValue == null) return clDefault;
			return clValue;
		}


		/// <summary>
		/// Stores a value to the registry.
		/// </summary>
		/// <remarks>Creates sections, if they don't exist.</remarks>
		/// <param name="strSetting">The setting to be saved.</param>
		/// <param name="value">The value to be written to the registry.</param>
		public static void Set(string strSetting, object value)
		{
			// Setting null deletes the value. Deleting a value that is missing does not throw.
			if (value == null)
			{
				// Opening with write access creates any missing keys on the way.
				GetRegistryKey(true).DeleteValue(strSetting, false);
			}
			else
				GetRegistryKey(true).SetValue(strSetting, value);
		}

		/// <summary>
		/// Gets the full name of the registry path.
		/// </summary>
		/// <value><b>Software\</b>%CompanyName%<b>\</b>%ProductName%<b>\</b>%ProductVersion%.</value>
		public static string RegistryPath
		{
			get
			{
				return string.Format(@"Software\{0}\{1}\{2}", CompanyName, ProductName, ProductVersion);
			}
		}

		/// <summary>
		/// Performs the get and set operations.
		/// </summary>
		public static RegistryKey GetRegistryKey(bool boWritable)
		{
			// first open "Software"
			RegistryKey clSoftwareKey = Registry.CurrentUser.OpenSubKey("Software", boWritable);
			if (clSoftwareKey == null)
			{
				// In read mode a missing key ends the walk with null, so nothing is written to the
				// registry on a read.
				if (!boWritable) return null;
				clSoftwareKey = Registry.CurrentUser.CreateSubKey("Software");
			}

			RegistryKey clCompanyKey = clSoftwareKey.OpenSubKey(CompanyName, boWritable);
			if (clCompanyKey == null)
			{
				if (!boWritable) return null;
				clCompanyKey = clSoftwareKey.CreateSubKey(CompanyName);
			}

			RegistryKey clProductKey = clCompanyKey.OpenSubKey(ProductName, boWritable);
			if (clProductKey == null)
			{
				if (!boWritable) return null;
				clProductKey = clCompanyKey.CreateSubKey(ProductName);
			}

			RegistryKey clProductVersionKey = clProductKey.OpenSubKey(ProductVersion, boWritable);
			if (clProductVersionKey == null)
			{
				if (!boWritable) return null;
				clProductVersionKey = clProductKey.CreateSubKey(ProductVersion);
			}

			return clProductVersionKey;
		}

		/// <summary>
		/// Gets the FTP proxy settings.
		/// </summary>
		public static FtpServer FtpProxy
		{
			get
			{
				// The proxy is used only when UseFtpProxy is set. Otherwise null means a direct
				// connection.
				if (!(bool)Get("UseFtpProxy", false))
				{
					return null;
				}

				// A missing address gives "" and a missing port gives 8021.
				return new FtpServer((string)Get("ProxyAddress", ""), (ushort)Get("ProxyPort", (ushort)8021));
			}
		}
		#endregion
	}
}
