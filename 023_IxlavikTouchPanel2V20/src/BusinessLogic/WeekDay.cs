/*
 * Stores a set of weekdays as seven bit flags in one byte and exposes each day as a bool property.
 * The day properties, the preset setters and the exact-match checks all work on the single flag
 * field, so a copy of the struct carries its whole state. ToByte and SetFromByte pass the raw byte
 * in and out. ToString turns the set into short day names of the current culture and shows four
 * preset combinations as a range.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Ixlavik.TouchPanel2V20.UIControls;

namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
  [Serializable]
  [TypeConverter(typeof(WeekDayTypeConverter))]
  [Editor(typeof(WeekDayEditor), typeof(System.Drawing.Design.UITypeEditor))]
  public struct WeekDay
  {
    /// <summary>
    /// Each day owns one bit, with Monday as the lowest. All seven together give 127, so the top
    /// bit of the byte is not a day.
    /// </summary>
    [Flags]
    private enum DayFlag : byte
    {
      Monday = 1,
      Tuesday = 2,
      Wednesday = 4,
      Thursday = 8,
      Friday = 16,
      Saturday = 32,
      Sunday = 64
    }

    /// <summary>
    /// Zero, the default of a new struct, means that no day is selected.
    /// </summary>
    private DayFlag m_enDayFlags;

    public bool Monday
    {
      get { return (m_enDayFlags & DayFlag.Monday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Monday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Monday);
      }
    }

    public bool Tuesday
    {
      get { return (m_enDayFlags & DayFlag.Tuesday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Tuesday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Tuesday);
      }
    }

    public bool Wednesday
    {
      get { return (m_enDayFlags & DayFlag.Wednesday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Wednesday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Wednesday);
      }
    }

    public bool Thursday
    {
      get { return (m_enDayFlags & DayFlag.Thursday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Thursday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Thursday);
      }
    }

    public bool Friday
    {
      get { return (m_enDayFlags & DayFlag.Friday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Friday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Friday);
      }
    }

    public bool Saturday
    {
      get { return (m_enDayFlags & DayFlag.Saturday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Saturday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Saturday);
      }
    }

    public bool Sunday
    {
      get { return (m_enDayFlags & DayFlag.Sunday) != 0; }
      set
      {
        if (value)
          m_enDayFlags |= DayFlag.Sunday;
        else
          m_enDayFlags = (DayFlag)((byte)m_enDayFlags & ~(byte)DayFlag.Sunday);
      }
    }


    public void Clear()
    {
      m_enDayFlags = (DayFlag)0;
    }

    public byte ToByte()
    {
      return (byte)m_enDayFlags;
    }

    public void SetFromByte(byte value)
    {
      // Any byte is taken as it is. If bit 128 is set, that bit stays, so exact checks such as
      // AllDaysSet report false while the day properties still read correctly.
      m_enDayFlags = (DayFlag)value;
    }

    public void SetAllDays()
    {
      m_enDayFlags = DayFlag.Monday | DayFlag.Tuesday | DayFlag.Wednesday |
                     DayFlag.Thursday | DayFlag.Friday | DayFlag.Saturday | DayFlag.Sunday;
    }

    public void SetNoDays()
    {
      m_enDayFlags = (DayFlag)0;
    }

    public bool AllDaysSet
    {
      get
      {
        // This is an exact comparison, so the set must hold all seven days and nothing else: 127
        // matches and no other value does.
        return m_enDayFlags == (DayFlag.Monday | DayFlag.Tuesday |
                                DayFlag.Wednesday | DayFlag.Thursday |
                                DayFlag.Friday | DayFlag.Saturday | DayFlag.Sunday);
      }
    }

    public bool AnyDaySet
    {
      get { return m_enDayFlags != (DayFlag)0; }
    }

    public void SetMondayToFriday()
    {
      m_enDayFlags = DayFlag.Monday | DayFlag.Tuesday | DayFlag.Wednesday |
                     DayFlag.Thursday | DayFlag.Friday;
    }

    public bool MondayToFridaySet
    {
      get
      {
        // This is an exact comparison, so Monday to Friday plus Sunday (value 95) does not match,
        // and ToString lists it day by day.
        return m_enDayFlags == (DayFlag.Monday | DayFlag.Tuesday | DayFlag.Wednesday |
                                DayFlag.Thursday | DayFlag.Friday);
      }
    }

    public void SetMondayToSaturday()
    {
      m_enDayFlags = DayFlag.Monday | DayFlag.Tuesday | DayFlag.Wednesday |
                     DayFlag.Thursday | DayFlag.Friday | DayFlag.Saturday;
    }

    public bool MondayToSaturdaySet
    {
      get
      {
        return m_enDayFlags == (DayFlag.Monday | DayFlag.Tuesday | DayFlag.Wednesday |
                                DayFlag.Thursday | DayFlag.Friday | DayFlag.Saturday);
      }
    }

    public void SetSaturdayAndSunday()
    {
      m_enDayFlags = DayFlag.Saturday | DayFlag.Sunday;
    }

    public bool SaturdayAndSundaySet
    {
      get { return m_enDayFlags == (DayFlag.Saturday | DayFlag.Sunday); }
    }

    #region Equality

    public override bool Equals(object obj)
    {
      if (!(obj is WeekDay))
        return false;

      WeekDay wd = (WeekDay)obj;
      // Two values are equal exactly when their flag bytes match.
      return m_enDayFlags == wd.m_enDayFlags;
    }

    public override int GetHashCode()
    {
      // The flag byte itself serves as the hash, so distinct sets give distinct hashes.
      return (byte)m_enDayFlags;
    }


    #endregion

    #region ToString

    public override string ToString()
    {
      // AbbreviatedDayNames puts Sunday at index 0, so Monday is index 1 and Saturday index 6; the
      // lookups below depend on this.
      String[] sDayNames = CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;

      // The four range checks are exact matches and so exclude one another, which means their
      // order does not change the result.
      if (AllDaysSet)
      {
        return String.Format("{0}-{1}", sDayNames[1], sDayNames[0]);
      }
      if (MondayToFridaySet)
      {
        return String.Format("{0}-{1}", sDayNames[1], sDayNames[5]);
      }
      if (MondayToSaturdaySet)
      {
        return String.Format("{0}-{1}", sDayNames[1], sDayNames[6]);
      }
      if (SaturdayAndSundaySet)
      {
        return String.Format("{0}-{1}", sDayNames[6], sDayNames[0]);
      }

      // Any other set is listed from Monday to Sunday. For example, Monday, Wednesday and Saturday
      // (value 37) give "Mon Wed Sat" under an English culture.
      StringBuilder sb = new StringBuilder();
      if (Monday)
        sb.Append(sDayNames[1] + " ");
      if (Tuesday)
        sb.Append(sDayNames[2] + " ");
      if (Wednesday)
        sb.Append(sDayNames[3] + " ");
      if (Thursday)
        sb.Append(sDayNames[4] + " ");
      if (Friday)
        sb.Append(sDayNames[5] + " ");
      if (Saturday)
        sb.Append(sDayNames[6] + " ");
      if (Sunday)
        sb.Append(sDayNames[0] + " ");

      // Trim drops the space after the last name. With no day set, the result is an empty string.
      return sb.ToString().Trim();
    }

    #endregion
  }
}
