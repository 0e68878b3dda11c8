/*
 * Builds a MEF part catalog and records on disk which types in each assembly are parts, so later
 * runs can skip the reflection scan. Initialize hashes the host executable, the runtime version,
 * the format version, and each codebase with its write time into a file name. On a miss it scans
 * the assemblies and writes a file of codebases followed by tab-indented part type names. It then
 * reads that file back into a TypeCatalog that backs Parts. Subclasses supply GetAssemblies and
 * GetAssembly and must call Initialize from their constructors; until then innerCatalog is null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.ModuleFactory.CompositionCache
{
	public abstract class CachingCatalogBase : ComposablePartCatalog, ICompositionElement
	{
		/// <summary>
		/// Part of the cache key, so changing it sends every run to a new file name instead of
		/// reading an old format.
		/// </summary>
		private const string SerializationVersion = "2";
		/// <summary>
		/// Only Initialize and ReadCacheFile assign this. It is a TypeCatalog after a good read, or
		/// an AggregateCatalog of AssemblyCatalogs after a failed one.
		/// </summary>
		private ComposablePartCatalog innerCatalog;

		protected CachingCatalogBase()
		{
			
		}

		protected void Initialize(string cacheFileDirectoryPath, IEnumerable<string> assemblyCodebases)
		{
			Argument.MustNotBeNullOrEmpty(cacheFileDirectoryPath, "cacheFileDirectoryPath");

			if (!Directory.Exists(cacheFileDirectoryPath)) {
				Directory.CreateDirectory(cacheFileDirectoryPath);
			}

			// Rebuilding any dll changes its write time and therefore the file name. A stale cache
			// is simply never opened again, and the old file is left in the directory.
			var cacheFilePath = this.GetCacheFilePath(cacheFileDirectoryPath, assemblyCodebases);

			//if the cache file does not exist, generate it (for subsequent program runs)
			var compositionRelevantTypes = new Dictionary<Assembly, HashSet<string>>();
			// After a miss the newly written file is read back instead of using the scan directly,
			// so both paths build the catalog the same way.
			if (!File.Exists(cacheFilePath)) {
				var assemblies = this.GetAssemblies(assemblyCodebases);
				compositionRelevantTypes = this.GetCompositionRelevantTypes(assemblies);
				this.WriteCacheFile(cacheFileDirectoryPath, cacheFilePath, compositionRelevantTypes);
			}

			//try to read the cache file
			var readOk = this.ReadCacheFile(cacheFilePath);

			//if reading the cache file failed, delete it
			if (!readOk) {
				// Deleting the unreadable file makes the next start miss and rebuild it. The
				// fallback catalogs come only from assemblies scanned during this call.
				this.DeleteCacheFileSafe(cacheFilePath);
				if (compositionRelevantTypes.Count == 0) {
					compositionRelevantTypes = this.GetCompositionRelevantTypes(this.GetAssemblies(assemblyCodebases));
				}

				var catalogs = new List<AssemblyCatalog>();
				foreach (var assembly in compositionRelevantTypes.Keys) {
					catalogs.Add(new AssemblyCatalog(assembly));
				}

				this.innerCatalog = new AggregateCatalog(catalogs);
			}
		}

		/// <summary>
		/// Every exception is swallowed. A file that could not be deleted is just tried again on
		/// the next start.
		/// </summary>
		private void DeleteCacheFileSafe(string cacheFilePath)
		{
			try {
				File.Delete(cacheFilePath);
			} catch {
			}
		}

		private bool ReadCacheFile(string cacheFilePath)
		{
			try {
				using (Stream stream = new FileStream(cacheFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
					using (TextReader sr = new StreamReader(stream)) {
						var partTypes = new List<Type>();
						var line = sr.ReadLine();
						while (line != null) {
							//as long as we have a new line which belongs to the current assembly, add the types to the list
							var assembly = this.GetAssembly(line);
							line = sr.ReadLine();

							// Type lines start with a tab. The first line without one is treated
							// as the next assembly codebase.
							while (line != null && line.StartsWith("\t", StringComparison.Ordinal)) {
								partTypes.Add(assembly.GetType(line.Trim()));
								line = sr.ReadLine();
							}
						}

						// One flat TypeCatalog covers the types of all assemblies.
						this.innerCatalog = new TypeCatalog(partTypes.ToArray());
					}
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Parts are grouped by the assembly that defines their type, not by the assembly being
		/// scanned. Assemblies with no parts get no entry and so never appear in the cache file.
		/// </summary>
		private Dictionary<Assembly, HashSet<string>> GetCompositionRelevantTypes(IEnumerable<Assembly> assemblies)
		{
			var result = new Dictionary<Assembly, HashSet<string>>();
			foreach (var assembly in assemblies) {
				using (var catalog = new AssemblyCatalog(assembly)) {
					try {
						Logger.LogVerbose("CachingCatalogBase.GetCompositionRelevantTypes(): Assembly {0}, found {1} parts.", assembly.CodeBase,
										  catalog.Parts.Count());
						foreach (var part in catalog.Parts) {
							//we don't support partmetadata for lazy loading, so we do eager loading for now
							var partType = ReflectionModelServices.GetPartType(part).Value;

							HashSet<string> set;
							if (!result.TryGetValue(partType.Assembly, out set)) {
								set = new HashSet<string>();
								result.Add(partType.Assembly, set);
							}

							set.Add(partType.FullName);
						}
					} catch (ReflectionTypeLoadException e) {
						var loaderExceptionMessages = new StringBuilder();
						foreach (var loaderException in e.LoaderExceptions) {
							loaderExceptionMessages.Append(loaderException.ToString());
							loaderExceptionMessages.AppendLine();
						}

						Logger.LogException(e, string.Format("Could not load types from assembly {0}, LoaderExceptions: {1}", assembly.CodeBase, loaderExceptionMessages));
					}
				}
			}

			return result;
		}

		/// <summary>
		/// The key looks like "exe path#runtime version#2#codebase#ticks#codebase#ticks#". Each
		/// codebase must be a URI whose LocalPath resolves to a file.
		/// </summary>
		private string GetCacheFilePath(string cacheFileDirectoryPath, IEnumerable<string> codebases)
		{
			//build a string which describes the cached file
			var sb = new StringBuilder();

			sb.Append(Process.GetCurrentProcess().MainModule.FileName);
			sb.Append("#");

			sb.Append(Environment.Version.ToString());
			sb.Append("#");

			sb.Append(SerializationVersion);
			sb.Append("#");

			foreach (var uri in codebases) {
                sb.Append(uri);
                sb.Append("#");
                sb.Append(File.GetLastWriteTimeUtc(new Uri(uri).LocalPath).Ticks);
				sb.Append("#");
			}

			return Path.Combine(cacheFileDirectoryPath, GetDigestString(sb.ToString()) + ".txt");
		}

		/// <summary>
		/// Hashes the UTF-8 bytes with SHA-1 and appends each of the 20 bytes through
		/// AppendHexByte, so the name length does not grow with the number of codebases.
		/// </summary>
		private string GetDigestString(string data)
		{
			using (var md5 = new SHA1CryptoServiceProvider()) {
				var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(data));
				var sb = new StringBuilder();
				for (var i = 0; i < bytes.Length; i++) {
					sb.AppendHexByte(bytes[i]);
				}

				return sb.ToString();
			}
		}

		private void WriteCacheFile(string cacheFileDirectoryPath, string cacheFilePath, Dictionary<Assembly, HashSet<string>> assemblyToPartTypes)
		{
			// Content goes to a random temporary name in the same directory and is then moved. The
			// cache name therefore never refers to a partly written file.
			var tempFileName = Path.Combine(cacheFileDirectoryPath, Path.GetRandomFileName());
			using (Stream stream = new FileStream(tempFileName, FileMode.CreateNew, FileAccess.Write)) {
				using (TextWriter sw = new StreamWriter(stream, Encoding.UTF8)) {
					this.WriteCacheFileStream(sw, assemblyToPartTypes);
				}
			}

			try {
				// Move throws IOException when the target already exists, for example when another
				// process wrote it first. In that case the temporary file is removed and the
				// existing cache is kept.
				File.Move(tempFileName, cacheFilePath);
			} catch (IOException) {
				try {
					//if there was a file already there, delete temp file
					if (File.Exists(tempFileName)) {
						File.Delete(tempFileName);
					}
				} catch (Exception deleteException) {
					Logger.LogSilently(deleteException, "Could not delete temp file");
				}

				if (!File.Exists(cacheFilePath)) {
					//the exception is triggered, because the target file does not exist
					//real error, otherwise we would just have exited without an exception
					throw;
				}
			}
		}

		/// <summary>
		/// Writes one codebase line per assembly, followed by a tab and a type full name for each
		/// part type.
		/// </summary>
		private void WriteCacheFileStream(TextWriter sw, Dictionary<Assembly, HashSet<string>> assemblyToPartTypes)
		{
			foreach (var keyValuePair in assemblyToPartTypes) {
				sw.WriteLine(keyValuePair.Key.CodeBase);
				foreach (var partTypeName in keyValuePair.Value) {
					sw.Write('\t');
					sw.WriteLine(partTypeName);
				}
			}
		}

		/// <summary>
		/// Called on a cache miss, or when the cache file cannot be read, to obtain the assemblies to scan.
		/// </summary>
		protected abstract IEnumerable<Assembly> GetAssemblies(IEnumerable<string> assemblyCodebases);

		/// <summary>
		/// Called once per codebase line while reading the cache. Throwing here makes the whole
		/// read fail.
		/// </summary>
		protected abstract Assembly GetAssembly(string codebase);
		#region ICompositionElement Members

		public string DisplayName
		{
			// Reports the runtime subclass name, not CachingCatalogBase.
			get { return this.GetType().Name; }
		}

		public ICompositionElement Origin
		{
			// Null means this catalog has no parent composition element.
			get { return null; }
		}

		#endregion

		#region ComposablePartCatalog Members

		public override IQueryable<ComposablePartDefinition> Parts
		{
			// Throws NullReferenceException if Initialize has not run, because innerCatalog is
			// still null.
			get { return this.innerCatalog.Parts; }
		}

		#endregion
	}
}
