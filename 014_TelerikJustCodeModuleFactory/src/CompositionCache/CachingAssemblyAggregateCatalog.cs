/*
 * Wraps a fixed set of already loaded assemblies in the disk-cached part catalog. The constructor
 * passes their codebases to the base Initialize. The two overrides then answer from the stored
 * list and never load anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;

namespace Telerik.JustCode.ModuleFactory.CompositionCache
{
	public class CachingAssemblyAggregateCatalog : CachingCatalogBase
	{
		private readonly List<Assembly> assemblies;

		public CachingAssemblyAggregateCatalog(string cacheFileDirectoryPath, IEnumerable<Assembly> assemblies)
		{
			// This copy must be made before Initialize, because Initialize calls back into
			// GetAssemblies and GetAssembly, which read this list.
			this.assemblies = new List<Assembly>(assemblies);
			Initialize(cacheFileDirectoryPath, assemblies.Select(a => a.CodeBase));
		}

		public CachingAssemblyAggregateCatalog(string cacheFileDirectoryPath, params Assembly[] assemblies)
			: this(cacheFileDirectoryPath, (IEnumerable<Assembly>)assemblies)
		{

		}

		/// <summary>
		/// Ignores the codebases argument and returns every stored assembly, including any that a
		/// caller filtered out.
		/// </summary>
		protected override IEnumerable<Assembly> GetAssemblies(IEnumerable<string> assemblyCodebases)
		{
			return this.assemblies;
		}

		protected override Assembly GetAssembly(string codebase)
		{
			foreach (var assembly in this.assemblies) {
				if (codebase == assembly.CodeBase) {
					return assembly;
				}
			}

			// An exact string match is required. A cache line naming an assembly outside the list
			// lands here, and ReadCacheFile turns the exception into a failed read.
			throw new ArgumentException(string.Format("Assembly with codebase {0} not found", codebase), "codebase");
		}
	}
}
