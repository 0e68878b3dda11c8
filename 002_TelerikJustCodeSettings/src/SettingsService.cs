/*
 * Loads, caches and saves four layers of settings: a per-user file in the roaming user folder, a
 * shared file beside the open solution, a hidden per-user file in a folder next to the solution,
 * and one file per project. Each layer is a UserSettings built from its own list of setting object
 * types, which come from the constructor or the Register methods. Reads copy the file to a temp
 * file under a named cross-process mutex and then deserialize the XML; writes serialize to memory
 * and save the document under the same mutex. Get<T> searches the project, solution shared,
 * solution user and user layers in that order and returns the first match. Saving user settings
 * pulses a named event so other instances in the session reload, and every change raises
 * SettingsChanged on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings.UI;
using Telerik.JustCode.Settings.Implementation;
using Telerik.JustCode.Settings.Core;
using System.Text;
using System.Reflection;

namespace Telerik.JustCode.Settings
{   
    /// <summary>
    /// Exported through MEF under both ISettingsProvider and ISettingsService, so this class
    /// satisfies imports of either contract.
    /// </summary>
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTime.Compose)]
    [Export(typeof(ISettingsProvider))]
    [Export(typeof(ISettingsService))]
    public class SettingsService : ISettingsService, ISettingsProvider, IDisposable
    {
        /// <summary>
        /// Combined with the roaming user directory in GetUserSettingsPath to give the single
        /// per-user settings file.
        /// </summary>
        private const string UserSettingsFileName = "settings-justcode.xml";
        /// <summary>
        /// Replaces the solution file's extension: for C:\src\App.sln, GetSettingsFilePath gives
        /// GetFileNameWithoutExtension "App", so the shared file is C:\src\App.jcsettings.xml.
        /// </summary>
        private const string SolutionSharedSettingsFileSuffix = ".jcsettings.xml";
        /// <summary>
        /// Folder created beside the solution and marked hidden on creation by
        /// EnsureSolutionUserFolderCreated.
        /// </summary>
        private const string SolutionUserSettingsFolder = ".JustCode";
        /// <summary>
        /// Appended to the solution name inside the solution-user folder: for C:\src\App.sln the
        /// file is App.solution-user.settings.xml in that folder under C:\src.
        /// </summary>
        private const string SolutionUserSettingsFileName = ".solution-user.settings.xml";
        /// <summary>
        /// Applied the same way to project files: C:\src\Lib\Lib.csproj maps to
        /// C:\src\Lib\Lib.jcsettings.xml.
        /// </summary>
        private const string ProjectSettingsFileSuffix = ".jcsettings.xml";
        private const string SettingsMutexGuid = "{CAE556CA-289B-4694-BAB8-EA9C392B833D} JustCodeSettingsMutex";
        /// <summary>
        /// The "Local\" prefix scopes the named mutex to the current session, so every process in
        /// that session that uses this name serializes on the same kernel object.
        /// </summary>
        private const string SettingsMutexName = "Local\\" + SettingsService.SettingsMutexGuid;
        /// <summary>
        /// Used both as the chunk size when copying streams to temp files and as the FileStream
        /// buffer size.
        /// </summary>
        private const int BufferSize = 4096;
        /// <summary>
        /// DeserializeUserSettings reads the children of this element as setting objects, and the
        /// Version and Timestamp attributes on it carry the version info.
        /// </summary>
        private const string JustCodeSettingsFileRootElementName = "JustCodeSettings";
        /// <summary>
        /// Encoding handed to the XmlTextWriter in SaveSettings before the document is reparsed and
        /// written to disk.
        /// </summary>
        private static readonly Encoding settingsEncoding = Encoding.UTF8;
        /// <summary>
        /// Static lock that guards updateSettings between the thread-pool callback and the thread
        /// that pulses the event.
        /// </summary>
        private static readonly object objLock = new object();
        /// <summary>
        /// Named manual-reset event that a save pulses; waits registered on it in this session are
        /// released by the pulse.
        /// </summary>
        private static EventWaitHandle waitHandle;
        /// <summary>
        /// True means the next signal reloads user settings from disk; set to false just before
        /// this instance pulses so it skips reloading its own write, and the callback sets it back
        /// to true.
        /// </summary>
        private bool updateSettings;
        /// <summary>
        /// Cross-process mutex held while a settings file is copied for reading and while a
        /// document is saved, so a read never interleaves with a write through this class.
        /// </summary>
        private readonly Mutex settingsMutex;
        /// <summary>
        /// The four type lists decide, per layer, which objects are created as defaults, which XML
        /// elements are deserialized and which objects are serialized on save.
        /// </summary>
        private List<Type> settingTypes;
        private List<Type> sharedSettingTypes;
        private List<Type> solutionUserTypes;
        private List<Type> projectSettingsTypes;
        /// <summary>
        /// Cached user settings; null until first access and after ClearCache, and replaced by
        /// loads, saves and the change callback.
        /// </summary>
        private UserSettings userSettings;
        /// <summary>
        /// Full path of the open solution; null or empty means no solution, which disables the
        /// solution-based layers.
        /// </summary>
        private string currentSolutionPath;
        /// <summary>
        /// Null here means either "not looked up yet" or "no shared file";
        /// currentSolutionSharedSettingsSearched tells the two apart.
        /// </summary>
        private UserSettings currentSolutionSharedSettings;
        /// <summary>
        /// Null only means "not loaded yet", because EnsureSolutionUserSettingsLoaded always
        /// produces an object, with defaults when no file exists.
        /// </summary>
        private UserSettings solutionUserSettings;
        /// <summary>
        /// Cache keyed by project file path, created lazily through ProjectsSettings and dropped by
        /// ClearCache.
        /// </summary>
        private Dictionary<string, UserSettings> projectsSettings;
        /// <summary>
        /// Set once the shared file has been looked for, so a missing file is not probed again
        /// until the solution changes or the cache is cleared.
        /// </summary>
        private bool currentSolutionSharedSettingsSearched;
        /// <summary>
        /// Built on first use from projectSettingsTypes as it stands then, so
        /// RegisterProjectSettingObjectTypes calls made before that first use still take effect
        /// here.
        /// </summary>
        private Lazy<UserSettings> defaultProjectSettings;

        /// <summary>
        /// Maps each field marked with DymanicDefaultValueAttribute to the provider whose value
        /// CreateDefaultSettingsObject writes into new default objects.
        /// </summary>
        private readonly Dictionary<FieldInfo, IDefaultValueProvider> membersToDefaultValueProviders;


        /// <summary>
        /// Moves the solution's settings files to the new name; when a move succeeds the cached
        /// settings stay valid because only the path changed.
        /// </summary>
        public void OnSolutionRenamed(string oldName,string newName)
        {       
            currentSolutionPath = newName; // currentSolution has been renamed - 'currentSolutionPath' would be reevaluated as a result of CurrentSolutionSharedSettingsFileName is changed

            // Change settings file names
            // A. Shared Settings
            string oldSharedSettingsFile = GetSettingsFilePath(oldName, SettingsService.SolutionSharedSettingsFileSuffix);
            // Computed from currentSolutionPath, so it relies on the assignment above having
            // already stored newName.
            string newSharedSettingsFile = GetCurrentSolutionSharedSettingsFilePath();
            // RenameFile returns false when there is no old file or a file already sits at the new
            // path; either way the cache may not match the new path, so it and the searched flag
            // are reset to force a fresh lookup.
            if(!this.RenameFile(oldSharedSettingsFile, newSharedSettingsFile))
            {
                // Perhaps other managers or we have changed and saved to disk the file as well
                currentSolutionSharedSettings = null;
                currentSolutionSharedSettingsSearched = false;
            }
           
            
            // B. User Settings
            string oldSolutionUserFile = GetSettingsFilePath(oldName, SolutionUserSettingsFileName, SolutionUserSettingsFolder);                        
            // Same name mapping as the shared file, but inside the solution-user folder.
            string newSolutionUserFile = GetSolutionUserSettingsFilePath();              
            if(!this.RenameFile(oldSolutionUserFile, newSolutionUserFile))
            {              
                // Clearing the cache makes EnsureSolutionUserSettingsLoaded read the file at the
                // new path on next access.
                solutionUserSettings = null;
            }
        }

        /// <summary>
        /// Moves a project's settings file after the project file is renamed.
        /// </summary>
        public void OnProjectRenamed(string oldName,string newName)
        {
            string oldSettingsPath = GetProjectSettingsFilePath(oldName);
            string newSettingsPath = GetProjectSettingsFilePath(newName);
            
            // When the move does not happen, the entry cached under the old name is dropped so it
            // is not served again.
            if(!RenameFile(oldSettingsPath, newSettingsPath))
            {
                // Perhaps other managers or we have changed and saved to disk the file as well                
                ProjectsSettings.Remove(oldName);
            }
        }

        /// <summary>
        /// Moves only when the source exists and the target does not, returning whether the move
        /// happened; an IO error from File.Move propagates to the caller.
        /// </summary>
        private bool RenameFile(string oldName, string newName)
        {                               
            if (File.Exists(oldName) && !File.Exists(newName)) // if new file already exists - who knows what is it we do not want to overwrite, for example another extension uses the same extension suffix for its settings
            {
               File.Move(oldName, newName);
               return true;
            }

            return false;
        }

        /// <summary>
        /// Starts with empty type lists and no providers, so defaults are empty UserSettings until
        /// types are registered through the Register methods.
        /// </summary>
        public SettingsService()
            : this(Enumerable.Empty<IUserSettingsObject>(),
        Enumerable.Empty<ISharedSettingObject>(),
        Enumerable.Empty<ISolutionUserSettingsObject>(),
        Enumerable.Empty<IProjectSettingsObject>(),
        Enumerable.Empty<IDynamicDefaultValueSetting>(), 
        Enumerable.Empty<IDefaultValueProvider>())
        { }

        /// <summary>
        /// Keeps only the runtime types of the imported instances; every settings object in use is
        /// a fresh instance created by loading or by CreateDefaultSettings.
        /// </summary>
        [ImportingConstructor]
        public SettingsService([ImportMany] IEnumerable<IUserSettingsObject> userSettings, 
            [ImportMany] IEnumerable<ISharedSettingObject> sharedSettings, 
            [ImportMany] IEnumerable<ISolutionUserSettingsObject> solutionUserSettings, 
            [ImportMany] IEnumerable<IProjectSettingsObject> projectSettings, 
            [ImportMany] IEnumerable<IDynamicDefaultValueSetting> dynamicDefaultValueSettings,
            [ImportMany] IEnumerable<IDefaultValueProvider> defaultValueProviders)
        {
            this.settingTypes = new List<Type>(userSettings.Select(x => x.GetType()));
            this.sharedSettingTypes = new List<Type>(sharedSettings.Select(x => x.GetType()));
            this.solutionUserTypes = new List<Type>(solutionUserSettings.Select(x => x.GetType()));
            this.projectSettingsTypes = new List<Type>(projectSettings.Select(x => x.GetType()));

            this.membersToDefaultValueProviders = new Dictionary<FieldInfo, IDefaultValueProvider>();

            // ToDictionary throws ArgumentException when two providers share a TargetType, which
            // fails construction.
            this.InitializeDefaultValueProviders(dynamicDefaultValueSettings, defaultValueProviders.ToDictionary(x => x.TargetType));

            // Created before the event registration below, because the event callback reloads user
            // settings and that load takes this mutex.
            this.settingsMutex = MutexHelper.CreateMutex(SettingsService.SettingsMutexName);

            this.InitializeGlobalSettingsChangedEvent();

            // Deferred so the default project settings are built only when a lookup arrives
            // without a project path.
            this.defaultProjectSettings = new Lazy<UserSettings>(() => this.CreateDefaultSettings(this.projectSettingsTypes));
        }

        /// <summary>
        /// Pairs each attributed public instance field of the dynamic-default settings with the
        /// provider registered for that field's type.
        /// </summary>
        private void InitializeDefaultValueProviders(IEnumerable<IDynamicDefaultValueSetting> dynamicDefaultValueSettings, Dictionary<Type, IDefaultValueProvider> defaultValueProviders)
        {
            foreach (var setting in dynamicDefaultValueSettings)
            {
                var settingType = setting.GetType();
                var settingProperties = from f in settingType.GetFields(BindingFlags.Public | BindingFlags.Instance)
                                        where f.GetCustomAttributes(typeof(DymanicDefaultValueAttribute), false).Length > 0
                                        select f;

                foreach (var member in settingProperties)
                {
                    // The indexer throws KeyNotFoundException when no provider targets the field's
                    // type; a field seen twice is overwritten here, while
                    // RegisterDefaultValueProvider keeps the first provider.
                    this.membersToDefaultValueProviders[member] = defaultValueProviders[member.FieldType];
                }
            }
        }

        /// <summary>
        /// Imports settings from a stream and saves them with the version info they carry, then
        /// signals other instances and local handlers.
        /// </summary>
        public void WriteRawUserSettings(System.IO.Stream stream)
        {
            var userSettings = this.GetSettingsFromStream(stream);

            this.SaveUserSettingsWithoutIncrementingVersion((UserSettings)userSettings);
        }

        /// <summary>
        /// Copies the stream to a temp file because loading works from a file path; reading starts
        /// at the stream's current position and stops when Read returns 0.
        /// </summary>
        public IUserSettings GetSettingsFromStream(System.IO.Stream stream)
        {
            var tempPath = TempFileHelper.GetTempFile();
            try
            {
                Logger.LogVerbose("WritingRaw");
                using (FileStream fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    byte[] buffer = new byte[BufferSize];
                    int count;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        fs.Write(buffer, 0, count);
                    }
                }

                Logger.LogVerbose("FinishedWritingRaw");

                // Parses with the user-settings type list, so elements of other layers are kept as
                // unknown nodes.
                var userSettings = LoadUserSettings(tempPath, this.settingTypes);

                return userSettings;
            }
            finally
            {
                // Runs even when parsing throws, so the temp copy never outlives the call.
                File.Delete(tempPath);
            }
        }

        /// <summary>
        /// Returns a read-only copy of the user settings file; the stream deletes its temp file
        /// when closed, so the caller must dispose it.
        /// </summary>
        public Stream ReadRawUserSettings()
        {
            var tempPath = TempFileHelper.GetTempFile();

            // Copying under the mutex keeps the copy from interleaving with a save made through
            // SaveSettings.
            MutexHelper.ExecuteActionInMutex(this.settingsMutex, () =>
                {
                    this.CopySettingsToTempFile(tempPath);
                });            

            return new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize, FileOptions.DeleteOnClose);
        }

        /// <summary>
        /// Gives the caller a document even before any user file exists by writing the in-memory
        /// settings, which are defaults when nothing was loaded.
        /// </summary>
        private void CopySettingsToTempFile(string tempPath)
        {
            var userSettingsPath = this.GetUserSettingsPath();
            if (File.Exists(userSettingsPath))
            {
                // Overwrites the empty temp file that TempFileHelper handed out.
                File.Copy(this.GetUserSettingsPath(), tempPath, true);
            }
            else
            {
                this.SaveSettings(tempPath, this.UserSettings, this.settingTypes);
            }
        }

        public Guid SettingsTimestamp
        {
            get
            {
                // Forces a load so the timestamp reflects the file, or a default SettingsVersion
                // when there is no file; SettingsVersion below does the same.
                this.EnsureUserSettingsLoaded();
                return this.userSettings.VersionInfo.Timestamp;
            }
        }

        public Version SettingsVersion
        {
            get
            {
                this.EnsureUserSettingsLoaded();
                return this.userSettings.VersionInfo.Version;
            }
        }

        protected virtual void InitializeGlobalSettingsChangedEvent()
        {
            var eventRaisedByThis = "{E910E2D1-98A2-48C6-91F5-76B66933AF2F} JustCodeSettingsFileChanged";
            lock (objLock)
            {
                // Starts true so signals coming from other instances cause a reload.
                this.updateSettings = true;
            }

            bool mutexCreated;

            // Opens the existing event or creates it; the out flag is not used because either
            // outcome is handled the same way.
            waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, @"Local\" + eventRaisedByThis, out mutexCreated);

            // One-shot wait (executeOnlyOnce is true) with an infinite timeout (-1), so the
            // callback must register the next wait itself.
            ThreadPool.RegisterWaitForSingleObject(waitHandle, new WaitOrTimerCallback(this.JustCodeSettingsFileChanged), null, -1, true);
        }

        /// <summary>
        /// Runs on a thread-pool thread each time the named event is pulsed; timedOut is never true
        /// because the wait has no timeout.
        /// </summary>
        private void JustCodeSettingsFileChanged(object state, bool timedOut)
        {
            lock (objLock)
            {
                // Re-registering first, under the lock, arms the next wait before any reload work
                // begins.
                ThreadPool.RegisterWaitForSingleObject(waitHandle, new WaitOrTimerCallback(this.JustCodeSettingsFileChanged), null, -1, true);
                Logger.LogVerbose("Executing callback: " + this.updateSettings);

                // False means this instance sent the pulse after saving, so the flag is reset and
                // the reload is skipped.
                if (!this.updateSettings)
                {
                    this.updateSettings = true;
                    return;
                }
            }

            Logger.LogVerbose("Executing Callback");

            // Rereads the file and raises GlobalSettings; OnSettingsChanged moves the event onto
            // the UI thread.
            this.LoadUserSettings();
            this.OnSettingsChanged(SettingsChangedArgs.GlobalSettings);
        }

        /// <summary>
        /// Announces a user-settings save to every waiting instance in the session.
        /// </summary>
        private void OnGlobalSettingsChanged()
        {
            if (waitHandle != null)
            {
                lock (objLock)
                {
                    // Cleared before the pulse so this instance's own callback sees false and
                    // skips the reload.
                    this.updateSettings = false;
                }
                Logger.LogVerbose("Before pulse");
                // Set followed by Reset turns the manual-reset event into a pulse: waits
                // registered at that moment are released and the event closes again.
                waitHandle.Set();
                waitHandle.Reset();
                Logger.LogVerbose("After pulse");
            }
        }

        public void EngineSolutionOpened(string slnPath)
        {
            this.SolutionOpenedImpl(slnPath);
        }

        /// <summary>
        /// Raises a shared-settings change and then drops every solution-bound cache so later reads
        /// resolve paths from slnPath.
        /// </summary>
        protected virtual void SolutionOpenedImpl(string slnPath)
        {
            this.OnSettingsChanged(SettingsChangedArgs.SolutionSharedSettings);
            this.ClearSolutionDependentData(slnPath);
        }

        /// <summary>
        /// Project caches are left as they are because they are keyed by full project path rather
        /// than by solution.
        /// </summary>
        protected void ClearSolutionDependentData(string slnPath)
        {
            currentSolutionSharedSettingsSearched = false;
            currentSolutionPath = slnPath;
            currentSolutionSharedSettings = null;
            solutionUserSettings = null; // solutionUsers settings are dependent on specific solution
        }

        /// <summary>
        /// Deep clone, so a caller can edit the result without touching the cache; edits take
        /// effect only through SaveUserSettings.
        /// </summary>
        public IUserSettings GetUserSettings()
        {
            return SettingsDifferMerger.DeepClone(this.UserSettings);
        }

        /// <summary>
        /// Each call builds new default objects, so callers never share instances with the caches;
        /// the shared variant below does the same.
        /// </summary>
        public IUserSettings GetDefaultUserSettings()
        {
            return this.CreateDefaultSettings(this.settingTypes);
        }

        public IUserSettings GetDefaultSolutionSharedSettings()
        {
            return this.CreateDefaultSettings(this.sharedSettingTypes);
        }

        /// <summary>
        /// Compares the cached user settings with the caller's edited copy.
        /// </summary>
        public IEnumerable<OptionUIInfo> GetModifiedSettingsUIInfo(IUserSettings modified)
        {
            return ModifiedSettingsFinder.GetModifiedSettingsUIInfo(this.UserSettings, (UserSettings)modified);
        }

        /// <summary>
        /// Writes the file before pulsing the event, so instances that reload on the signal read
        /// the new content.
        /// </summary>
        private void SaveUserSettingsWithoutIncrementingVersion(UserSettings userSettings)
        {
            this.SaveSettings(this.GetUserSettingsPath(), userSettings, this.settingTypes);

            this.userSettings = userSettings;
            this.OnGlobalSettingsChanged();
            this.OnSettingsChanged(SettingsChangedArgs.GlobalSettings);
        }

        /// <summary>
        /// Increments the version on the caller's object itself before saving it; the object then
        /// becomes the cached instance.
        /// </summary>
        public void SaveUserSettings(IUserSettings userSettings)
        {
            var userSettingsInternal = (UserSettings)userSettings;
            userSettingsInternal.VersionInfo = userSettingsInternal.VersionInfo.IncrementVersion();

            this.SaveUserSettingsWithoutIncrementingVersion(userSettingsInternal);
        }

        /// <summary>
        /// Skipped when there is nothing to save or no solution is open.
        /// </summary>
        private void SaveSolutionUserSettings(IUserSettings solutionUserSettings)
        {
            if (solutionUserSettings != null && !string.IsNullOrEmpty(this.currentSolutionPath))
            {
                this.EnsureSolutionUserFolderCreated();
                // Windows refuses to recreate an existing hidden file, so the Hidden flag is
                // lifted for the write and restored right after.
                this.EnsureSolutionUserFileIsVisible();

                this.SaveSettings(this.GetSolutionUserSettingsFilePath(), (UserSettings)solutionUserSettings, solutionUserTypes);

                this.EnsureSolutionUserFileIsHidden();

                this.solutionUserSettings = (UserSettings)solutionUserSettings;
                this.OnSettingsChanged(SettingsChangedArgs.SolutionUserSettings);
            }
        }

        /// <summary>
        /// Does nothing for an empty path or null settings; the cache entry is stored under
        /// projectPath, the same key lookups use.
        /// </summary>
        public void SaveProjectSettings(string projectPath, IUserSettings settings, bool forceIfReadonly)
        {
            var userSettings = (UserSettings)settings;
            if (!string.IsNullOrEmpty(projectPath) && userSettings != null)
            {
                var projectSettingsFilePath = this.GetProjectSettingsFilePath(projectPath);
                if (forceIfReadonly)
                {
                    // Without this, saving over a read-only file throws; with forceIfReadonly
                    // false that exception reaches the caller.
                    this.EnsureFileIsNotReadonly(projectSettingsFilePath);
                }

                this.SaveSettings(projectSettingsFilePath, userSettings, this.projectSettingsTypes);

                this.ProjectsSettings[projectPath] = userSettings;
                this.OnSettingsChanged(SettingsChangedArgs.ProjectSettings);
            }
        }

        /// <summary>
        /// Removes only the Hidden bit and keeps all other attributes; a missing file is left
        /// alone.
        /// </summary>
        private void EnsureFileIsVisible(string filePath)
        {
            if (File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.Hidden) != 0)
            {
                File.SetAttributes(filePath, File.GetAttributes(filePath) & ~FileAttributes.Hidden);
            }
        }

        /// <summary>
        /// Marks the folder hidden only when it is first created; an existing folder keeps its
        /// attributes.
        /// </summary>
        private void EnsureSolutionUserFolderCreated()
        {
            var solutionUserFolder = this.GetSolutionUserSettingsFolder();

            if (!Directory.Exists(solutionUserFolder))
            {
                DirectoryInfo di = Directory.CreateDirectory(solutionUserFolder);
                di.Attributes |= FileAttributes.Hidden;
            }
        }

        /// <summary>
        /// Path.GetDirectoryName requires a solution path, which SaveSolutionUserSettings checks
        /// before calling this.
        /// </summary>
        private string GetSolutionUserSettingsFolder()
        {
            return Path.Combine(Path.GetDirectoryName(this.currentSolutionPath), SolutionUserSettingsFolder);
        }

        private void EnsureSolutionUserFileIsVisible()
        {
            var solutionUserSettingsFilePath = this.GetSolutionUserSettingsFilePath();
            this.EnsureFileIsVisible(solutionUserSettingsFilePath);
        }

        /// <summary>
        /// Adds only the Hidden bit and skips the write when the file is missing or already hidden.
        /// </summary>
        private void EnsureFileIsHidden(string filePath)
        {
            if (File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.Hidden) == 0)
            {
                File.SetAttributes(filePath, File.GetAttributes(filePath) | FileAttributes.Hidden);
            }
        }

        private void EnsureSolutionUserFileIsHidden()
        {
            var solutionUserSettingsFilePath = this.GetSolutionUserSettingsFilePath();
            EnsureFileIsHidden(solutionUserSettingsFilePath);
        }

        /// <summary>
        /// Saves the user layer, which increments its version on every call, and the solution user
        /// layer; shared and project settings have their own save methods.
        /// </summary>
        public void SaveSettings()
        {
            this.SaveUserSettings(this.UserSettings);
            this.SaveSolutionUserSettings(this.SolutionUserSettings);
        }

        /// <summary>
        /// Returns the object from the most specific layer that holds type T: a type present in
        /// both project and user settings resolves to the project copy.
        /// </summary>
        public T Get<T>(FilePath filePath) where T : IUserSettingsObject
        {
            if (!string.IsNullOrEmpty(filePath.ProjectFullName))
            {
                // Never null in practice, because a missing or unreadable project file yields
                // default project settings.
                var projectSettings = this.GetSafeSettingsForProject(filePath.ProjectFullName);
                if (projectSettings != null)
                {
                    IUserSettingsObject projectSettingObject;
                    if (projectSettings.TryGetSettingObject<T>(out projectSettingObject))
                    {
                        return (T)projectSettingObject;
                    }
                }
            }

            // Null when the solution has no shared file, in which case this layer is skipped.
            var currentSharedSettings = this.CurrentSolutionSharedSettings;
            if (currentSharedSettings != null)
            {
                IUserSettingsObject sharedSettingsObject;
                if (currentSharedSettings.TryGetSettingObject<T>(out sharedSettingsObject))
                {
                    return (T)sharedSettingsObject;
                }
            }

            // Always an object (defaults when there is no file), so this layer answers whenever T
            // is a solution-user type.
            var solutionUserSettings = this.SolutionUserSettings;
            if (solutionUserSettings != null)
            {
                IUserSettingsObject solutionUserSettingsObject;
                if (solutionUserSettings.TryGetSettingObject<T>(out solutionUserSettingsObject))
                {
                    return (T)solutionUserSettingsObject;
                }
            }

            var userSettings = this.UserSettings;

            IUserSettingsObject userSettingsObject;
            if (userSettings.TryGetSettingObject<T>(out userSettingsObject))
            {
                return (T)userSettingsObject;
            }

            // Reached only when T is registered in none of the layers; for a reference type the
            // result is null.
            Logger.LogError(string.Format("Failed to find setting object of type {0} for solution {1}", typeof(T), this.currentSolutionPath));

            return default(T);
        }

        /// <summary>
        /// Resolves through the same layers using FilePath.None as the location.
        /// </summary>
        public T Get<T>() where T : IUserSettingsObject
        {
            return this.Get<T>(FilePath.None);
        }

        /// <summary>
        /// Each Register method replaces its list wholesale; settings already cached keep the old
        /// type set until ClearCache or a reload.
        /// </summary>
        public void RegisterUserSettingObjectTypes(IEnumerable<Type> types)
        {
            this.settingTypes = new List<Type>(types);
        }

        public void RegisterSolutionSharedSettingObjectTypes(IEnumerable<Type> types)
        {
            this.sharedSettingTypes = new List<Type>(types);
        }

        public void RegisterSolutionUserSettingObjectTypes(IEnumerable<Type> types)
        {
            this.solutionUserTypes = new List<Type>(types);
        }

        public void RegisterProjectSettingObjectTypes(IEnumerable<Type> types)
        {
            this.projectSettingsTypes = new List<Type>(types);
        }

        /// <summary>
        /// Keeps the first provider for a member and only logs later ones; it affects default
        /// objects created from then on.
        /// </summary>
        public void RegisterDefaultValueProvider(FieldInfo member, IDefaultValueProvider defaultValueProvider)
        {
            if (!this.membersToDefaultValueProviders.ContainsKey(member))
            {
                this.membersToDefaultValueProviders.Add(member, defaultValueProvider);
            }
            else
            {
                Logger.LogSilently("There are two or more default value providers for the same member");
            }
        }

        /// <summary>
        /// Forces every layer to reload from disk on next access; currentSolutionPath and the lazy
        /// default project settings are kept.
        /// </summary>
        public void ClearCache()
        {
            this.userSettings = null;
            this.currentSolutionSharedSettingsSearched = false;
            this.currentSolutionSharedSettings = null;
            this.solutionUserSettings = null;
            this.projectsSettings = null;
        }

        /// <summary>
        /// Does nothing when no solution is open.
        /// </summary>
        public void SaveSolutionSharedSettings(IUserSettings sharedSettings, bool forceIfReadonly)
        {
            if (!string.IsNullOrEmpty(this.currentSolutionPath))
            {
                var sharedSettingsPath = this.GetCurrentSolutionSharedSettingsFilePath();

                if (forceIfReadonly)
                {
                    this.EnsureFileIsNotReadonly(sharedSettingsPath);
                }

                this.SaveSettings(sharedSettingsPath, (UserSettings)sharedSettings, this.sharedSettingTypes);

                this.currentSolutionSharedSettings = (UserSettings)sharedSettings;
                // Marks the lookup as done so the saved object is served without rereading the
                // file.
                this.currentSolutionSharedSettingsSearched = true;
                this.OnSettingsChanged(SettingsChangedArgs.SolutionSharedSettings);
            }
        }

        /// <summary>
        /// A missing settings file counts as writable, since IsFileReadonly returns false for it.
        /// </summary>
        public bool AreProjectSettingsReadonly(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath))
            {
                throw new ArgumentException("Project path must not be null or empty");
            }

            return this.IsFileReadonly(this.GetProjectSettingsFilePath(projectPath));
        }

        public bool AreSolutionSettingsReadOnly
        {
            get
            {
                // Throws because the shared file path cannot be formed without a solution.
                if (string.IsNullOrEmpty(this.currentSolutionPath))
                {
                    throw new InvalidOperationException("No solution is opened.");
                }

                return this.IsFileReadonly(this.GetCurrentSolutionSharedSettingsFilePath());
            }
        }

        public bool HasSolutionSharedSettings
        {
            get
            {
                // Triggers the lazy lookup; true once a shared file existed (even if it failed to
                // parse and defaults were used) or has been saved.
                return this.CurrentSolutionSharedSettings != null;
            }
        }

        /// <summary>
        /// Returns false for a missing file instead of throwing.
        /// </summary>
        private bool IsFileReadonly(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
            {
                return false;
            }

            return fileInfo.IsReadOnly;
        }

        public IUserSettings GetSolutionSharedSettings()
        {
            // A clone of the cached shared settings when a shared file exists, otherwise new
            // defaults the caller may edit and save.
            if (this.CurrentSolutionSharedSettings != null)
            {
                return SettingsDifferMerger.DeepClone(this.CurrentSolutionSharedSettings);
            }
            else
            {
                return this.CreateDefaultSettings(this.sharedSettingTypes);
            }
        }

        public IUserSettings GetProjectSettings(string projectPath)
        {
            // An empty path clones the lazy default project settings, so callers cannot change
            // that shared instance.
            return SettingsDifferMerger.DeepClone(this.GetSafeSettingsForProject(projectPath));
        }

        public event EventHandler<Telerik.JustCode.Settings.SettingsChangedEventArgs> SettingsChanged;

        private string GetCurrentSolutionSharedSettingsFilePath()
        {
            return this.GetSettingsFilePath(this.currentSolutionPath, SolutionSharedSettingsFileSuffix);
        }

        private string GetSolutionUserSettingsFilePath()
        {
            return this.GetSettingsFilePath(this.currentSolutionPath, SolutionUserSettingsFileName, SolutionUserSettingsFolder);
        }

        private string GetProjectSettingsFilePath(string projectFilePath)
        {
            return this.GetSettingsFilePath(projectFilePath, ProjectSettingsFileSuffix);
        }

        /// <summary>
        /// With an empty folder Path.Combine(directory, "") returns directory, so the file lands
        /// beside the source file.
        /// </summary>
        private string GetSettingsFilePath(string filePath, string fileSuffix)
        {
            return this.GetSettingsFilePath(filePath, fileSuffix, string.Empty);
        }

        /// <summary>
        /// Returns null, after logging, for an empty path or a path with no directory part such as
        /// a bare "App.sln".
        /// </summary>
        private string GetSettingsFilePath(string filePath, string fileSuffix, string settingsFolder)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                Logger.LogSilently(string.Format("Settings filepath could not be taken because of filePath is null or empty{0}" +
                    " File Suffix: '{1}'{0}" +
                    " Settings Folder: '{2}'", Environment.NewLine, fileSuffix, settingsFolder));

                return null;
            }

            string directory = Path.GetDirectoryName(filePath);

            if (string.IsNullOrEmpty(directory))
            {
                Logger.LogSilently(string.Format("Settings filepath could not be taken because of directoryName is null or empty{0}" +
                    " File Path: '{1}'{0}" +
                    " File Suffix: '{2}'{0}" +
                    " Settings Folder: '{3}'", Environment.NewLine, filePath, fileSuffix, settingsFolder));

                return null;
            }

            // Example: "C:\src\App.sln", ".jcsettings.xml" and "" give "C:\src" plus
            // "App.jcsettings.xml".
            return Path.Combine(Path.Combine(directory, settingsFolder), Path.GetFileNameWithoutExtension(filePath) + fileSuffix);
        }

        /// <summary>
        /// Calls from other threads, such as the event callback on the thread pool, are redirected
        /// through UIThreadHelper so handlers run on the UI thread.
        /// </summary>
        private void OnSettingsChanged(SettingsChangedArgs settingsChangedArgs)
        {
            try
            {
                if (!UIThreadHelper.CheckAccess())
                {
                    UIThreadHelper.Invoke(this.OnSettingsChanged, settingsChangedArgs);
                }
                else
                {
                    if (SettingsChanged != null)
                    {
                        SettingsChanged(this, new SettingsChangedEventArgs(settingsChangedArgs));
                    }
                }
            }
            catch (Exception ex)
            {
                // A throwing handler is logged rather than propagated, so saves and loads still
                // complete.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Every internal read goes through this property, so user settings load on first use.
        /// </summary>
        private UserSettings UserSettings
        {
            get
            {
                this.EnsureUserSettingsLoaded();
                return this.userSettings;
            }
        }

        private void EnsureUserSettingsLoaded()
        {
            if (this.userSettings == null)
            {
                this.LoadUserSettings();
            }
        }

        /// <summary>
        /// A missing file and a file that fails to load both leave default user settings in the
        /// cache, so userSettings is never null afterwards.
        /// </summary>
        private void LoadUserSettings()
        {
            if (File.Exists(this.GetUserSettingsPath()))
            {
                try
                {
                    this.userSettings = this.LoadUserSettings(this.GetUserSettingsPath(), settingTypes);
                    Logger.LogVerbose("Loading User Settings Finished");
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "User settings could not be loaded from " + this.GetUserSettingsPath() + ", returning default");
                    this.userSettings = this.CreateDefaultSettings(settingTypes);
                }
            }
            else
            {
                this.userSettings = this.CreateDefaultSettings(settingTypes);
            }
        }

        /// <summary>
        /// Recreates the dictionary after ClearCache has set it to null.
        /// </summary>
        private Dictionary<string, UserSettings> ProjectsSettings
        {
            get
            {
                if (this.projectsSettings == null)
                {
                    this.projectsSettings = new Dictionary<string, UserSettings>();
                }

                return this.projectsSettings;
            }
        }

        /// <summary>
        /// An empty path means no project, so the shared lazy default settings are returned.
        /// </summary>
        private UserSettings GetSafeSettingsForProject(string projectFilePath)
        {
            if (string.IsNullOrEmpty(projectFilePath))
            {
                return this.defaultProjectSettings.Value;
            }
            else
            {
                return this.EnsureProjectSettingsLoaded(projectFilePath);
            }
        }

        /// <summary>
        /// Loads on a missing or null entry and caches the outcome, defaults included, so each path
        /// is read once until its entry is removed or the cache is cleared.
        /// </summary>
        private UserSettings EnsureProjectSettingsLoaded(string projectFilePath)
        {
            if (!this.ProjectsSettings.ContainsKey(projectFilePath) || this.ProjectsSettings[projectFilePath] == null)
            {
                UserSettings userSettings;
                var projectSettingsPath = this.GetProjectSettingsFilePath(projectFilePath);
                if (File.Exists(projectSettingsPath))
                {
                    try
                    {
                        userSettings = this.LoadUserSettings(projectSettingsPath, this.projectSettingsTypes);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, "Project settings could not be loaded from " + projectSettingsPath + ", returning default");
                        userSettings = this.CreateDefaultSettings(this.projectSettingsTypes);
                    }
                }
                else
                {
                    userSettings = this.CreateDefaultSettings(this.projectSettingsTypes);
                }

                this.ProjectsSettings[projectFilePath] = userSettings;
            }
            return this.ProjectsSettings[projectFilePath];
        }

        private IUserSettings CurrentSolutionSharedSettings
        {
            get
            {
                this.EnsureCurrentSolutionSharedSettingsLoaded();
                return this.currentSolutionSharedSettings;
            }
        }

        /// <summary>
        /// Sets the flag before loading so a missing or broken file is not retried on every access.
        /// </summary>
        private void EnsureCurrentSolutionSharedSettingsLoaded()
        {
            if (!this.currentSolutionSharedSettingsSearched)
            {
                this.currentSolutionSharedSettingsSearched = true;

                var sharedSettingsPath = string.IsNullOrEmpty(this.currentSolutionPath) ? null : this.GetCurrentSolutionSharedSettingsFilePath();

                if (!string.IsNullOrEmpty(this.currentSolutionPath) && File.Exists(sharedSettingsPath))
                {
                    try
                    {
                        this.currentSolutionSharedSettings = this.LoadUserSettings(sharedSettingsPath, this.sharedSettingTypes);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, "Solution shared settings could not be loaded from " + sharedSettingsPath + ", returning default");
                        this.currentSolutionSharedSettings = this.CreateDefaultSettings(this.sharedSettingTypes);
                    }
                }
                else
                {
                    // Null here tells Get<T> and HasSolutionSharedSettings that the solution has
                    // no shared layer.
                    this.currentSolutionSharedSettings = null;
                }
            }
        }

        private IUserSettings SolutionUserSettings
        {
            get
            {
                this.EnsureSolutionUserSettingsLoaded();
                return this.solutionUserSettings;
            }
        }

        /// <summary>
        /// Unlike the shared layer, a missing file produces defaults, so this returns an object
        /// even with no solution open.
        /// </summary>
        private void EnsureSolutionUserSettingsLoaded()
        {
            if (this.solutionUserSettings == null)
            {
                var solutionSettingsPath = string.IsNullOrEmpty(this.currentSolutionPath) ? null : this.GetSolutionUserSettingsFilePath();

                if (!string.IsNullOrEmpty(this.currentSolutionPath) && File.Exists(solutionSettingsPath))
                {
                    try
                    {
                        this.solutionUserSettings = this.LoadUserSettings(solutionSettingsPath, this.solutionUserTypes);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, "Solution user settings could not be loaded from " + solutionSettingsPath + ", returning default");
                        this.solutionUserSettings = this.CreateDefaultSettings(this.solutionUserTypes);
                    }
                }
                else
                {
                    this.solutionUserSettings = this.CreateDefaultSettings(this.solutionUserTypes);
                }
            }
        }

        /// <summary>
        /// Clears the read-only flag of an existing file so the following save can overwrite it; a
        /// missing file is left alone.
        /// </summary>
        private void EnsureFileIsNotReadonly(string filePath)
        {
            var fileInfo = new FileInfo(filePath);
            if (fileInfo.Exists && fileInfo.IsReadOnly)
            {
                fileInfo.IsReadOnly = false;
            }
        }

        private string GetUserSettingsPath()
        {
            return Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, UserSettingsFileName);
        }

        /// <summary>
        /// Creates one default object per type; an empty list gives an empty UserSettings.
        /// </summary>
        private UserSettings CreateDefaultSettings(List<Type> settingTypes)
        {
            var result = new UserSettings();
            foreach (var type in settingTypes)
            {
                var settingObject = CreateDefaultSettingsObject(type);
                result.SetSettingObject(settingObject);
            }
            return result;
        }

        /// <summary>
        /// Overwrites attributed public fields with the provider's value when a provider is
        /// registered; fields without one keep the value the new instance already has.
        /// </summary>
        private IUserSettingsObject CreateDefaultSettingsObject(Type settingType)
        {
            var settingObject = (IUserSettingsObject)SettingsDifferMerger.NewInstance(settingType);

            if (settingObject is IDynamicDefaultValueSetting)
            {
                var dynamicDefaultValueMembers = from f in settingType.GetFields()
                                    where f.GetCustomAttributes(typeof(DymanicDefaultValueAttribute), false).Length > 0
                                    select f;

                foreach (var member in dynamicDefaultValueMembers)
                {
                    IDefaultValueProvider provider;
                    var success = this.membersToDefaultValueProviders.TryGetValue(member, out provider);
                    
                    if (success)
                    {
                        // The provider is asked on every call, so each default object gets a
                        // freshly computed value.
                        member.SetValue(settingObject, provider.GetDefaultValue());
                    }
                }
            }

            return settingObject;
        }

        /// <summary>
        /// Copies the file to a temp path under the mutex and parses the copy outside it, so the
        /// mutex is held only for the copy.
        /// </summary>
        private UserSettings LoadUserSettings(string settingsFilePath, List<Type> settingTypes)
        {
            Logger.LogVerbose("Loading User Settings");

            var tempPath = TempFileHelper.GetTempFile();
 
            MutexHelper.ExecuteActionInMutex(this.settingsMutex, () =>
                {
                    File.Copy(settingsFilePath, tempPath, true);
                });

            // File.Copy keeps the source's read-only flag, and opening with DeleteOnClose needs
            // delete access that a read-only file refuses, so the flag is cleared first.
            this.EnsureFileIsArchiveAndNotReadOnly(tempPath);
            using (var stream = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete, SettingsService.BufferSize, FileOptions.DeleteOnClose))
            {
                using (var xtr = new XmlTextReader(stream))
                {
                    // A null resolver stops the reader from resolving external DTDs or entities
                    // referenced by the file.
                    xtr.XmlResolver = null;
                    return this.DeserializeUserSettings(xtr, settingTypes);
                }
            }
        }

        private void EnsureFileIsArchiveAndNotReadOnly(string filePath)
        {
            var attributes = File.GetAttributes(filePath);

            if ((attributes & FileAttributes.ReadOnly) != 0)
            {
                File.SetAttributes(filePath, (attributes | FileAttributes.Archive) & ~FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Example: types A and B registered and a file with elements A and X gives A deserialized,
        /// X kept as a raw node for round-tripping, and B created from defaults by the merge.
        /// </summary>
        private UserSettings DeserializeUserSettings(XmlReader reader, List<Type> settingTypes)
        {
            var result = new UserSettings();

            var supportedDataContracts = new Dictionary<string, Type>();
            var notInitializedTypes = new HashSet<Type>();
            Type firstDeserializedType;

            foreach (var type in settingTypes)
            {
                try
                {
                    // Dictionary.Add throws ArgumentException when two registered types share a
                    // data contract name; the catch logs both assemblies and rethrows, failing the
                    // load.
                    supportedDataContracts.Add(DataContractNameHelper.GetDataContractName(type), type);
                    notInitializedTypes.Add(type);
                }
                catch(ArgumentException)
                {
                    firstDeserializedType = supportedDataContracts[DataContractNameHelper.GetDataContractName(type)];
                    Logger.LogError("This type has already been deserialized. Currently trying to deserialize {0} from assembly {1} located in {2}. Already deserialized type is from assembly {3} located in {4}", type.Name, type.AssemblyQualifiedName, type.Assembly.Location, firstDeserializedType.AssemblyQualifiedName, firstDeserializedType.Assembly.Location);
                    throw;
                }
            }     
            
            var xmlDocument = new XmlDocument();
            xmlDocument.Load(reader);
            var settingsAttributes = this.LoadSettingsAttributes(xmlDocument);
            // Selects only the direct children of the root element; each child is one setting
            // object.
            var nodeList = xmlDocument.SelectNodes("/" + JustCodeSettingsFileRootElementName + "/*");

            foreach (XmlNode node in nodeList)
            {
                if (supportedDataContracts.ContainsKey(node.Name))
                {
                    var type = supportedDataContracts[node.Name];

                    object item;
                    try
                    {
                        var dataContractSerializer = new DataContractSerializer(type);
                        item = dataContractSerializer.ReadObject(new XmlNodeReader(node));
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, "Exception reading setting of type " + type.Name);
                        // An element that fails to deserialize is replaced by that type's default
                        // object instead of failing the whole file.
                        item = this.CreateDefaultSettingsObject(type);
                    }

                    result.SetSettingObject((IUserSettingsObject)item);
                    notInitializedTypes.Remove(type);
                }
                else
                {
                    // Elements no registered type claims are kept as XML nodes so
                    // SerializeSettings writes them back unchanged.
                    result.SetUnknownSettingObject(node.Name, node);
                }
            }

            // Types with no element under their data contract name may still be read from an
            // element named by their fallback attribute.
            this.InitializeRemainingTypesViaSurrogates(notInitializedTypes, nodeList, result);

            var defaultSettings = this.CreateDefaultSettings(settingTypes);

            // Merging onto defaults fills in every registered type the file did not provide.
            var userSettings = (UserSettings)SettingsDifferMerger.Merge(defaultSettings, result);
            userSettings.VersionInfo = settingsAttributes;

            return userSettings;
        }

        /// <summary>
        /// Runs only when some registered type found no matching element; each node named by a
        /// type's fallback attribute is read through that type's surrogate.
        /// </summary>
        private void InitializeRemainingTypesViaSurrogates(HashSet<Type> notInitializedTypes, XmlNodeList nodeList, UserSettings loadedSettings)
        {
            if (notInitializedTypes.Count > 0)
            {
                var simpleNameToSurrogateTypes = this.GetSimpleNameToSurrogateTypes(notInitializedTypes);

                foreach (XmlNode node in nodeList)
                {
                    if (simpleNameToSurrogateTypes.ContainsKey(node.Name))
                    {
                        foreach (var typeInfo in simpleNameToSurrogateTypes[node.Name])
                        {
                            object item;
                            try
                            {
                                // Arguments are no known types, no object graph limit, ignore
                                // extension data, preserve object references, and the fallback
                                // surrogate for this type.
                                var dataContractSerializer = new DataContractSerializer(typeInfo.TypeToDeserialize, Enumerable.Empty<Type>(), int.MaxValue, true, true, new FallbackDeserializationSurrogate(typeInfo));
                                item = dataContractSerializer.ReadObject(new XmlNodeReader(node));
                            }
                            catch (Exception ex)
                            {
                                Logger.LogException(ex, "Exception reading setting via surrogate for type " + typeInfo.TypeToDeserialize.Name);
                                item = this.CreateDefaultSettingsObject(typeInfo.TypeToDeserialize);
                            }

                            // When several types share one fallback element, each one is read from
                            // the same node.
                            loadedSettings.SetSettingObject((IUserSettingsObject)item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups types by the element name in their FallbackXmlElementAttribute; types without the
        /// attribute are left out and end up with defaults.
        /// </summary>
        private Dictionary<string, List<DeserialzationTypeInfo>> GetSimpleNameToSurrogateTypes(IEnumerable<Type> settingTypes)
        {
            var simpleNamesToTypes = new Dictionary<string, List<DeserialzationTypeInfo>>();

            foreach (var type in settingTypes)
            {
                var fallbackAttribute = (FallbackXmlElementAttribute)type.GetCustomAttributes(typeof(FallbackXmlElementAttribute), false).FirstOrDefault();

                if (fallbackAttribute != null)
                {
                    if (!simpleNamesToTypes.ContainsKey(fallbackAttribute.ElementName))
                    {
                        simpleNamesToTypes[fallbackAttribute.ElementName] = new List<DeserialzationTypeInfo>();
                    }
                    simpleNamesToTypes[fallbackAttribute.ElementName].Add(new DeserialzationTypeInfo(type, fallbackAttribute.SurrogateType));
                }
            }

            return simpleNamesToTypes;
        }

        /// <summary>
        /// Reads Version and Timestamp from the root element; any failure is logged and whatever
        /// was parsed so far is kept, so a valid version with a bad timestamp keeps the version.
        /// </summary>
        private SettingsVersion LoadSettingsAttributes(XmlDocument xmlDocument)
        {
            var settingsAttributes = new SettingsVersion();

            try
            {
                // A missing root yields null, and the NullReferenceException on the next line is
                // caught below, leaving a default SettingsVersion.
                var settingsElement = xmlDocument.SelectSingleNode(JustCodeSettingsFileRootElementName);

                var versionAttribute = (XmlAttribute)settingsElement.Attributes.GetNamedItem(GetMemberName(() => settingsAttributes.Version));
                if (versionAttribute != null)
                {
                    settingsAttributes.Version = new Version(versionAttribute.Value);
                }

                var timestampAttribute = (XmlAttribute)settingsElement.Attributes.GetNamedItem(GetMemberName(() => settingsAttributes.Timestamp));
                if (timestampAttribute != null)
                {
                    settingsAttributes.Timestamp = new Guid(timestampAttribute.Value);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Settings attributes could not be loaded.");
            }

            return settingsAttributes;
        }
        
        /// <summary>
        /// Returns the name of the member the lambda reads: () =&gt; settingsAttributes.Version
        /// gives "Version"; a lambda whose body is not a member access throws InvalidCastException.
        /// </summary>
        public static string GetMemberName<T>(System.Linq.Expressions.Expression<Func<T>> expression)
        {
            System.Linq.Expressions.MemberExpression body = (System.Linq.Expressions.MemberExpression)expression.Body;
            return body.Member.Name;
        }

        /// <summary>
        /// Serializes to memory and reparses first, so malformed output throws before the target
        /// file is touched; the file itself is written only inside the mutex.
        /// </summary>
        private void SaveSettings(string settingsFilePath, UserSettings userSettings, List<Type> settingObjects)
        {
            Logger.LogVerbose("Saving User Settings");

            using (var memoryStream = new MemoryStream())
            using (var xmlTextWriter = new XmlTextWriter(memoryStream, settingsEncoding))
            {
                xmlTextWriter.Formatting = Formatting.Indented;
                this.SerializeSettings(xmlTextWriter, userSettings, settingObjects);
                xmlTextWriter.Flush();
                memoryStream.Position = 0;
                XmlDocument document = new XmlDocument();
                document.Load(memoryStream);
                
                MutexHelper.ExecuteActionInMutex(this.settingsMutex, () =>
                    {
                        // XmlDocument.Save overwrites the file, and throws when it is read-only or
                        // the path is null.
                        document.Save(settingsFilePath);
                    });
            }

            Logger.LogVerbose("Saving User Settings Finished");
        }

        private void SerializeSettings(XmlWriter writer, UserSettings userSettings, List<Type> settingObjects)
        {
            // Ordinal sorting by element name gives the same element order on every save whatever
            // order the types were registered in.
            var elementNameToObject = new SortedDictionary<string, object>(StringComparer.Ordinal);

            foreach (var type in settingObjects)
            {
                // Keyed by Type.Name; two registered types with the same Name, or an unknown node
                // with that name, make Add throw ArgumentException.
                elementNameToObject.Add(type.Name, userSettings.GetSettingObject(type));
            }

            foreach (var node in userSettings.GetAllUnknownSettingObjects())
            {
                elementNameToObject.Add(node.Key, node.Value);
            }

            writer.WriteStartDocument();
            writer.WriteStartElement(JustCodeSettingsFileRootElementName);

            // The attribute names come from the member names, matching what LoadSettingsAttributes
            // looks for when reading.
            writer.WriteAttributeString(GetMemberName(() => userSettings.VersionInfo.Version), userSettings.VersionInfo.Version.ToString());
            writer.WriteAttributeString(GetMemberName(() => userSettings.VersionInfo.Timestamp), userSettings.VersionInfo.Timestamp.ToString());

            foreach (var setting in elementNameToObject)
            {
                try
                {
                    if (setting.Value is XmlNode)
                    {
                        ((XmlNode)setting.Value).WriteTo(writer);
                    }
                    else
                    {
                        new DataContractSerializer(setting.Value.GetType()).WriteObject(writer, setting.Value);
                    }
                }
                catch (Exception ex)
                {
                    // A failing entry is logged and the loop moves on to the next one.
                    Logger.LogException(ex, " Exception occured while serializing " + setting.Key.ToString());
                }
            }

            writer.WriteEndElement();
        }

        // methods used for testing purposes

        public void SerializeSettingsForTesting(XmlWriter writer, IUserSettings userSettings)
        {
            // Uses the user-settings type list, the same one the user file is written with.
            SerializeSettings(writer, (UserSettings)userSettings, this.settingTypes);
        }

        public IUserSettings DeserializeSettingsForTesting(XmlReader xtr)
        {
            // Parses with the user-settings types, as loading the user file does.
            return DeserializeUserSettings(xtr, settingTypes);
        }

        public IUserSettings GetDefaultSettingsForTesting()
        {
            return CreateDefaultSettings(settingTypes);
        }

        public void Dispose()
        {
            // Disposes the static event handle, which every instance in the process shares.
            if (this.settingsMutex != null && waitHandle != null)
            {
                waitHandle.Dispose();
            }
        }
    }
}
