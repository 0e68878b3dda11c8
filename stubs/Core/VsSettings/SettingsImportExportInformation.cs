/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here): the messages
 * one import collected, by kind.
 */
using System.Collections.Generic;

namespace Telerik.JustCode.Services
{
    public class SettingsImportExportInformation : ISettingsImportExportInformation
    {
        private readonly Dictionary<ErrorType, List<string>> messages = new Dictionary<ErrorType, List<string>>();

        public void Add(ErrorType errorType, string message)
        {
            List<string> list;
            if (!this.messages.TryGetValue(errorType, out list))
            {
                list = new List<string>();
                this.messages.Add(errorType, list);
            }

            list.Add(message);
        }

        public IDictionary<ErrorType, IEnumerable<string>> GetErrorsAndWarnings()
        {
            var result = new Dictionary<ErrorType, IEnumerable<string>>();
            foreach (var pair in this.messages)
            {
                result.Add(pair.Key, pair.Value.ToArray());
            }

            return result;
        }
    }
}
