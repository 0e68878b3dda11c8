/*
 * Resolves, in the application domain it is created in, the assemblies that the domain does not
 * find by itself: an assembly registered by its full name and file, then one already loaded under
 * that name, then a file named after the assembly (.dll or .exe) in a registered folder. Created
 * inside another domain, it is used there through a proxy. Dispose stops the resolving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Telerik.JustCode.TestRunner.Core.Common
{
    public class AssemblyLoader : MarshalByRefObject, IDisposable
    {
        private readonly object syncObject = new object();
        private readonly Dictionary<string, string> assemblyFiles = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, SearchOption>> paths = new List<KeyValuePair<string, SearchOption>>();

        public AssemblyLoader()
        {
            AppDomain.CurrentDomain.AssemblyResolve += this.OnAssemblyResolve;
        }

        public void RegisterAssembly(string fullName, string location)
        {
            lock (this.syncObject)
            {
                this.assemblyFiles[fullName] = location;
            }
        }

        public void RegisterPath(string path)
        {
            this.RegisterPath(path, SearchOption.TopDirectoryOnly);
        }

        public void RegisterPath(string path, SearchOption searchOption)
        {
            lock (this.syncObject)
            {
                this.paths.Add(new KeyValuePair<string, SearchOption>(path, searchOption));
            }
        }

        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            lock (this.syncObject)
            {
                string location;
                if (this.assemblyFiles.TryGetValue(args.Name, out location))
                {
                    return Assembly.LoadFrom(location);
                }

                Assembly loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == args.Name);
                if (loaded != null)
                {
                    return loaded;
                }

                string simpleName = new AssemblyName(args.Name).Name;
                foreach (var path in this.paths.Where(p => Directory.Exists(p.Key)))
                {
                    string file = Directory.GetFiles(path.Key, simpleName + ".dll", path.Value)
                        .Concat(Directory.GetFiles(path.Key, simpleName + ".exe", path.Value))
                        .FirstOrDefault();
                    if (file != null)
                    {
                        return Assembly.LoadFrom(file);
                    }
                }

                return null;
            }
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= this.OnAssemblyResolve;
        }
    }
}
