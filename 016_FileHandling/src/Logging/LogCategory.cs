/*
 * Four log categories numbered 1 to 4; every other member is an alias with one of those four
 * values.
 */
namespace FileHandling.Logging
{
  public enum LogCategory : byte
  {
    Error = 1,
    Warning,
    Info,
    Debug,
    // The names the parts write for the same categories.
    ERROR = Error, Errors = Error, enError = Error, enErrors = Error, LOG_CATEGORY_ERR = Error,
    WARNING = Warning, LOG_CATEGORY_WAR = Warning,
    INFO = Info, Information = Info, Status = Info, Time = Info, enInformational = Info, LOG_CATEGORY_INF = Info,
    DEBUG = Debug, CLUE = Debug, Internal = Debug, DataTelegrams = Debug
  }
}
