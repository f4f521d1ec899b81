/*
 * Turns delimited time and date strings into DateTime values by finding each delimiter with
 * IndexOf and parsing each field with Int32.Parse. Any failure in either method is rethrown as
 * InvalidStringException wrapping the original exception, whether from a missing delimiter, a
 * non-numeric field or an out-of-range DateTime.
 */
using System;

namespace GUI
{
	public static class StringParsing
	{
		/// <summary>
		/// Accepts hour, minute and an optional second; for example "7:05" with ':' gives 07:05:00,
		/// always on 1 January of year 1.
		/// </summary>
		static public DateTime StringToTime(string strTime, char chDelimiter)
		{
			try
			{
				int idwDelimiterPos = strTime.IndexOf(chDelimiter);

				int idwStartPos = 0;

				string strHour = strTime.Substring(idwStartPos, idwDelimiterPos-idwStartPos);
				int idwHour    = Int32.Parse(strHour);

				idwStartPos = idwDelimiterPos+1;
				idwDelimiterPos = strTime.IndexOf(chDelimiter, idwStartPos);

				string strMinute;
				int		idwMinute;
				int		idwSecond;
				// With no second delimiter, the rest of the string is the minute and seconds are
				// zero.
				if (-1 == idwDelimiterPos)
				{
					strMinute = strTime.Substring(idwStartPos, strTime.Length - idwStartPos);
					idwMinute = Int32.Parse(strMinute);
					idwSecond = 0;
				}
				else
				{
					strMinute = strTime.Substring(idwStartPos, idwDelimiterPos-idwStartPos);
					idwMinute = Int32.Parse(strMinute);

					idwStartPos = idwDelimiterPos+1;

					// Everything after the second delimiter is the seconds field, so a third
					// delimiter makes Int32.Parse fail.
					string strSecond = strTime.Substring(idwStartPos, strTime.Length - idwStartPos);
					idwSecond        = Int32.Parse(strSecond);
				}

				return new DateTime(1, 1, 1, idwHour, idwMinute, idwSecond);
			}
			catch (Exception clException)
			{
				throw new InvalidStringException(strTime + " is not a valid time string", clException);
			}

		}

		/// <summary>
		/// Fields are read as day, month, year; for example "5-6-7" with '-' gives day 5, month 6,
		/// year 7.
		/// </summary>
		static public DateTime StringToDate(string strDate, char chDelimiter)
		{
			try
			{
				int idwDelimiterPos = strDate.IndexOf(chDelimiter);

				int idwStartPos = 0;

				string strDay    = strDate.Substring(idwStartPos, idwDelimiterPos-idwStartPos);
				int		idwDay    = Int32.Parse(strDay);

				idwStartPos = idwDelimiterPos+1;
				idwDelimiterPos = strDate.IndexOf(chDelimiter, idwStartPos);

				// Unlike the time parser, this second delimiter is required: without it IndexOf
				// returns -1 and Substring throws.
				string strMonth = strDate.Substring(idwStartPos, idwDelimiterPos-idwStartPos);
				int		idwMonth = Int32.Parse(strMonth);

				idwStartPos = idwDelimiterPos+1;

				string strYear = strDate.Substring(idwStartPos, strDate.Length - idwStartPos);
				int		idwYear = Int32.Parse(strYear);

				return new DateTime(idwYear, idwMonth, idwDay);
			}
			catch (Exception clException)
			{
				throw new InvalidStringException(strDate + " is not a valid date string", clException);
			}
		}
	}

	/// <summary>
	/// Thrown by StringParsing when a time or date string cannot be parsed.
	/// </summary>
	public class InvalidStringException : UserExceptions.UserException
	{
		public InvalidStringException(string strMessage, Exception clInnerException)
			: base(strMessage, clInnerException)
		{
		}
	}
}
