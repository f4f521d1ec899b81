using System.Text;

namespace GUI
{
	/// <summary>
	/// Describes how a number is displayed. ToString turns it into a .NET custom numeric format
	/// string.
	/// </summary>
	public struct NumberFormat
	{
		private bool m_boViewLeadingZeros;
		private byte m_bDecimalPlaces;
		private byte m_bFieldWidth;

		public NumberFormat(bool boViewLeadingZeros, byte bDecimalPlaces, byte bFieldWidth)
		{
			m_boViewLeadingZeros = boViewLeadingZeros;
			m_bDecimalPlaces = bDecimalPlaces;
			m_bFieldWidth = bFieldWidth;
		}

		/// <summary>
		/// With leading zeros, the field width counts the forced digits: width 4 and 2 decimals
		/// give "#,#0000.00"; without, width only decides whether an integer part is written.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			if (m_boViewLeadingZeros)
			{
				sb.Append("#,#0");
				sb.Append('0', m_bFieldWidth - 1);
			}
			else if (m_bFieldWidth > 0)
			{
				sb.Append("#,#0");
			}
			if (m_bDecimalPlaces > 0)
			{
				sb.Append('.');
				sb.Append('0', m_bDecimalPlaces);
			}
			return sb.ToString();
		}
	}
}
