/*
 * Builds pack URIs that point at resource files compiled into this assembly, using the assembly's
 * short name, which is looked up once and cached.
 */
using System;

namespace Telerik.JustCode.UserInterface.Theme
{
    internal static class Global
    {
        private static string assemblyShortName;
        private static string AssemblyShortName
        {
            get
            {
                if (assemblyShortName == null)
                {
                    // Assembly.ToString returns the full display name, such as "Name, Version=...,
                    // Culture=..., PublicKeyToken=...", and the short name is the text before the
                    // first comma.
                    System.Reflection.Assembly a = typeof(Global).Assembly;

                    // Pull out the short name.
                    assemblyShortName = a.ToString().Split(',')[0];
                }

                return assemblyShortName;
            }
        }

        /// <summary>
        /// Converts a relative file name into the proper
        /// pack-uri form: "pack://application:,,,/AssemblyName;component/relativeFile"
        /// </summary>
        public static Uri MakePackUri(string relativeFile)
        {
            string uriString = "pack://application:,,,/" + AssemblyShortName + ";component/" + relativeFile;
            return new Uri(uriString);
        }
    }
}
