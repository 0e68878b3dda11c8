/*
 * Path helpers that return strings containing characters Path rejects unchanged, instead of
 * throwing.
 */
using System;
using System.IO;
using Telerik.JustCode.Logging;

namespace Telerik.JustCode.Common
{
	public class Win32FileSystem
	{
		public static string Normalize(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			if (ContainsInvalidPathChars(path))
			{
				return path;
			}

			// Relative paths are returned as given, not resolved against the current directory.
			if (!Path.IsPathRooted(path))
			{
				return path;
			}

			try
			{
				path = Path.GetFullPath(path);
			}
			catch (Exception ex)
			{
				Logger.LogMessage("Failed to normalize: " + path);
				Logger.LogException(ex);

				return path;
			}

			// Upper-cases the first character; with the trailing-separator loop below, "c:\dir\"
			// becomes "C:\dir", and the root "c:\" becomes "C:".
			path = path.Substring(0, 1).ToUpper() + path.Substring(1, path.Length - 1);

			while (path.Length > 0 && path[path.Length - 1] == Path.DirectorySeparatorChar)
			{
				path = path.Substring(0, path.Length - 1);
			}

			return path;
		}

		public static string GetFileName(string path)
		{
			if (ContainsInvalidPathChars(path))
			{
				return path;
			}
		  return Path.GetFileName(path);
		}

		public static string GetDirectoryName(string path)
		{
			if (ContainsInvalidPathChars(path))
			{
				return string.Empty;
			}
		  return Path.GetDirectoryName(path);
		}

		/// <summary>
		/// IsPathRooted serves only as a probe, since on .NET Framework it throws ArgumentException
		/// for invalid path characters.
		/// </summary>
		static bool ContainsInvalidPathChars(string path)
		{
			try
			{
				Path.IsPathRooted(path);
			}
			catch (ArgumentException)
			{
				return true;
			}
			return false;
		}
	}
}
