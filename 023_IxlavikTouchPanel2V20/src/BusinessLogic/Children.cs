/*
 * Children keeps an ordered set of Element objects in an ArrayList that is created only when the
 * private Collection property is first touched, so every read path treats a null list as empty.
 * Lookups work by instance or by type, where type matching uses IsInstanceOfType and so also
 * matches subclasses. Add and InsertAt reject an element already present. Serialization writes a
 * count plus one entry per child keyed by its index, and the protected constructor rebuilds the
 * list in the same order. ColorSchemeTypeConverter shows Int16 color indices as names read once
 * from a language-specific Colors.txt and cached in a static array until ResetColorNames clears
 * it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.Serialization;
using System.Security;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
	[Serializable]
	public class Children : IEnumerable, ISerializable
	{
		/// <summary>
		/// Stays null until Collection is accessed or deserialization finds a count above zero.
		/// </summary>
		private ArrayList m_aclChildren;

		public Children()
		{		
		}

		public bool Contains( Element clChild )
		{
			if ( m_aclChildren == null )
			{
				return false;
			}
			else
			{
				return m_aclChildren.Contains( clChild );
			}
		}

		public int IndexOf( Element clChild )
		{
			if ( m_aclChildren == null ) 
			{
				return -1;
			}
			else
			{
				return m_aclChildren.IndexOf( clChild );
			}
		}

		public int IndexOf( Type clType )
		{
			if ( m_aclChildren == null ) 
			{
				return -1;
			}
			else
			{
				for ( int sdwI = 0; sdwI < m_aclChildren.Count; sdwI++ )
				{
					if ( clType.IsInstanceOfType( m_aclChildren[sdwI] ) ) 
					{
						return sdwI;
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// The outer loop runs over children, so list position wins over type order: with children
		/// [B, A] and types [A, B] the result is 0.
		/// </summary>
		public int IndexOf( Type[] aclTypes )
		{
			if ( m_aclChildren == null ) 
			{
				return -1;
			}
			else
			{
				for ( int sdwI = 0; sdwI < m_aclChildren.Count; sdwI++ )
				{
					foreach ( Type clType in aclTypes )
					{
						if ( clType.IsInstanceOfType( m_aclChildren[sdwI] ) ) 
						{
							return sdwI;
						}
					}
				}
				return -1;
			}
		}

		/// <summary>
		/// Reads through Collection, so on an empty instance this allocates the list and then
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public Element this[int sdwIndex]
		{
			get
			{
				return ((Element) this.Collection[sdwIndex]);
			}
		}

		/// <summary>
		/// Returns the first child that is of the given type or a subclass of it, or null if none
		/// matches.
		/// </summary>
		public Element this[Type clType]
		{
			get
			{
				if ( m_aclChildren != null )
				{
					foreach ( Element clChild in m_aclChildren )
					{
						if ( clType.IsInstanceOfType( clChild ) )
						{
							return clChild;
						}
					}				
				}
				return null;
			}
		}

		public int Count
		{
			get
			{
				if ( m_aclChildren == null ) 
				{
					return 0;
				}
				else
				{
					return this.Collection.Count;
				}
			}
		}

		public int GetCountOfType( Type clType )
		{
			int sdwCount = 0;
			if ( m_aclChildren != null ) 
			{
				foreach ( Element clChild in m_aclChildren )
				{
					if ( clType.IsInstanceOfType( clChild ) ) 
					{
						sdwCount++;
					}
				}
			}
			return sdwCount;
		}

		/// <summary>
		/// The duplicate check relies on ArrayList.Contains, which compares with Equals, and throws
		/// ArgumentException without a message.
		/// </summary>
		internal void Add( Element clChild )
		{
			if ( this.Contains( clChild ) )
			{
				throw new ArgumentException();
			}
			this.Collection.Add( clChild );
		}

		internal void InsertAt( int sdwIndex, Element clChild )
		{
			if ( this.Contains( clChild ) )
			{
				throw new ArgumentException();
			}
			this.Collection.Insert( sdwIndex, clChild );
		}

		internal void Remove( Element clChild )
		{
			this.Collection.Remove( clChild );
		}

		public IEnumerator GetEnumerator()
		{
			return this.Collection.GetEnumerator();
		}

		/// <summary>
		/// A stored count of 0 leaves the list null, the same state as a freshly constructed
		/// instance.
		/// </summary>
		protected Children( SerializationInfo clInfo, StreamingContext clContext )
		{
			int sdwCount = (int)clInfo.GetValue( "Count", typeof(int) );
			if ( sdwCount > 0 )
			{
				m_aclChildren = new ArrayList( sdwCount );

				for ( int sdwI = 0; sdwI < sdwCount; sdwI++ ) 
				{
					// Entries are keyed "0", "1", … in the order GetObjectData wrote them.
					Element clChild = (Element)clInfo.GetValue( sdwI.ToString(), typeof(Element) );
					m_aclChildren.Add( clChild );
				}
			}
		}

		public void GetObjectData( SerializationInfo clInfo, StreamingContext clContext )
		{
			clInfo.AddValue( "c", DynamicLanguageManager.Culture );

			if ( m_aclChildren == null ) 
			{
				clInfo.AddValue( "Count", 0 );
			}
			else
			{
				clInfo.AddValue( "Count", m_aclChildren.Count );
			
				for ( int sdwI = 0; sdwI < m_aclChildren.Count; sdwI++ )
				{
					Element clChild = (Element)m_aclChildren[sdwI];
					clInfo.AddValue( sdwI.ToString(), clChild );
				}
			}
		}

		private ArrayList Collection
		{
			get
			{
				if ( m_aclChildren == null )
				{
					m_aclChildren = new ArrayList();
				}
				return m_aclChildren;
			}
		}
	}

	public class ColorSchemeTypeConverter: TypeConverter
	{
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			// Only Int16 to string with an Element being edited is handled here; an element
			// without a Root shows the plain number.
			if ( value is Int16 && destinationType == typeof(string) && context != null && context.Instance is Element ) 
			{
				Root clRoot = ((Element)context.Instance).Root;
				if ( clRoot != null ) 
				{
					return ColorSchemeTypeConverter.GetColorName( clRoot, (short)value );
				}
				else
				{
					return value.ToString();
				}
			}
			else
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		public static string GetColorName( Root clRoot, short swColor )
		{
			if ( s_astrColors == null ) 
			{
				LoadColors();
			}

			// A negative index, one past the table, or a gap left null falls back to the number as
			// text, e.g. 7 gives "7".
			if ( s_astrColors != null && (swColor >= 0 && swColor < s_astrColors.Length && s_astrColors[swColor] != null ) )
			{
				return s_astrColors[swColor];
			}
			else
			{
				return swColor.ToString();
			}
		}

		public static string[] GetColorNames()
		{
			if ( s_astrColors == null ) 
			{
				LoadColors();
			}
			return s_astrColors;
		}

		private static void LoadColors()
		{
			string strPath = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
			if ( strPath.StartsWith( "file:///" ) ) 
			{
				strPath = strPath.Substring( 8 );
			}
			strPath = System.IO.Path.GetDirectoryName( strPath );
			// The file is looked up as <assembly folder>/<two-letter UI language>/Colors.txt, e.g.
			// a "de" subfolder.
			strPath = System.IO.Path.Combine( 
				System.IO.Path.Combine( 
					strPath, 
					System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName ),
				"Colors.txt" );

			if ( System.IO.File.Exists( strPath ) ) 
			{
				System.Diagnostics.Trace.WriteLine( string.Format( "1#Loading color names from {0}", strPath ) );
				ArrayList alColors = new ArrayList();

				using ( System.IO.StreamReader srReader = new System.IO.StreamReader( strPath, System.Text.Encoding.UTF8 ) )
				{
                    string strLine;
                    while ( ( strLine = srReader.ReadLine() ) != null )
                    {
                        // Splitting at the first tab only keeps any later tabs inside the name.
                        string[] astrLine = strLine.Split( new char[] { '\t' }, 2 );
						if ( astrLine.Length == 2 && astrLine[0].StartsWith( "Color" ) ) 
						{
							// A key "Color12" gives index 12; the list is padded with nulls so
							// unlisted indices stay null.
							int sdwIndex = Convert.ToInt32( astrLine[0].Substring( 5 ) );
							while ( alColors.Count < sdwIndex + 1 )
							{
								alColors.Add( null );
							}
							string strName = astrLine[1];
							// TrimEnd with an empty array trims trailing whitespace.
							strName = strName.TrimEnd( new char[] { } );
							bool blUnique;
							// Appends spaces until the name differs from every lower index: if
							// index 2 is "Red", a later "Red" at index 5 becomes "Red ". Higher
							// indices are not checked.
							do
							{
								blUnique = true;
								for ( int sdwI = 0; sdwI < sdwIndex; sdwI++ ) 
								{
									if ( (string)alColors[sdwI] == strName ) 
									{
										blUnique = false;
										break;
									}
								}
								if( blUnique == false ) 
								{
									strName += " ";
								}
							} while( blUnique == false );
							alColors[sdwIndex] = strName;
						}
					}
				}
				s_astrColors = (string[])alColors.ToArray( typeof(string) );
			}
			else
			{
				System.Diagnostics.Trace.WriteLine( string.Format( "W#{0} not found", strPath ) );
				// A missing file caches an empty array, so lookups fall back to numbers without
				// retrying the load.
				s_astrColors = new string[0];
			}
		}

		/// <summary>
		/// Clearing the cache makes the next lookup reload, picking up the current UI culture.
		/// </summary>
		public static void ResetColorNames()
		{
			s_astrColors = null;
		}

		private static string[] s_astrColors = null;
	}
}
