using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// Reads an assembly's display name, e.g. "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089".
    /// </summary>
    public static class StrongNameParser
    {
        /// <summary>
        /// Sets the simple name, and the version and public key token the name holds (a token "null" is none).
        /// An empty name leaves all three as they are.
        /// </summary>
        public static void ParseStrongName(string strongName, ref string name, ref string version, ref string publicKeyToken)
        {
            if (string.IsNullOrEmpty(strongName))
            {
                return;
            }

            string[] fields = strongName.Split(',');
            name = fields[0].Trim();
            for (int i = 1; i < fields.Length; i++)
            {
                int equals = fields[i].IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }

                string key = fields[i].Substring(0, equals).Trim();
                string value = fields[i].Substring(equals + 1).Trim();
                if (key.Equals("Version", StringComparison.OrdinalIgnoreCase))
                {
                    version = value;
                }
                else if (key.Equals("PublicKeyToken", StringComparison.OrdinalIgnoreCase))
                {
                    publicKeyToken = value.Equals("null", StringComparison.OrdinalIgnoreCase) ? null : value;
                }
            }
        }
    }
}
