/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here): the kinds of
 * message an import reports.
 */
namespace Telerik.JustCode.Services
{
    public enum ErrorType
    {
        Error,
        Warning,
    }
}
