/*
 * Checks that the caching catalog composes the naming rule exports of an assembly and writes a
 * single cache file for them. It also checks that a later catalog on the same directory builds its
 * parts from that file rather than from a scan. Editing the file shows which source is used:
 * removing a type's line removes its export, and an entry that cannot be loaded makes the catalog
 * discard the file and scan again.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.ModuleFactory.CompositionCache;
using Telerik.JustCode.NamingConventions;
using Xunit;

namespace Tests.Common
{
    public class CachingCatalogTests
    {
        [Fact]
        public void ComposesPartsAndReadsThemBackFromItsCacheFile()
        {
            // A new directory on each run, so the first catalog starts with no cache.
            var cacheDir = Path.Combine(Path.GetTempPath(), "mef-" + Guid.NewGuid().ToString("N"));
            var assembly = typeof(PascalCaseRule).Assembly;

            using (var catalog = new CachingAssemblyAggregateCatalog(cacheDir, assembly))
            using (var container = new CompositionContainer(catalog))
            {
                var rules = container.GetExportedValues<INamingConventionRuleDefinition>().Select(r => r.RuleIdentifier).ToList();
                Assert.Contains("PascalCase", rules);
                Assert.Contains("CamelCase", rules);
            }

            // The second catalog reads the file instead of scanning: a part taken out of the file is gone.
            var cacheFile = Directory.GetFiles(cacheDir).Single();
            // Drops every line that, once trimmed, equals the full type name of CamelCaseRule.
            File.WriteAllLines(cacheFile, File.ReadAllLines(cacheFile).Where(l => l.Trim() != typeof(CamelCaseRule).FullName));

            using (var catalog = new CachingAssemblyAggregateCatalog(cacheDir, assembly))
            using (var container = new CompositionContainer(catalog))
            {
                var rules = container.GetExportedValues<INamingConventionRuleDefinition>().Select(r => r.RuleIdentifier).ToList();
                Assert.Contains("PascalCase", rules);
                Assert.DoesNotContain("CamelCase", rules);
            }

            // A cache file that cannot be read is deleted, and the assemblies are scanned again.
            var lines = File.ReadAllLines(cacheFile);
            // The first line is replaced with a file URI that points to nothing, so the cache can
            // no longer be loaded.
            lines[0] = "file:///nowhere.dll";
            File.WriteAllLines(cacheFile, lines);

            using (var catalog = new CachingAssemblyAggregateCatalog(cacheDir, assembly))
            using (var container = new CompositionContainer(catalog))
            {
                // CamelCase is back, which only a fresh scan of the assembly can supply.
                Assert.Contains("CamelCase", container.GetExportedValues<INamingConventionRuleDefinition>().Select(r => r.RuleIdentifier));
            }
        }
    }
}
