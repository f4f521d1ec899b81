/*
 * Image resource manager for switch symbols: it ties references to SymbolRef, stores images as 58
 * by 58 icons with the ico extension, and loads a standard symbol set from a CAB file in the
 * executing assembly's directory.
 */
using System;
using System.Reflection;
using System.Drawing.Imaging;
using System.Drawing;
using System.Diagnostics;
using System.IO;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	/// <summary>
	/// Contains images and symbols used as switch icons.
	/// </summary>
	public class SymbolResourceManager : ImageResourceManager
	{
		public SymbolResourceManager( Device clDevice )
			: base( clDevice )
		{
		}

		protected override Type TypeResourceRef
		{
			get
			{
				return typeof(SymbolRef);
			}
		}

		public override System.Drawing.Size Size
		{
			get
			{
				return new Size( 58, 58 );
			}
		}

		public override string FileExtension
		{
			get
			{
				return "ico";
			}
		}

		public override ImageFormat ImageFormat
		{
			get
			{
				return ImageFormat.Icon;
			}
		}

		public override void LoadStandardResources()
		{
			String strFilenameUnified = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
			if ( strFilenameUnified.StartsWith( "file:///" ) ) strFilenameUnified = strFilenameUnified.Substring( 8 );
			strFilenameUnified = Path.GetDirectoryName( strFilenameUnified );
			string strCabPath = Path.Combine( strFilenameUnified, "Symbols.CAB" );
			Trace.WriteLine( "1#Loading symbols from " + strCabPath );
			ImportFromCab( strCabPath );
		}
	}
}
