/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here): what an import
 * reported.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    public interface ISettingsImportExportInformation
    {
        IDictionary<ErrorType, IEnumerable<string>> GetErrorsAndWarnings();
    }
}
