/*
 * Builds the engine's MEF components and settings registrations from one catalog that is built
 * once and shared by every instance of the factory. The first call to CreateModules or
 * ConfigureSettingsService builds that catalog from three sources: a fixed set of settings and
 * model assemblies, either the extensions folder or the home folder, and any extension paths set
 * beforehand. Later calls reuse it. CreateModules composes a fresh container with the Model
 * exported, then collects engine modules both directly and through module collections, and
 * disposes the container. ConfigureSettingsService composes another container with the language
 * support service and registers each kind of settings type, plus default value providers for
 * fields that need them.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Linq;
using System.Reflection;
using System.IO;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Common;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Telerik.JustCode.LanguageFrontend.VisualBasic;
using Telerik.JustCode.LanguageFrontend.Xaml;
using Telerik.JustCode.LanguageFrontend.JavaScript;
using Telerik.JustCode.LanguageFrontend.Html;
using Telerik.JustCode.LanguageFrontend.Css;
using Telerik.JustCode.LanguageFrontend.Less;
using Telerik.JustCode.LanguageFrontend.Razor;
using Telerik.JustCode.LanguageFrontend.Asp;
using Telerik.JustCode.LanguageFrontend.Ashx;
using Telerik.JustCode.LanguageFrontend.WebConfig;
using Telerik.JustCode.LanguageFrontend.Xml;
using Telerik.JustCode.LanguageFrontend.Dtd;
using Telerik.JustCode.LanguageFrontend.Dotnet;
using Telerik.JustCode.LanguageFrontend.Resx;
using Telerik.JustCode.ModuleFactory.CompositionCache;
using Telerik.JustCode.LanguageFrontend.Dotnet.Pereader;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.ProjectContexts;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.ModuleFactory
{
    using Telerik.JustCode.Services;

    /// <summary>
    /// Generates the modules for the Just Code Engine by using MEF 
    /// </summary>
    internal class JustCodeEngineModuleFactory : IEngineModuleFactory
    {
        /// <summary>
        /// Built lazily by the first call to Compose or ConfigureSettingsService and then kept for
        /// the rest of the application domain, across all instances. It is never rebuilt, so
        /// extension paths set afterwards have no effect.
        /// </summary>
        private static ComposablePartCatalog dirCatalog;

        /// <summary>
        /// Extra assembly files or folders to add to the catalog; null means none. It is read only
        /// when the static catalog is first built.
        /// </summary>
        private List<string> extensionModules;

        /// <summary>
        /// Must be called before the first CreateModules or ConfigureSettingsService call. The list
        /// is stored by reference, so changes made to it before that first call are still seen.
        /// </summary>
        public void SetExtensionModules(List<string> extensionModules)
        {
            this.extensionModules = extensionModules;
        }

        #region IModuleFactory Members

        /// <summary>
        /// Returns the modules exported directly as IEngineModule, followed by the contents of
        /// every exported IEngineModuleCollection. The lookups happen inside the using block, so
        /// the returned modules outlive the container that created them.
        /// </summary>
        public List<IEngineModule> CreateModules(Model model)
        {
            List<IEngineModule> modules = new List<IEngineModule>();

            CompositionContainer container;
            // Compose also builds the shared catalog on first use and fills the model's own
            // imports.
            this.Compose(model, out container);

            using (container)
            {
                try
                {
                    modules.AddRange(container.GetExportedValues<IEngineModule>());

                    var collections = container.GetExportedValues<IEngineModuleCollection>();
                    foreach (var c in collections)
                    {
                        modules.AddRange(c.Modules);
                    }
                }
                catch (System.Reflection.ReflectionTypeLoadException ex)
                {
                    // A type load failure inside a plug-in assembly surfaces here. Each loader
                    // exception is logged with its type and message before the exception is thrown
                    // on to the caller.
                    foreach (var loaderException in ex.LoaderExceptions)
                    {
                        Logger.LogMessage(string.Format("{0} : {1}", loaderException.GetType().ToString(), loaderException.Message));
                    }

                    throw;
                }

                // Only reached when composition succeeded, so every module in the result is logged
                // once by its full type name.
                foreach (var module in modules)
                {
                    Logger.LogVerbose("JustCodeEngineModuleFactory", "CreateModules", "Registered module: " + module.GetType().FullName);
                }
            }

            return modules;
        }

        /// <summary>
        /// This factory supplies no project context factories; callers always get an empty
        /// sequence.
        /// </summary>
        public IEnumerable<IProjectContextFactory> CreateProjectContextFactories(Model model)
        {
            return Enumerable.Empty<IProjectContextFactory>();
        }

        /// <summary>
        /// Creates a new array of new language instances on every call, so no instance is shared
        /// between callers. A null model is passed through unchanged to every constructor.
        /// </summary>
        public IFileLanguage[] CreateFileLanguages(Model model)
        {
            return new IFileLanguage[] {
                new CSFileLanguage(model),
                new VBFileLanguage(model),
                new XamlFileLanguage(model),
                new JavaScriptFileLanguage(model),
				new HtmlFileLanguage(model),
                new CssFileLanguage(model),
                new LessFileLanguage(model),
                new RazorFileLanguage(model),
                new AspFileLanguage(model),
                new AshxFileLanguage(model),
                new WebConfigFileLanguage(model),
                new Telerik.JustCode.LanguageFrontend.Xml.XmlFileLanguage(model),
                new Telerik.JustCode.LanguageFrontend.Dtd.DtdFileLanguage(model),
                new MetadataFileLanguage(model),
                new ResxFileLanguage(model)};
        }

        /// <summary>
        /// Passes a null model, so the languages built here are not tied to any model.
        /// ConfigureSettingsService exports a service built this way into its container.
        /// </summary>
        public IEngineLanguageSupport CreateLanguageSupportService()
        {
            return new CLMEngineLanguageSupport(this.CreateFileLanguages(null));
        }

        /// <summary>
        /// Builds the catalog as nested aggregates. The referenced assemblies form the base, one
        /// folder catalog is wrapped around that, and each usable extension path wraps the result
        /// again. Called only while the static catalog is still null.
        /// </summary>
        private ComposablePartCatalog GetModulesCatalog()
        {
            // Each assembly is reached through one type it contains, which loads it before the
            // catalog is built; a new settings assembly can be added the same way.
            List<Assembly> referencedAssemblies = new List<Assembly>();

            // Code styling
            referencedAssemblies.Add(typeof(Telerik.JustCode.CodeStyleSettings.General.CodeStyleOptionKey).Assembly);

            // quick fixes
            referencedAssemblies.Add(typeof(Telerik.JustCode.CommonSettings.QuickFixesSettings).Assembly);

            // analysis
            referencedAssemblies.Add(typeof(Telerik.JustCode.CommonSettings.AnalysisSettings).Assembly);

            // application state
            referencedAssemblies.Add(typeof(Telerik.JustCode.CommonSettings.ApplicationState).Assembly);

            // code templates
            referencedAssemblies.Add(typeof(Telerik.JustCode.CodeTemplates.Options.TemplateSettings).Assembly);

            // core model
            referencedAssemblies.Add(typeof(Telerik.JustCode.CommonLanguageModel.Core.Model).Assembly);

            // The base catalog and the cached folder and assembly catalogs below all use the MEF
            // cache directory from JustCodeConfig.
            ComposablePartCatalog catalog = new CachingAssemblyAggregateCatalog(JustCodeConfig.JustCodeMefCacheDirectory, referencedAssemblies);

            string extensionsDir = Path.Combine(JustCodeConfig.JustCodeHomeDirectory, JustCodeConfig.ExtensionsFolderName);

            // When the extensions folder exists, only that folder is scanned; otherwise the home
            // folder itself is scanned, never both.
            if (Directory.Exists(extensionsDir))
            {
                catalog = new AggregateCatalog(new CachingDirectoryCatalog(JustCodeConfig.JustCodeMefCacheDirectory, extensionsDir), catalog);
            }
            else
            {
                // A case-insensitive set of the code bases of the assemblies already in the base
                // catalog, handed to the home folder scan.
                var codeBases = new HashSet<string>(referencedAssemblies.Select(x => x.CodeBase), StringComparer.OrdinalIgnoreCase);
                catalog = new AggregateCatalog(new CachingDirectoryCatalog(JustCodeConfig.JustCodeMefCacheDirectory, JustCodeConfig.JustCodeHomeDirectory, codeBases), catalog);
            }

            if (this.extensionModules != null)
            {
                // Null or empty entries are dropped. Entries that name neither a file nor a folder
                // fail both checks below and are skipped without a log entry.
                var existingModules = this.extensionModules.Where((x) => {return !string.IsNullOrEmpty(x); });

                foreach (var extensionModule in existingModules)
                {
                    try
                    {
                        if (File.Exists(extensionModule))
                        {
                            // A file is loaded with Assembly.LoadFrom and wrapped in a cached
                            // catalog of that single assembly.
                            Assembly assembly = Assembly.LoadFrom(extensionModule);
                            catalog = new AggregateCatalog(new CachingAssemblyAggregateCatalog(JustCodeConfig.JustCodeMefCacheDirectory, new Assembly[] { assembly }), catalog);
                        }
                        else if (Directory.Exists(extensionModule))
                        {
                            // A folder gets a plain DirectoryCatalog, which, unlike the other
                            // catalogs here, is not given the cache directory.
                            catalog = new AggregateCatalog(new DirectoryCatalog(extensionModule), catalog);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure for one path, such as a file that is not a valid assembly, is
                        // logged and the loop moves on, so one broken extension does not stop the
                        // rest.
                        Logger.LogSilently(ex);
                    }
                }
            }

            return catalog;
        }

        /// <summary>
        /// Builds a new language support service for each strategy it creates.
        /// </summary>
        public IEngineConfigurationStrategy CreateEngineConfigurationStrategy()
        {
            return new DotnetEngineConfigurationStrategy(CreateLanguageSupportService());
        }

        /// <summary>
        /// The cache path is set through a static member of MetadataToCSConverter, so it applies to
        /// every user of that converter, not just this factory.
        /// </summary>
        public void SetMetadataCachePath(string cachePath)
        {
            MetadataToCSConverter.SetCachePath(cachePath);
        }

        #endregion IModuleFactory Members

        /// <summary>
        /// Every call creates a new container over the one shared catalog. The caller owns the
        /// container and must dispose it.
        /// </summary>
        private void Compose(Model model, out CompositionContainer container)
        {
            if (JustCodeEngineModuleFactory.dirCatalog == null)
            {
                JustCodeEngineModuleFactory.dirCatalog = this.GetModulesCatalog();
            }

            container = new CompositionContainer(JustCodeEngineModuleFactory.dirCatalog);

            var batch = new CompositionBatch();

            // With a null model the batch stays empty and no imports are filled on a model.
            if (model != null)
            {
                // The model is exported so that parts importing Model receive this instance.
                batch.AddExportedValue<Model>(model);
            }

            container.Compose(batch);

            if (model != null)
            {
                // Its own imports are filled from the same catalog once the batch is composed,
                // without later recomposition.
                container.SatisfyImportsOnce(model);
            }
        }

        /// <summary>
        /// Registers every settings type found in the catalog with settingsService, in four groups:
        /// solution shared, user, solution user and project. Only the first two groups get default
        /// value providers, and only for objects that implement IDynamicDefaultValueSetting.
        /// </summary>
        public void ConfigureSettingsService(ISettingsService settingsService)
        {
            if (JustCodeEngineModuleFactory.dirCatalog == null)
            {
                dirCatalog = this.GetModulesCatalog();
            }

            try
            {
                CompositionContainer container = new CompositionContainer(JustCodeEngineModuleFactory.dirCatalog);

                var languageSupport = this.CreateLanguageSupportService();
                // The language support service is added as an export so that settings parts
                // importing it can be created.
                container.ComposeExportedValue<IEngineLanguageSupport>(languageSupport);

                using (container)
                {
                    Dictionary<Type, IDefaultValueProvider> defaultValueProviders = new Dictionary<Type, IDefaultValueProvider>();

                    // Providers are keyed by TargetType. When two share a type, the first one
                    // returned is kept and the others are only logged.
                    foreach (IDefaultValueProvider defaultValueProvider in container.GetExportedValues<IDefaultValueProvider>())
                    {
                        if (!defaultValueProviders.ContainsKey(defaultValueProvider.TargetType))
                        {
                            defaultValueProviders.Add(defaultValueProvider.TargetType, defaultValueProvider);
                        }
                        else
                        {
                            Logger.LogSilently("There are two or more default value providers for the same type");
                        }
                    }

                    // ToArray creates each exported object once. The objects are used only for
                    // their runtime types and, through RegisterProviders, their fields.
                    ISharedSettingObject[] exportedSharedSettingObjectsArray = container.GetExportedValues<ISharedSettingObject>().ToArray();

                    List<Type> solutionSharedSettingObjectTypes = new List<Type>();

                    foreach (ISharedSettingObject settingObject in exportedSharedSettingObjectsArray)
                    {
                        if (settingObject is IDynamicDefaultValueSetting)
                        {
                            // This must run after the provider dictionary is filled, because
                            // RegisterProviders looks providers up by field type.
                            JustCodeEngineModuleFactory.RegisterProviders(settingsService, settingObject, defaultValueProviders);
                        }

                        solutionSharedSettingObjectTypes.Add(settingObject.GetType());
                    }

                    settingsService.RegisterSolutionSharedSettingObjectTypes(solutionSharedSettingObjectTypes);

                    IUserSettingsObject[] exportedUserSettingObjects = container.GetExportedValues<IUserSettingsObject>().ToArray();

                    List<Type> userSettingObjectTypes = new List<Type>();

                    foreach (IUserSettingsObject userSettingObject in exportedUserSettingObjects)
                    {
                        if (userSettingObject is IDynamicDefaultValueSetting)
                        {
                            JustCodeEngineModuleFactory.RegisterProviders(settingsService, userSettingObject, defaultValueProviders);
                        }

                        userSettingObjectTypes.Add(userSettingObject.GetType());
                    }

                    settingsService.RegisterUserSettingObjectTypes(userSettingObjectTypes);

                    // Solution user and project settings only have their types registered; no
                    // provider lookup is done for them.
                    ISolutionUserSettingsObject[] exportedSolutionSettingObjects = container.GetExportedValues<ISolutionUserSettingsObject>().ToArray();

                    List<Type> solutionSettingObjectTypes = new List<Type>();

                    foreach (ISolutionUserSettingsObject solutionSettingObject in exportedSolutionSettingObjects)
                    {
                        solutionSettingObjectTypes.Add(solutionSettingObject.GetType());
                    }

                    settingsService.RegisterSolutionUserSettingObjectTypes(solutionSettingObjectTypes);

                    IProjectSettingsObject[] exportedProjectSettingObjects = container.GetExportedValues<IProjectSettingsObject>().ToArray();

                    List<Type> exportedProjectSettingObjectTypes = new List<Type>();

                    foreach (IProjectSettingsObject solutionSettingObject in exportedProjectSettingObjects)
                    {
                        exportedProjectSettingObjectTypes.Add(solutionSettingObject.GetType());
                    }

                    settingsService.RegisterProjectSettingObjectTypes(exportedProjectSettingObjectTypes);
                }
            }
            catch (CompositionException)
            {
                // A composition failure logs the full name of every assembly loaded in the
                // application domain, then rethrows with the original stack.
                Logger.LogSilently("Composition failure - loaded assemblies:");

                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Logger.LogSilently(assembly.FullName);
                }

                throw;
            }
        }

        /// <summary>
        /// Registers a provider for each public field of the object's runtime type, instance or
        /// static, that carries DymanicDefaultValueAttribute. Each such field's type must have an
        /// entry in the dictionary; otherwise the indexer throws KeyNotFoundException and
        /// registration stops at that field.
        /// </summary>
        private static void RegisterProviders(Telerik.JustCode.Settings.ISettingsService settingsService, Telerik.JustCode.Settings.IUserSettingsObject settingsObject, Dictionary<Type, IDefaultValueProvider> defaultValueProviders)
        {
            var objectType = settingsObject.GetType();

            var fields = objectType.GetFields().Where(f => f.GetCustomAttributes(typeof(DymanicDefaultValueAttribute), false).Length > 0);

            foreach (FieldInfo field in fields)
            {
                settingsService.RegisterDefaultValueProvider(field, defaultValueProviders[field.FieldType]);
            }
        }
    }
}
