/*
 * Supplies the cyclomatic complexity number for one method or property to CodeLens by reading the
 * analysis engine's underlinings for the element's file. Underlinings are fetched from the
 * underlinings manager into a per-file cache. They are then narrowed to complexity underlinings
 * whose span meets the element's syntax node in the open editor buffer, and their AppearanceData
 * text is parsed as the count. Services come from the application's service container when the
 * application starts and are released when it stops or the setting is turned off. The isActive
 * flag decides whether GetDataAsync answers at all, and every data change raises
 * DataPointDataChanged and invalidates the point so the host asks again.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.VisualStudio.CodeSense;
using Microsoft.VisualStudio.CodeSense.Roslyn;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.EditorExtensions;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.ModuleSettings;
using System.Linq;
using Microsoft.VisualStudio.Shell;

namespace Telerik.JustCode.VS12UltimateSpecificIntegration
{
    /// <summary>
    /// DataPoint containing information about underlined methods cyclomatic complexity data.
    /// </summary>
    public class CyclomaticComplexityDataPoint : DataPoint<int?>
    {
        private readonly string projectFullPath;
        private readonly JustCodeApplication cyteTiaApplication;
        private readonly ActionThrottler actionThrottler;
        /// <summary>
        /// Keyed by file; an entry is replaced whole on each refresh and the whole cache is cleared
        /// on switch-off, so a missing key means no refresh has stored data yet, which
        /// GetCyclomaticComplexity reports as -1.
        /// </summary>
        private readonly IDictionary<FilePath, IEnumerable<EditorUnderlining>> cache = new ConcurrentDictionary<FilePath, IEnumerable<EditorUnderlining>>();
        private ICodeElementDescriptor descriptor;
        private IUnderliningsManager underliningsManager;
        private IEditorService editorService;
        private ISettingsService settingsService;
        /// <summary>
        /// True only while the EnableCyclomaticComplexity setting is on and the adornment position
        /// is Always; GetDataAsync returns null whenever it is false.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Set at the end of Dispose; event handlers, UpdateDataPointData and ClearResources check
        /// it so late events do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Occurs when cyclomatic complexity value is changed.
        /// </summary>
        public EventHandler DataPointDataChanged;

        public ICodeElementDescriptor Descriptor
        {
            get
            {
                return descriptor;
            }
        }

        /// <summary>
        /// Keeps only underlinings of the CyclomaticComplexity kind; the span check against this
        /// element is done separately in IsNeededUnderling.
        /// </summary>
        private static Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.CyclomaticComplexity;
            }
        }

        /// <summary>
        /// Creates instance of <see cref="CyclomaticComplexityDataPoint"/> metadata.
        /// </summary>
        /// <param name="descriptor">Code element that represents the class.</param>
        /// <param name="projectFullPath">Full path to the project the current code element belongs to.</param>
        public CyclomaticComplexityDataPoint(ICodeElementDescriptor descriptor, string projectFullPath)
        {
            this.descriptor = descriptor;
            // Edits inside this element's syntax node invalidate the point, so the host asks for
            // the count again.
            this.descriptor.SyntaxNodeContentsChanged += OnNodeChanged;
            this.projectFullPath = projectFullPath;

            this.actionThrottler = new ActionThrottler();
            this.cyteTiaApplication = JustCodeApplication.Instance;
            // Start and stop events are hooked before anything else, so a point created before the
            // application starts still gets its services later through SwitchOn.
            cyteTiaApplication.ApplicationStarted += OnApplicationStarted;
            cyteTiaApplication.ApplicationStoped += OnApplicationStoped;

            // Services are fetched here only if the application is already running; otherwise
            // OnApplicationStarted fetches them.
            if (cyteTiaApplication.IsApplicationStarted)
            {
                InitializeServices();
            }

            // Computed after InitializeServices; if the settings service cannot be obtained, the
            // point starts inactive.
            this.isActive = this.GetIsCyclomaticComplexityEnabled();
        }

        /// <summary>
        /// Gets data point data asynchronously.
        /// </summary>
        /// <returns>Task containing cyclomatic complexity metric, or null when the data point is inactive.</returns>
        public override Task<int?> GetDataAsync()
        {
            // An inactive point answers null at once without touching the cache.
            if (!this.isActive)
            {
                return Task.FromResult<int?>(null);
            }

            // The cache is refreshed on the calling thread before work is handed to Run, so the
            // lambda reads the latest underlinings.
            this.RefreshCachedUnderlinings(new FilePath(this.descriptor.FilePath, this.projectFullPath));

            // The flag is copied so the lambda sees the value from call time even if a switch-off
            // changes the field in the meantime.
            bool isActive = this.isActive;

            return this.Run<int?>(
                async token =>
                {
                    if (!isActive)
                    {
                        return null;
                    }

                    // Without the editor service no span can be matched, so null is returned
                    // instead of -1.
                    if (this.editorService == null)
                    {
                        return null;
                    }
                    
                    return this.GetCyclomaticComplexity();
                }, 
                "GetDataAsync");
        }

        /// <summary>
        /// Returns -1 when nothing usable is found; the view model shows only positive values, so
        /// -1 ends up as empty text.
        /// </summary>
        private int? GetCyclomaticComplexity()
        {
            var filePath = new FilePath(this.descriptor.FilePath, this.projectFullPath);
            IEnumerable<EditorUnderlining> underlinings = Enumerable.Empty<EditorUnderlining>();
            if (!this.cache.TryGetValue(filePath, out underlinings))
            {
                return -1;
            }
                        
            // A method uses the first matching underlining, so AppearanceData "4" gives 4;
            // int.Parse throws on text that is not an integer.
            if (this.descriptor.Kind != SyntaxNodeKind.Property)
            {
                var underlining = this.GetUnderlining(underlinings).FirstOrDefault();
                if (underlining == null)
                {
                    return -1;
                }

                return int.Parse(underlining.AppearanceData);
            }

            // A property adds up its matching underlinings, for example getter "3" and setter "2"
            // give 5; the sequence is lazy, so Count() and the loop each rerun the filter and the
            // span checks.
            var methodUnderlinings = this.GetUnderlining(underlinings);
            // More than two matches is treated as unknown and yields -1.
            if (methodUnderlinings.Count() > 2)
            {
                return -1;
            }

            var count = 0;
            foreach (var methodUnderlining in methodUnderlinings)
            {
                count += int.Parse(methodUnderlining.AppearanceData);
            }

            // A sum of zero, including the case of no matches at all, yields -1.
            if (count == 0)
            {
                return -1;
            }

            return count;
        }

        /// <summary>
        /// Lazily yields the cached underlinings that pass UnderliningFilter and overlap this
        /// element's node; a null sequence yields nothing.
        /// </summary>
        private IEnumerable<CyclomaticComplexityUnderlining> GetUnderlining(IEnumerable<EditorUnderlining> underlinings)
        {
            var filePath = new FilePath(this.descriptor.FilePath, this.projectFullPath);

            if (underlinings != null)
            {
                foreach (var underlining in underlinings)
                {
                    if (UnderliningFilter(filePath, underlining) && this.IsNeededUnderling(underlining.CodeSpan, filePath))
                    {
                        yield return underlining as CyclomaticComplexityUnderlining;
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites this file's cache entry with the manager's current underlinings; while the
        /// manager is absent it does nothing and leaves any older entry in place.
        /// </summary>
        private void RefreshCachedUnderlinings(FilePath filePath)
        {
            if (this.underliningsManager != null)
            {
                this.cache[filePath] = this.underliningsManager.GetUnderlinings(filePath, null);
            }
        }

        /// <summary>
        /// True only when the file is open in an editor, its buffer and current snapshot exist, and
        /// the underlining's span converts into that snapshot and intersects the node; any missing
        /// step returns false, so underlinings of closed files never count.
        /// </summary>
        private bool IsNeededUnderling(CodeSpan codeSpan, FilePath filePath)
        {
            if (this.editorService == null)
            {
                return false;
            }

            var file = this.editorService.GetOpenFileByPath(filePath);
            if (file == null)
            {
                return false;
            }

            var textBuffer = file.Buffer;
            if (textBuffer == null)
            {
                return false;
            }

            var snapShot = textBuffer.CurrentSnapshot;
            if (snapShot == null)
            {
                return false;
            }

            // A null conversion result means the span could not be placed in this snapshot and
            // gives false.
            var vsCodeSpan = codeSpan.TryConvertToVsSpan(snapShot);
            // FullSpan includes the node's leading and trailing trivia; for example, a node
            // starting at 100 with full length 50 is compared against Span(100, 50).
            var fullSpan = this.descriptor.SyntaxNode.FullSpan;
            if (vsCodeSpan != null)
            {
                return vsCodeSpan.Value.IntersectsWith(new Microsoft.VisualStudio.Text.Span(fullSpan.Start, fullSpan.Length));
            }

            return false;
        }

        private void OnNodeChanged(object sender, EventArgs e)
        {
            if (this.disposed)
            {
                return;
            }

            this.Invalidate();
        }

        private void OnUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
        {
            // Only changes to this element's own file count, and only while the point is active
            // and not disposed; paths are compared with FilePath.Equals.
            if (this.disposed || !this.isActive)
            {
                return;
            }

            var filePath = new FilePath(this.descriptor.FilePath, this.projectFullPath);
            if (e.FilePath.Equals(filePath))
            {
                // The refresh is handed to the actionThrottler instead of running inline.
                this.actionThrottler.Execute(() => this.UpdateDataPointData(filePath));
            }
        }

        private void OnApplicationStoped(object sender, EventArgs e)
        {
            // Passing false also unsubscribes from settings and drops the settings service; a
            // later SwitchOn fetches it again through InitializeServices.
            this.SwitchOff(false);
        }

        private void OnApplicationStarted(object sender, EventArgs e)
        {
            this.SwitchOn();
        }

        private void OnSettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            // Any settings change recomputes the flag; the handler below ignores the event when
            // the value did not change.
            this.OnEnableCyclomaticComplexitySettingsChanged(this.GetIsCyclomaticComplexityEnabled());
        }

        /// <summary>
        /// Needs both the EnableCyclomaticComplexity setting and an adornment position of Always; a
        /// missing service or settings object gives false.
        /// </summary>
        private bool GetIsCyclomaticComplexityEnabled()
        {
            if (!this.TryInitializeSettingsService())
            {
                return false;
            }

            var settings = this.settingsService.Get<CyclomaticComplexitySettings>();
            var uiSettings = this.settingsService.Get<CyclomaticComplexityUISettings>();

            return settings != null && uiSettings != null && settings.EnableCyclomaticComplexity.Value
                && uiSettings.AdornmentPosition == AdornmentPosition.Always;
        }

        private void OnEnableCyclomaticComplexitySettingsChanged(bool enabled)
        {
            // Only a real transition does work: true to false switches off while keeping the
            // settings subscription, and false to true switches on.
            if (this.isActive == enabled)
            {
                return;
            }

            this.isActive = enabled;
            if (this.isActive)
            {
                this.SwitchOn();
            }
            else
            {
                // True keeps the settings subscription, so turning the setting back on is still
                // noticed.
                this.SwitchOff(true);
            }
        }

        /// <summary>
        /// Clears the cache and the flag first so GetDataAsync returns null, releases the services,
        /// then notifies the view model and invalidates so the host re-reads the now empty value.
        /// </summary>
        private void SwitchOff(bool disabledFromSettings)
        {
            this.cache.Clear();
            this.isActive = false;
            this.ClearResources(disabledFromSettings);
            this.RaiseDataPointDataChanged();

            this.Invalidate();
        }

        private void SwitchOn()
        {
            this.InitializeServices();
            // SwitchOn recomputes isActive itself, so a start event while the setting is off
            // leaves the point inactive; data is still recached whenever the manager was obtained.
            this.isActive = this.GetIsCyclomaticComplexityEnabled();
            if (this.underliningsManager != null)
            {
                this.UpdateDataPointData(new FilePath(this.descriptor.FilePath, this.projectFullPath));
            }
        }

        /// <summary>
        /// Each service is fetched on its own; a failure is logged, the rest are still tried, and
        /// the failed field stays null.
        /// </summary>
        private void InitializeServices()
        {
            if (!this.TryInitializesUnderliningsManager())
            {
                Logger.LogSilently("IUnderliningsManager initialization failed when creating CyclomaticComplexityDataPoint");
            }

            if (!this.TryInitializeEditorService())
            {
                Logger.LogSilently("IEditorService initialization failed when creating CyclomaticComplexityDataPoint");
            }

            if (!this.TryInitializeSettingsService())
            {
                Logger.LogSilently("ISettingsService initialization failed when creating CyclomaticComplexityDataPoint");
            }
        }

        /// <summary>
        /// An existing manager is kept, so UnderliningsChanged is subscribed once per acquisition;
        /// ClearResources unsubscribes before it nulls the field.
        /// </summary>
        private bool TryInitializesUnderliningsManager()
        {
            if (this.underliningsManager != null)
            {
                return true;
            }

            var serviceContainer = this.cyteTiaApplication.ServiceContainer;
            if (serviceContainer == null)
            {
                return false;
            }

            this.underliningsManager = serviceContainer.GetService<IUnderliningsManager>();
            if (this.underliningsManager != null)
            {
                this.underliningsManager.UnderliningsChanged += this.OnUnderliningsChanged;

                return true;
            }

            return false;
        }

        private bool TryInitializeEditorService()
        {
            if (this.editorService != null)
            {
                return true;
            }

            var serviceContainer = this.cyteTiaApplication.ServiceContainer;
            if (serviceContainer == null)
            {
                return false;
            }

            this.editorService = serviceContainer.GetService<IEditorService>();

            return this.editorService != null;
        }

        private bool TryInitializeSettingsService()
        {
            if (this.settingsService != null)
            {
                return true;
            }

            var serviceContainer = this.cyteTiaApplication.ServiceContainer;
            if (serviceContainer == null)
            {
                return false;
            }

            // The SettingsChanged subscription is made here, so it exists exactly while the
            // settingsService field is set.
            this.settingsService = serviceContainer.GetService<ISettingsService>();
            if (this.settingsService != null)
            {
                this.settingsService.SettingsChanged += this.OnSettingsChanged;

                return true;
            }

            return false;
        }

        /// <summary>
        /// The shared refresh path for throttled underlining changes and SwitchOn: recache, notify
        /// the view model, then invalidate.
        /// </summary>
        private void UpdateDataPointData(FilePath filePath)
        {
            if (this.disposed)
            {
                return;
            }

            this.RefreshCachedUnderlinings(filePath);
            this.RaiseDataPointDataChanged();
            this.Invalidate();
        }

        private void RaiseDataPointDataChanged()
        {
            if (this.DataPointDataChanged != null)
            {
                this.DataPointDataChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns early after disposal; the underlinings manager and editor service are always
        /// released, the settings service only when the argument is false.
        /// </summary>
        private void ClearResources(bool disabledFromSettings)
        {
            if (this.disposed)
            {
                return;
            }

            if (this.underliningsManager != null)
            {
                this.underliningsManager.UnderliningsChanged -= this.OnUnderliningsChanged;
            }

            this.underliningsManager = null;
            this.editorService = null;

            if (!disabledFromSettings)
            {
                if (this.settingsService != null)
                {
                    this.settingsService.SettingsChanged -= this.OnSettingsChanged;
                }

                this.settingsService = null;
            }
        }

        /// <summary>
        /// Disposes resources used by <see cref="CyclomaticComplexityDataPoint"/> instance.
        /// </summary>
        /// <param name="disposing">If set to true clears all reource used.</param>
        protected override void Dispose(bool disposing)
        {
            // ClearResources runs before disposed is set, because it returns immediately once
            // disposed is true.
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.cyteTiaApplication != null)
                    {
                        this.cyteTiaApplication.ApplicationStarted -= this.OnApplicationStarted;
                        this.cyteTiaApplication.ApplicationStoped -= this.OnApplicationStoped;
                    }
                    
                    this.ClearResources(false);
                    this.descriptor.SyntaxNodeContentsChanged -= this.OnNodeChanged;
                    this.descriptor = null;
                }
            }

            // Set even when disposing is false, so the handlers stop acting either way.
            this.disposed = true;
            base.Dispose(disposing);
        }
    }
}
