/*
 * The application core on the IDE side. The package hands itself and the IDE's automation object
 * over through OnPackageLoaded (only when the trial check lets it) and records its startup steps in
 * the state manager; TryStartApplication starts the application once both have happened, and never
 * before. Starting composes the IDE-side parts (this assembly and the engine-side library) through
 * a catalog filtered by IDE version: the startup container holds every part not created at
 * solution open, and while a solution is open a child container holds the solution-open parts. It
 * gives the UI thread helper the exported adapter, takes the settings and application-state
 * services from the composition, creates the engine (in the analysis server program when the
 * 64-bit analysis setting asks for it, else in this process) with the IDE's tab and indent options
 * (VSOptionsProvider, read anew when the IDE's editor settings change), and maps the command ids of the
 * package's command group to the exported commands of the IDE side and of the engine. It has every
 * exported options-page provider register its pages with the user configuration service (the
 * engine side's settings sync service gives way to the IDE side's, which asks for the terms of
 * service in a dialog). While a solution is open, the engine hands its data for the user interface
 * to the UI modules, the engine has the solution and the files open in the editors and hears each change
 * of the settings (EngineSolutionConnection), and the status bar strip of the solution's parts shows.
 * The package routes every IDE command to PerformCommand and QueryCommandStatus.
 * OnVSClosing stops the application: it shuts the engine down, saves the application state and
 * releases the parts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Telerik.JustCode.Application;
using Telerik.JustCode.CodeAnalysisService.Client;
using Telerik.JustCode.CodeNavigation;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Services.Theme;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Goto;
using Telerik.JustCode.UserInterface.Configuration;
using FilteredCatalog = Telerik.JustCode.ModuleFactory.FilteredCatalog;

namespace Telerik.JustCode
{
    public class JustCodeApplication : IApplicationService
    {
        /// <summary>
        /// The command group of the package's commands, as the command table (Menus.vsct)
        /// declares it; the command ids within it are the commands' VSCommandId.
        /// </summary>
        private static readonly Guid commandSet = new Guid("a21c6e6c-f9ac-40e1-bb5b-0042c1041f67");

        private const string EngineName = "Engine";

        private static readonly JustCodeApplication instance = new JustCodeApplication();

        private readonly JustCodeStateManager stateManager = new JustCodeStateManager();
        private readonly Dictionary<VSUniqueGuidId, ICommandDefinition> engineCommands = new Dictionary<VSUniqueGuidId, ICommandDefinition>();
        private readonly JustCodeCommandMap commands = new JustCodeCommandMap(commandSet);
        private readonly HashSet<IUIModule> startupModules = new HashSet<IUIModule>();

        private Package package;
        private DTE applicationObject;
        private FindResultsToolWindowHelper findResults;
        private EngineSolutionConnection engineSolution;
        private TextEditorSettingsEvents textEditorSettingsEvents;

        // Kept in a field: the automation object raises events only while its event object lives.
        private SolutionEvents solutionEvents;

        private ComposablePartCatalog solutionOpenCatalog;
        private CompositionContainer startupContainer;
        private CompositionContainer solutionContainer;
        private CompositionServiceContainer serviceContainer;
        private IApplicationStateService applicationStateService;
        private IToolEngine engine;

        private JustCodeApplication()
        {
        }

        public static JustCodeApplication Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Null until the application has started and again after it has stopped.
        /// </summary>
        public IJustCodeServiceContainer ServiceContainer
        {
            get { return this.IsApplicationStarted ? this.serviceContainer : null; }
        }

        public bool IsApplicationStarted { get; private set; }

        public event EventHandler ApplicationStarted;

        public event EventHandler ApplicationStoped;

        public JustCodeStateManager JustCodeStateManager
        {
            get { return stateManager; }
        }

        /// <summary>
        /// The IDE's main window, the owner of the dialogs the parts show.
        /// </summary>
        public IntPtr GetMainWindowHandle()
        {
            return this.applicationObject.MainWindow.HWnd;
        }

        public object ApplicationObject
        {
            get { return this.applicationObject; }
        }

        /// <summary>
        /// The font of the IDE's text editor, from its fonts-and-colors settings.
        /// </summary>
        public dynamic TextEditorFontFamily
        {
            get { return new System.Windows.Media.FontFamily((string)this.applicationObject.get_Properties("FontsAndColors", "TextEditor").Item("FontFamily").Value); }
        }

        /// <summary>
        /// The size of the IDE's text editor font, converted from points.
        /// </summary>
        public double TextEditorFontSize
        {
            get { return Convert.ToDouble(this.applicationObject.get_Properties("FontsAndColors", "TextEditor").Item("FontSize").Value) * 96 / 72; }
        }

        /// <summary>
        /// Takes the package and the IDE's automation object, and records the IDE's version and
        /// edition in JCEnvironment.
        /// </summary>
        public void OnPackageLoaded(Package package, DTE applicationObject)
        {
            this.package = package;
            this.applicationObject = applicationObject;

            JCEnvironment.VisualStudioVersion = VisualStudioVersion.Parse(applicationObject.Version);
            JCEnvironment.VisualStudioEdition = applicationObject.Edition;
        }

        /// <summary>
        /// Starts the application when the package has been handed over and has reported that it
        /// is loaded; otherwise, or when it is already running, does nothing. A failure is logged
        /// and leaves the application stopped.
        /// </summary>
        public void TryStartApplication()
        {
            if (this.IsApplicationStarted || this.package == null || !stateManager.HasState(JustCodeStartupState.PackageLoaded))
            {
                return;
            }

            try
            {
                this.Start();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.ReleaseParts();
            }
        }

        /// <summary>
        /// Runs the IDE-side command mapped to the id, or has the engine perform the engine command
        /// mapped to it on the current editor selection. Ids of other groups, and every id while the
        /// application is not running, do nothing.
        /// </summary>
        public void PerformCommand(VSUniqueGuidId commandId)
        {
            ICommandDefinition definition;
            if (this.IsApplicationStarted && this.commands.Perform(commandId, this.serviceContainer))
            {
                return;
            }

            if (this.IsApplicationStarted && this.engineCommands.TryGetValue(commandId, out definition))
            {
                this.engine.PerformCommand(definition.CommandIdentifier, this.GetSelectionContext());
            }
        }

        /// <summary>
        /// A mapped IDE-side command gives its text as the label, and is enabled when it can execute
        /// now, else hidden. A mapped engine command is supported and enabled, and gives its text as
        /// the label; whether it applies to the selection is the engine's to decide when it performs
        /// it. Other ids, and every id while the application is not running, are unsupported.
        /// </summary>
        public vsCommandStatus QueryCommandStatus(VSUniqueGuidId commandId, ref string commandText)
        {
            ICommandDefinition definition;
            bool canExecute;
            if (this.IsApplicationStarted && this.commands.TryQueryStatus(commandId, this.serviceContainer, out canExecute, ref commandText))
            {
                return vsCommandStatus.vsCommandStatusSupported | (canExecute ? vsCommandStatus.vsCommandStatusEnabled : vsCommandStatus.vsCommandStatusInvisible);
            }

            if (this.IsApplicationStarted && this.engineCommands.TryGetValue(commandId, out definition))
            {
                commandText = definition.Text;
                return vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
            }

            return vsCommandStatus.vsCommandStatusUnsupported;
        }

        /// <summary>
        /// Stops a running application: listeners hear ApplicationStoped first, then the
        /// application state is saved, the engine shut down and the parts released. Every step
        /// runs even if an earlier one fails.
        /// </summary>
        public void OnVSClosing()
        {
            if (!this.IsApplicationStarted)
            {
                return;
            }

            this.IsApplicationStarted = false;
            Try(() => Raise(this.ApplicationStoped));
            Try(this.applicationStateService.Save);

            this.ReleaseParts();
        }

        /// <summary>
        /// Splits a command line into arguments at spaces and tabs. Double quotes group text with
        /// spaces into one argument and are dropped: a "b c" d gives a, b c and d.
        /// </summary>
        public static string[] SplitArguments(string commandLine)
        {
            var arguments = new List<string>();
            if (string.IsNullOrEmpty(commandLine))
            {
                return arguments.ToArray();
            }

            var current = new StringBuilder();
            bool inQuotes = false;
            bool hasArgument = false;
            foreach (char c in commandLine)
            {
                if (c == '"')
                {
                    inQuotes = !inQuotes;
                    hasArgument = true;
                }
                else if (!inQuotes && (c == ' ' || c == '\t'))
                {
                    if (hasArgument)
                    {
                        arguments.Add(current.ToString());
                        current.Length = 0;
                        hasArgument = false;
                    }
                }
                else
                {
                    current.Append(c);
                    hasArgument = true;
                }
            }

            if (hasArgument)
            {
                arguments.Add(current.ToString());
            }

            return arguments.ToArray();
        }

        private void Start()
        {
            Stopwatch stopwatch = Stopwatch.StartNew();

            ComposablePartCatalog catalog = new VisualStudioVersionFilteringCatalog(new AggregateCatalog(
                new AssemblyCatalog(typeof(JustCodeApplication).Assembly),
                new FilteredCatalog(new AssemblyCatalog(typeof(JustCodeConfig).Assembly), IsNotReplacedOnIdeSide)));
            this.solutionOpenCatalog = new FilteredCatalog(catalog, FilteredCatalog.SolutionOpenFilter);
            this.startupContainer = new CompositionContainer(new FilteredCatalog(catalog, FilteredCatalog.AllExceptSolutionOpenFilter));

            // The adapter comes first: the services below already marshal to the UI thread.
            this.SetThreadHelperAdapter();

            ISettingsService settingsService = this.startupContainer.GetExportedValue<ISettingsService>();
            this.applicationStateService = this.startupContainer.GetExportedValue<IApplicationStateService>();

            // The settings of an older version are converted once, before the engine reads the settings.
            var legacySettingsConverter = new LegacySettingsConverter.LegacySettingsConverter();
            if (legacySettingsConverter.ShouldConvert())
            {
                legacySettingsConverter.ConvertSettings(settingsService, this.applicationStateService, this.startupContainer.GetExportedValues<ICodeMarkerGroupDefinition>().ToList(), Enumerable.Empty<CodeMarkerGroup>());
            }

            IEngineServicesFactory engineServicesFactory = InProcessEngineServicesFactory.Instance;
            this.engine = CreateEngine(engineServicesFactory, settingsService);
            var optionsProvider = new VSOptionsProvider((page, name) => this.applicationObject.get_Properties("TextEditor", page).Item(name).Value);
            this.engine.SetOptionsProvider(optionsProvider);
            Try(() => this.textEditorSettingsEvents = new TextEditorSettingsEvents(() => this.engine.VSFormatterSettingsChanged(optionsProvider.ReadOptions())));

            var batch = new CompositionBatch();
            batch.AddExportedValue<IEngineServicesFactory>(engineServicesFactory);
            batch.AddExportedValue<IEngine>(this.engine);
            batch.AddExportedValue<IToolEngine>(this.engine);
            batch.AddExportedValue<IApplicationService>(this);
            batch.AddExportedValue<IFormattingService>(new FormattingService(this.engine));
            batch.AddExportedValue<DTE>(this.applicationObject);
            batch.AddExportedValue<Package>(this.package);
            batch.AddExportedValue<ICommandRegistry>(this.commands);
            this.startupContainer.Compose(batch);

            this.MapCommands();

            this.serviceContainer = new CompositionServiceContainer(this.startupContainer, settingsService);
            var configurationService = new UserConfigurationService(this.serviceContainer);
            this.startupContainer.ComposeExportedValue<IUserConfigurationService>(configurationService);
            configurationService.RegisterProviders(this.startupContainer.GetExports<ISettingDescriptorsProvider>());
            this.commands.Map(this.startupContainer);
            Try(this.ApplyKeyBindings);
            Try(() => new UserInterface.Theme.ThemeColorsUpdater(this.startupContainer.GetExportedValue<IThemeManager>(), this.applicationObject));
            foreach (JustCodeCommand command in this.commands.VSCommands)
            {
                try
                {
                    command.CachedBindings = (object[])this.applicationObject.Commands.Item(commandSet.ToString("B"), command.VSCommandId).Bindings;
                }
                catch (ArgumentException)
                {
                    // The IDE does not know the command (its command table was not installed).
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // The IDE does not know the command (its command table was not installed).
                }
            }

            // The startup container's UI modules live across solutions: they are initialized once.
            foreach (Lazy<IUIModule> export in this.startupContainer.GetExports<IUIModule>())
            {
                Try(() =>
                {
                    export.Value.Initialize();
                    this.startupModules.Add(export.Value);
                });
            }

            this.solutionEvents = this.applicationObject.Events.SolutionEvents;
            this.solutionEvents.Opened += this.OnSolutionOpened;
            this.solutionEvents.AfterClosing += this.OnSolutionClosed;
            if (this.applicationObject.Solution != null && this.applicationObject.Solution.IsOpen)
            {
                this.OnSolutionOpened();
            }

            this.IsApplicationStarted = true;
            Logger.LogSilently("Application started in {0}ms", stopwatch.ElapsedMilliseconds);
            Raise(this.ApplicationStarted);
        }

        /// <summary>
        /// The engine in the analysis server program when the analysis settings ask for a 64-bit
        /// process and the system can run one; otherwise the engine in this process.
        /// </summary>
        private static IToolEngine CreateEngine(IEngineServicesFactory engineServicesFactory, ISettingsService settingsService)
        {
            if (settingsService.Get<AnalysisSettings>().Use64BitAnalysisProcess && Environment.Is64BitOperatingSystem)
            {
                return new AnalysisServerEngine(settingsService, JustCodeConfig.JustCodeHomeDirectory, ClientSideLogService.SynchronizedLoggingMutexPrefix,
                    JustCodeConfig.JustCodeNotReportedExceptionsDirectory, ClientSideLogService.NotReportedExceptionFileExtension, new List<string>());
            }

            return engineServicesFactory.CreateEngine(EngineName, settingsService);
        }

        /// <summary>
        /// The engine side's settings sync service gives way to the IDE side's, which asks for the terms
        /// of service in a dialog.
        /// </summary>
        private static bool IsNotReplacedOnIdeSide(ComposablePartDefinition part)
        {
            return ReflectionModelServices.GetPartType(part).Value != typeof(CloudSync.SettingsSyncService);
        }

        private void SetThreadHelperAdapter()
        {
            ThreadHelperAdapter adapter = this.startupContainer.GetExportedValueOrDefault<ThreadHelperAdapter>();
            if (adapter == null)
            {
                Logger.LogError("No UI thread adapter is exported for IDE version {0}.", this.applicationObject.Version);
                return;
            }

            adapter.SetDispatcher(Dispatcher.CurrentDispatcher);
            UIThreadHelper.SetAdapter(adapter);
        }

        /// <summary>
        /// Maps (command group, VSCommandId) to each exported engine command that has an IDE
        /// command id. A command that cannot be created is logged and left out; of two with the
        /// same id the later one is kept.
        /// </summary>
        private void MapCommands()
        {
            this.engineCommands.Clear();
            foreach (Lazy<ICommandDefinition> export in this.startupContainer.GetExports<ICommandDefinition>())
            {
                try
                {
                    ICommandDefinition definition = export.Value;
                    if (definition.VSCommandId >= 0)
                    {
                        this.engineCommands[new VSUniqueGuidId(commandSet, definition.VSCommandId)] = definition;
                    }
                }
                catch (CompositionException ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Gives the IDE's commands the key bindings that the key binding profile chosen for this IDE
        /// version names for them; nothing when the user applied no profile. A command that the IDE
        /// does not know is left out.
        /// </summary>
        private void ApplyKeyBindings()
        {
            CommonLanguageModel.KeyBindings.KeyBindingProfile profile;
            if (!IdeKeyBindings.TryGetChosenProfile(this.applicationStateService.Get<ApplicationState>().KeyBindingProfilesSettings, JCEnvironment.VisualStudioVersion.MajorVersion, out profile))
            {
                return;
            }

            var bindings = this.commands.VSCommands.ToDictionary(command => command.VSCommandId, command => command.GetKeyBindings(profile));
            foreach (CommandModuleBase command in this.engineCommands.Values.OfType<CommandModuleBase>())
            {
                bindings[command.VSCommandId] = command.GetKeyBindings(profile);
            }

            foreach (var pair in bindings)
            {
                object[] ideBindings = IdeKeyBindings.ToIdeBindings(pair.Value);
                try
                {
                    if (ideBindings.Length > 0)
                    {
                        this.applicationObject.Commands.Item(commandSet.ToString("B"), pair.Key).Bindings = ideBindings;
                    }
                }
                catch (ArgumentException)
                {
                    // The IDE does not know the command (its command table was not installed).
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    // The IDE does not know the command (its command table was not installed).
                }
            }
        }

        /// <summary>
        /// The selection in the active text document, or no selection when there is none. Lines
        /// and columns are 1-based and the end is exclusive, as the IDE reports them.
        /// </summary>
        private SelectionContext GetSelectionContext()
        {
            Document document = this.applicationObject.ActiveDocument;
            TextSelection selection = document != null ? document.Selection as TextSelection : null;
            if (selection == null)
            {
                return new SelectionContext();
            }

            ProjectItem projectItem = document.ProjectItem;
            string projectFullName = projectItem != null && projectItem.ContainingProject != null ? projectItem.ContainingProject.FullName : null;
            var span = new CodeSpan(selection.TopPoint.Line, selection.TopPoint.LineCharOffset, selection.BottomPoint.Line, selection.BottomPoint.LineCharOffset);

            return new SelectionContext(new FilePath(document.FullName, projectFullName), span);
        }

        /// <summary>
        /// Creates the container of the solution-open parts over the startup container, and points
        /// the service container at it.
        /// </summary>
        private void OnSolutionOpened()
        {
            if (this.solutionContainer != null)
            {
                return;
            }

            this.solutionContainer = new CompositionContainer(this.solutionOpenCatalog, this.startupContainer);
            this.serviceContainer.ExportProvider = this.solutionContainer;
            this.CreateFindResults();
            this.StartUIModules();
            this.OpenEngineSolution();
            this.ShowProgressBar(true);
            this.SyncSettingsAutomatically();
        }

        /// <summary>
        /// When a solution opens: with automatic sync on, syncs the product's settings with the cloud, and with
        /// the automatic download of the IDE's settings on, downloads them if their cloud copy has changed.
        /// </summary>
        private void SyncSettingsAutomatically()
        {
            CloudSync.IAutomaticSettingsSyncService automaticSettingsSyncService = this.serviceContainer.AutomaticSettingsSyncService;
            CloudSyncSettings cloudSyncSettings = this.serviceContainer.SettingsService.Get<CloudSyncSettings>();
            if (automaticSettingsSyncService != null && cloudSyncSettings.EnableAutomaticSync.Value)
            {
                automaticSettingsSyncService.SyncJustCodeSettings();
            }

            if (automaticSettingsSyncService != null && cloudSyncSettings.EnableVSSettingsAutomaticDownload.Value)
            {
                automaticSettingsSyncService.SyncVisualStudioSettings();
            }
        }

        /// <summary>
        /// Gives the engine the solution and the files open in the editors, and has it read their text there.
        /// </summary>
        private void OpenEngineSolution()
        {
            try
            {
                this.engineSolution = new EngineSolutionConnection(this.engine, this.solutionContainer.GetExportedValue<IEditorService>(),
                    this.serviceContainer.SettingsService, this.solutionContainer.GetExportedValue<ISolutionService>(), this.applicationObject.Solution.FullName);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Creates the find results of the solution, shown in the package's find-results tool window,
        /// and hands it to the solution's parts.
        /// </summary>
        private void CreateFindResults()
        {
            try
            {
                ExportProvider exports = this.solutionContainer;
                this.findResults = new FindResultsToolWindowHelper(this, exports.GetExportedValue<IApplicationStateService>(), exports.GetExportedValue<IToolWindowService>(),
                    exports.GetExportedValue<IGotoManager>(), exports.GetExportedValue<IEditorService>(), exports.GetExportedValue<IUnderliningsManager>(),
                    exports.GetExportedValue<ISettingsService>(), exports.GetExportedValue<IThemeManager>());
                var batch = new CompositionBatch();
                batch.AddExportedValue(this.findResults);
                this.solutionContainer.Compose(batch);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Initializes the solution's UI modules and has the engine hand its data to them and to the startup
        /// container's modules by the data's type. A module that cannot be created is logged and left out.
        /// </summary>
        private void StartUIModules()
        {
            var dataHandler = new UIModuleDataHandler();
            foreach (Lazy<IUIModule> export in this.solutionContainer.GetExports<IUIModule>())
            {
                try
                {
                    if (!this.startupModules.Contains(export.Value))
                    {
                        export.Value.Initialize();
                    }

                    dataHandler.AddDataHandler(export.Value);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }

            this.engine.SetDataHandler(dataHandler);
        }

        /// <summary>
        /// Shows or hides the status bar strip of the solution's parts, when the IDE version has one.
        /// </summary>
        private void ShowProgressBar(bool show)
        {
            Try(() =>
            {
                IProgressBarService progressBar = this.solutionContainer.GetExportedValueOrDefault<IProgressBarService>();
                if (progressBar != null && show)
                {
                    progressBar.Show();
                }
                else if (progressBar != null)
                {
                    progressBar.Hide();
                }
            });
        }

        private void OnSolutionClosed()
        {
            if (this.solutionContainer == null)
            {
                return;
            }

            this.ShowProgressBar(false);
            if (this.engineSolution != null)
            {
                Try(this.engineSolution.Dispose);
                this.engineSolution = null;
            }

            if (this.engine != null)
            {
                this.engine.SetDataHandler(null);
            }

            if (this.findResults != null)
            {
                this.findResults.Dispose();
                this.findResults = null;
            }

            this.serviceContainer.ExportProvider = this.startupContainer;
            this.solutionContainer.Dispose();
            this.solutionContainer = null;

            // The underlinings of the closed solution's UI modules go with them.
            IUnderliningsManager underlinings = this.startupContainer.GetExportedValue<IUnderliningsManager>();
            foreach (UnderliningGroup group in underlinings.GetFilePaths().SelectMany(file => underlinings.FileGetAllUnderlinings(file).Keys).Distinct().ToList())
            {
                underlinings.ClearAllUnderlininigs(group);
            }
        }

        private void ReleaseParts()
        {
            Try(() =>
            {
                if (this.textEditorSettingsEvents != null)
                {
                    this.textEditorSettingsEvents.Dispose();
                    this.textEditorSettingsEvents = null;
                }
            });
            Try(() =>
            {
                if (this.engine != null)
                {
                    this.engine.Shutdown(false, true);
                    this.engine = null;
                }
            });
            Try(() =>
            {
                if (this.solutionEvents != null)
                {
                    this.solutionEvents.Opened -= this.OnSolutionOpened;
                    this.solutionEvents.AfterClosing -= this.OnSolutionClosed;
                    this.solutionEvents = null;
                }
            });
            Try(this.OnSolutionClosed);
            Try(() =>
            {
                this.engineCommands.Clear();
                this.commands.Clear();
                this.startupModules.Clear();
                if (this.startupContainer != null)
                {
                    this.startupContainer.Dispose();
                    this.startupContainer = null;
                }
            });
        }

        private static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
