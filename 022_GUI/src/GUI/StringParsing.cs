/*
 * Turns delimited time and date strings into DateTime values by cutting the text at each delimiter
 * and parsing every piece with int.Parse. Every failure, from a missing delimiter to an
 * out-of-range field, surfaces as InvalidStringException, which carries the input text and the
 * original error.
 */
using System;

namespace GUI
    {
    public static class StringParsing
        {
        /// <summary>
        /// converts a given string in the format hh:mm:ss to
        /// a datetime-object.
        /// </summary>
        /// <param name="strTime"></param>
        /// <returns></returns>
        public static DateTime StringToTime(string strTime, char chDelimiter)
            {
            // Any exception in the block, including a NullReferenceException for null input, is
            // caught below and wrapped.
            try
                {
                //divide hours, minutes, seconds from eachother
                int sdwIndex = strTime.IndexOf(chDelimiter);
                int sdwOffset = 0;
                // Without any delimiter IndexOf returns -1, so Substring receives a negative
                // length and throws.
                string strHoursString = strTime.Substring(sdwOffset, sdwIndex - sdwOffset);

                //get hours but handle the case that string contains minutes and seconds aswell
                sdwOffset = sdwIndex + 1;
                sdwIndex = strTime.IndexOf(chDelimiter, sdwOffset);
                string strMinutesString = null;
                int hour = int.Parse(strHoursString);
                int minute;
                int second;

                // With ':' as delimiter, "7:30" ends here with hour 7, minute 30 and second 0,
                // while "7:30:15" takes the else branch and yields 15 seconds.
                if (sdwIndex == -1)
                    {
                    //no more delimiter -> no seconds aviable
                    strMinutesString = strTime.Substring(sdwOffset, strTime.Length - sdwOffset);
                    minute = int.Parse(strMinutesString);
                    second = 0;
                    }
                else
                    {
                    //also seconds included
                    strMinutesString = strTime.Substring(sdwOffset, sdwIndex - sdwOffset);
                    minute = int.Parse(strMinutesString);
                    sdwOffset = sdwIndex + 1;
                    // Everything after the second delimiter is parsed as seconds, so a third
                    // delimiter reaches int.Parse and makes it fail.
                    string strSeconds = strTime.Substring(sdwOffset, strTime.Length - sdwOffset);
                    second = int.Parse(strSeconds);
                    }

                // The date part is the earliest date DateTime allows, so only the time of day
                // carries meaning; hour 24 or minute 60 makes this constructor throw.
                DateTime stTime = new DateTime(1, 1, 1, hour, minute, second);
                return stTime;
                }
            catch (Exception e)
                {
                throw new InvalidStringException(strTime + " is not a valid time string", e);
                }
            }

        /// <summary>
        /// converts a given string in format dd.mm.yyyy to a datetime
        /// object
        /// </summary>
        /// <param name="strDate"></param>
        /// <returns></returns>
        public static DateTime StringToDate(string strDate, char chDelimiter)
            {
            try
                {
                int sdwIndex = strDate.IndexOf(chDelimiter);
                int sdwOffset = 0;
                string strDayString = strDate.Substring(sdwOffset, sdwIndex - sdwOffset);

                sdwOffset = sdwIndex + 1;
                sdwIndex = strDate.IndexOf(chDelimiter, sdwOffset);

                // Without a second delimiter sdwIndex is -1 here, so this Substring throws.
                string strMonthString = strDate.Substring(sdwOffset, sdwIndex - sdwOffset);

                sdwOffset = sdwIndex + 1;

                // The year is the whole rest of the string, so a third delimiter stays in the year
                // text and makes its parse fail.
                string strYearString = strDate.Substring(sdwOffset, strDate.Length - sdwOffset);

                int day = int.Parse(strDayString);
                int month = int.Parse(strMonthString);
                int year = int.Parse(strYearString);

                // An impossible combination, such as day 31 in a 30-day month or month 13, makes
                // this constructor throw, which ends in InvalidStringException.
                DateTime stDate = new DateTime(year, month, day);
                return stDate;
                }
            catch (Exception e)
                {
                throw new InvalidStringException(strDate + " is not a valid date string", e);
                }
            }
        }

    /// <summary>
    /// Signals a time or date string that StringParsing could not convert; the two-argument form
    /// keeps the original error as its inner exception.
    /// </summary>
    public class InvalidStringException : UserExceptions.UserException
        {
        public InvalidStringException()
            {
            }
        public InvalidStringException(string message)
            : base(message)
            {
            }
        public InvalidStringException(string message, Exception innerException)
            : base(message, innerException)
            {
            }
        }
    }
