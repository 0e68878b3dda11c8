using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.CodeStyleSettings.General
{
    /// <summary>
    /// The acronyms a naming rule accepts in upper case, written as one text separated by commas, semicolons or spaces.
    /// </summary>
    public class AllowedAcronymsCodeStyleOption : StringSettingsOption
    {
        private static readonly char[] separators = { ',', ';', ' ', '\t', '\r', '\n' };

        public AllowedAcronymsCodeStyleOption()
            : base(string.Empty)
        {
        }

        public IEnumerable<string> Acronyms
        {
            get
            {
                return (this.Value ?? string.Empty).Split(separators, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }
    }
}
