/*
 * Stores how a number is displayed: whether leading zeros show, how many decimal places there are,
 * and the field width. ToString writes a mask such as "0000.00" and Parse reads one back, for use
 * with the attached type converter and editor. Equality compares all three fields, and the hash
 * packs them into separate bit ranges.
 */
using System;
using System.Text;
using System.Drawing.Design;
using System.ComponentModel;

using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  ///////////////////////////////////////////////////////////////////////////////
  ///////////////////////////////////////////////////////////////////////////////

  [Serializable]
  [TypeConverter(typeof(NumberFormatTypeConverter))]
  [Editor(typeof(NumberFormatEditor), typeof(UITypeEditor))]
  public struct NumberFormat
  {
    public NumberFormat(bool boViewLeadingZeros, byte bDecimalPlaces, byte bFieldWidth)
    {
      m_boViewLeadingZeros = boViewLeadingZeros;
      m_bDecimalPlaces = bDecimalPlaces;
      m_bFieldWidth = bFieldWidth;
    }


    public bool ViewLeadingZeros
    {
      get { return m_boViewLeadingZeros; }
      set { m_boViewLeadingZeros = value; }
    }


    public byte DecimalPlaces
    {
      get { return m_bDecimalPlaces; }
      set { m_bDecimalPlaces = value; }
    }


    public byte FieldWidth
    {
      get { return m_bFieldWidth; }
      set { m_bFieldWidth = value; }
    }


    public override bool Equals(object obj)
    {
      if (!(obj is NumberFormat))
        return false;

      NumberFormat stNumberFormat = (NumberFormat)obj;

      if (m_boViewLeadingZeros != stNumberFormat.m_boViewLeadingZeros)
        return false;

      if (m_bDecimalPlaces != stNumberFormat.m_bDecimalPlaces)
        return false;

      if (m_bFieldWidth != stNumberFormat.m_bFieldWidth)
        return false;

      return true;
    }


    public override int GetHashCode()
    {
      // Each field has its own bit range, so (true, 2, 4) hashes to 0x10000 | 0x200 | 0x04 =
      // 0x10204.
      return (m_boViewLeadingZeros ? 1 << 16 : 0) | m_bDecimalPlaces << 8 | m_bFieldWidth;
    }


    public override string ToString()
    {
      StringBuilder clSb = new StringBuilder();
      
      // Without leading zeros the width is written as '#', e.g. (false, 2, 4) gives "####.00",
      // while (true, 2, 4) gives "0000.00", so Parse reads both back.
      if (m_boViewLeadingZeros)
        clSb.Append('0', m_bFieldWidth);
      else
        clSb.Append('#', m_bFieldWidth);

      // With zero decimals no dot is written, so "0000" parses back to width 4 and 0 decimals.
      if (m_bDecimalPlaces > 0)
      {
        clSb.Append('.');
        clSb.Append('0', m_bDecimalPlaces);
      }

      return clSb.ToString();
    }


    public static bool operator ==(NumberFormat a, NumberFormat b)
    {
      if (object.ReferenceEquals(a, b))
        return true;

      if (((object)a == null) || ((object)b == null))
        return false;

      if (a.m_boViewLeadingZeros != b.m_boViewLeadingZeros)
        return false;

      if (a.m_bDecimalPlaces != b.m_bDecimalPlaces)
        return false;

      if (a.m_bFieldWidth != b.m_bFieldWidth)
        return false;

      return true;
    }


    public static bool operator !=(NumberFormat a, NumberFormat b)
    {
      return !(a == b);
    }


    /// <summary>
    /// Characters are not validated; only their count and the dot position matter, so "abc" gives
    /// width 3. A null string throws in Trim.
    /// </summary>
    public static NumberFormat Parse(string strText)
    {
      strText = strText.Trim();

      // The starting width of 1 is always overwritten by one of the branches below.
      byte bFieldWidth = 1;
      bool boViewLeadingZeros = false;
      byte bDecimalPlaces = 0;

      // A mask starting with '0' enables leading zeros; any other first character, including '#',
      // leaves them off.
      if (strText.StartsWith("0"))
        boViewLeadingZeros = true;

      int nDot = strText.IndexOf('.');

      if (nDot < 0)
      {
        bFieldWidth = (byte)strText.Length;
      }
      else
      {
        // The characters before the dot give the width and those after it give the decimals, so
        // "###.0" gives width 3, 1 decimal place and no leading zeros.
        bFieldWidth = (byte)nDot;
        bDecimalPlaces = (byte)(strText.Length - nDot - 1);
      }

      return new NumberFormat(boViewLeadingZeros, bDecimalPlaces, bFieldWidth);
    }


    private bool m_boViewLeadingZeros;
    
    private byte m_bDecimalPlaces;

    private byte m_bFieldWidth;
  }


  ///////////////////////////////////////////////////////////////////////////////
  ///////////////////////////////////////////////////////////////////////////////
}
