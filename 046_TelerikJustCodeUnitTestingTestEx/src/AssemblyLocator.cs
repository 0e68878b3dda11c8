/*
 * Keeps a cache of the assemblies loaded in the current AppDomain, keyed by full name, and uses it
 * to answer assembly resolution requests. Init fills the cache from the assemblies already loaded
 * and subscribes to the load and resolve events. The load handler then adds each later assembly
 * that is not reflection-only, and the resolve handler looks in the cache before falling back to
 * Assembly.Load. Init and all three handlers take the same lock.
 */
namespace Telerik.JustCode.Common
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public static class AssemblyLocator
    {
        /// <summary>
        /// Taken by Init and by every handler, so the dictionary is never read while another thread
        /// is writing it.
        /// </summary>
        private static readonly object lockObject = new object();

        /// <summary>
        /// Keys are Assembly.FullName, so a resolve request matches only when args.Name is exactly
        /// that full display name. The field stays null until Init runs.
        /// </summary>
        private static Dictionary<string, Assembly> assemblies;

        private static bool initialized = false;

        /// <summary>
        /// Per-thread guard against recursion. Assembly.Load inside the resolve handler can raise
        /// AssemblyResolve again on the same thread, and the lock lets that thread back in. The
        /// nested call then sees the flag and returns null instead of loading again.
        /// </summary>
        [ThreadStatic]
        private static bool currentlyLoadingAssembly;

        /// <summary>
        /// Initializes assembly location logic.
        /// </summary>
        public static void Init()
        {
            lock (lockObject)
            {
                // Repeated calls return here, so the handlers are never subscribed twice. Both
                // CurrentAppDomainHost and Executor.RunTests call Init.
                if (initialized)
                {
                    return;
                }

                assemblies = new Dictionary<string, Assembly>();

                AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;

                // The indexer overwrites an existing key instead of throwing, so names that appear
                // twice in the list are harmless.
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    assemblies[assembly.FullName] = assembly;
                }

                initialized = true;
            }
        }

        static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(
            object sender,
            ResolveEventArgs args)
        {
            lock (lockObject)
            {
                try
                {
                    // Reflection-only requests skip the cache. Any load failure returns null,
                    // which lets the runtime report its own resolution error.
                    var assembly = Assembly.ReflectionOnlyLoad(args.Name);
                    return assembly;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        static Assembly CurrentDomain_AssemblyResolve(
            object sender,
            ResolveEventArgs args)
        {
            lock (lockObject)
            {
                Assembly assembly;
                // On a miss, TryGetValue leaves assembly null, which leads to the Assembly.Load
                // fallback.
                assemblies.TryGetValue(args.Name, out assembly);

                if (assembly == null)
                {
                    if (!currentlyLoadingAssembly)
                    {
                        currentlyLoadingAssembly = true;

                        try
                        {
                            if (assembly == null)
                            {
                                assembly = Assembly.Load(args.Name);
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Cleared in finally, so a failed load does not block later resolves
                            // on this thread.
                            currentlyLoadingAssembly = false;
                        }
                    }
                }

                return assembly;
            }
        }

        static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            lock (lockObject)
            {
                var assembly = args.LoadedAssembly;

                // Reflection-only assemblies are kept out of the cache, so the resolve handler
                // never returns one for execution.
                if (!assembly.ReflectionOnly)
                {
                    assemblies[assembly.FullName] = assembly;
                }
            }
        }
    }
}
