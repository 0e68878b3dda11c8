/*
 * Collects every dll in one directory into the disk-cached part catalog. It lists files as URI
 * strings, drops those in the skip set, and hands the rest to Initialize as the cache key. It
 * loads an assembly from disk only when a scan or a cache line needs it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.ModuleFactory.CompositionCache
{
	public class CachingDirectoryCatalog : CachingCatalogBase
	{
		public CachingDirectoryCatalog(string cacheFileDirectoryPath, string dllDirectory)
			: this(cacheFileDirectoryPath, dllDirectory, new HashSet<string>())
		{

		}

		public CachingDirectoryCatalog(string cacheFileDirectoryPath, string dllDirectory, HashSet<string> assembliesToSkip)
		{
			var codebases = GetUrisForDllsInDirectory(dllDirectory);
			Initialize(cacheFileDirectoryPath, codebases.Where(a => !assembliesToSkip.Contains(a)));
		}

		protected override Assembly GetAssembly(string codebase)
		{
			return this.LoadAssembly(codebase);
		}

		/// <summary>
		/// Yields lazily. Files that fail with one of the four caught exception types are logged
		/// and left out; any other exception escapes to Initialize.
		/// </summary>
		protected override IEnumerable<Assembly> GetAssemblies(IEnumerable<string> assemblyCodebases)
		{
			foreach (var assemblyCodebase in assemblyCodebases) {
				Assembly assembly = null;

				try {
					assembly = this.LoadAssembly(assemblyCodebase);
				} catch (FileNotFoundException e) {
					Logger.LogSilently(e);
				} catch (FileLoadException e) {
					Logger.LogSilently(e);
				} catch (BadImageFormatException e) {
					Logger.LogSilently(e);
				} catch (ReflectionTypeLoadException e) {
					Logger.LogSilently(e);
				}

				if (assembly != null) {
					yield return assembly;
				}
			}
		}

		private Assembly LoadAssembly(string codebase)
		{
			Argument.MustNotBeNullOrEmpty(codebase, "codebase");

			AssemblyName assemblyName;
			try {
				// When reading the name from the file throws ArgumentException, the codebase alone
				// is used for Assembly.Load.
				assemblyName = AssemblyName.GetAssemblyName(new Uri(codebase).LocalPath);
			} catch (ArgumentException) {
				//assemblies that don't have an own dll file can not be loaded this way, but with codebase
				//they are marked with "<<UNKNOWN>>"
				assemblyName = new AssemblyName();
				assemblyName.CodeBase = codebase;
			}

			return Assembly.Load(assemblyName);
		}

		private static IEnumerable<string> GetUrisForDllsInDirectory(string dirPath)
		{
			Argument.MustNotBeNullOrEmpty(dirPath, "dirPath");
			if (!Directory.Exists(dirPath)) {
				throw new ArgumentException("Directory does not exist", "dirPath");
			}

			var dllList = new List<string>();

			var files = Directory.GetFiles(dirPath, "*.dll");
			foreach (var file in files) {
				dllList.Add(new Uri(file).ToString());
			}

			return dllList;
		}
	}
}
