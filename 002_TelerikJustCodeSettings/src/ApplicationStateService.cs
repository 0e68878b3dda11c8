using Telerik.JustCode.Common;
using Telerik.JustCode.Settings.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace Telerik.JustCode.Settings
{
    [PartMetadata("JustCodeCreationTimeMetadata", 1)]
    [Export(typeof(IApplicationStateService))]
    public class ApplicationStateService : IApplicationStateService, IDisposable
    {
        #region Fields

        private const string ApplicationStateFileRootNodeName = "ApplicationState";
        private const string ApplicationStateFileName = "applicationStateSettings-justcode.xml";
        private const string ApplicationStateMutexGuid = "{5DE0C35F-7853-475D-9F09-F79239EBEC72} JustCodeSettingsMutex";
        private const string ApplicationStateMutexName = @"Local\" + ApplicationStateMutexGuid;

        private const int BufferSize = 4096;
        private Lazy<Implementation.ApplicationState> applicationState;
        private List<Type> applicationStateTypes;
        private static readonly object objLock = new object();
        private static EventWaitHandle waitHandle;

        //This variable is needed in order to exclude the spinOn... thread on self-set
        private bool updateApplicationState = false;
        //This is the mutex that will be used to control the multi-threading access of the application state file
        private readonly Mutex applicationStateMutex;

        #endregion Fields

        #region Constructors

        [ImportingConstructor]
        public ApplicationStateService([ImportMany] IEnumerable<IApplicationStateObject> applicationStateSettingsObjects)
        {
            applicationStateTypes = new List<Type>(applicationStateSettingsObjects.Select(x => x.GetType()));
            applicationState = new Lazy<Implementation.ApplicationState>(()=>LoadApplicationState());
            applicationStateMutex = MutexHelper.CreateMutex(ApplicationStateMutexName);
            string eventName = "{E82820FB-42FC-4974-8F80-E7B073C4FFE7}" + " JustCodeApplicationStateFileChanged";
            lock (objLock)
            {
                //This is set to true because of the initial spinOn that happens with the creation of this file, however 
                //the spinOn is not needed in this case...
                updateApplicationState = true;
            }

            //We assign to this variable, in order to avoid unused variable warning.
            bool createdNew;
            waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, @"Local\" + eventName, out createdNew);

            ThreadPool.RegisterWaitForSingleObject(waitHandle,
                                                   JustCodeApplicationStateFileChanged,
                                                   null,
                                                   Timeout.Infinite,
                                                   true);
        }

        #endregion Constructors

        #region Methods

        #region Application State Loading / Creating

        private void JustCodeApplicationStateFileChanged(object state, bool timedOut)
        {
            lock (objLock)
            {
                ThreadPool.RegisterWaitForSingleObject(waitHandle, JustCodeApplicationStateFileChanged, null, Timeout.Infinite, true);
                Logger.LogVerbose("Inside application state callback: " + updateApplicationState);
                if (!updateApplicationState)
                {
                    updateApplicationState = true;
                    return;
                }
            }
            Logger.LogVerbose("Executing application state Callback");
            //Clear the cached App state
            ClearCache();

            //We need to notify the other instances that the app state changed...
            OnApplicationStateChanged();
        }

        private void OnGlobalApplicationStateChanged()
        {
            if (waitHandle != null)
            {
                lock (objLock)
                {
                    updateApplicationState = false;
                    Logger.LogVerbose("Before pulse in application state");
                    waitHandle.Set();
                    waitHandle.Reset();
                    Logger.LogVerbose("After pulse in application state");
                }
            }
        }

        #endregion Application State Loading / Creating

        #region IApplicationStateService Members

        /// <summary>
        /// Saves the application state to disk
        /// </summary>
        public void Save()
        {
            SaveApplicationState(applicationState.Value);
            OnGlobalApplicationStateChanged();
            OnApplicationStateChanged();
        }

        /// <summary>
        /// Saves the application state. Purpose of this method is when we need to save only part of the application state, because
        /// otherwise we might just overwrite an existing value with the default one - this method supports the merging with the stored application state
        /// </summary>
        public void Save(IApplicationState applicationState)
        {
            SaveApplicationState((Implementation.ApplicationState)applicationState);
            //Since the SaveApplicationState will merge with whatever was stored in the file, but we want to simply overwrite the application State... we need to refresh the Cashed 
            this.applicationState = new Lazy<Implementation.ApplicationState>(() => LoadApplicationState());
            OnGlobalApplicationStateChanged();
            OnApplicationStateChanged();
        }

        /// <summary>
        /// Gets the specified application state objects
        /// </summary>
        public T Get<T>() where T : IApplicationStateObject
        {
            return applicationState.Value.Get<T>();
        }

        /// <summary>
        /// Gets the application state as a whole for easier serialization
        /// </summary>
        public IApplicationState GetApplicationState()
        {
            return SettingsDifferMerger.DeepClone(applicationState.Value);
        }

        #region ApplicationStateSettingsChanged

        /// <summary>
        /// Raised when something changed in the application settings
        /// </summary>
        public event EventHandler ApplicationStateSettingsChanged;

        private void OnApplicationStateChanged()
        {            
            if (ApplicationStateSettingsChanged != null)
            {
                ApplicationStateSettingsChanged(this, EventArgs.Empty);
            }
        }

        #endregion ApplicationStateSettingsChanged

        /// <summary>
        /// Allows for overriding the types being loaded to the application state service explicitly on app load. Useful 
        /// when a test has been started and on the other side the MEF does not go through all the assemblies from the same folder
        /// so not all app state objects will be loaded in.
        /// </summary>
        public void RegisterApplicationStateObjectTypes(IEnumerable<Type> types)
        {
            this.applicationStateTypes = new List<Type>(types);
        }

        public void ClearCache()
        {
            applicationState = new Lazy<Implementation.ApplicationState>(() => LoadApplicationState());
        }

        #endregion IApplicationStateService Members

        #region Normal mode

        private Implementation.ApplicationState LoadApplicationState()
        {
            if (File.Exists(GetApplicationStatePath()))
            {
                try
                {
                    return LoadApplicationStateSettings();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, "Application state could not be loaded from " + GetApplicationStatePath() + ", returning default");
                    return CreateDefaulApplicationState();
                }
            }
            return CreateDefaulApplicationState();
        }

        private string GetApplicationStatePath()
        {
            return Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, ApplicationStateFileName);
        }

        private Implementation.ApplicationState CreateDefaulApplicationState()
        {
            Implementation.ApplicationState applicationState = new Implementation.ApplicationState();

            foreach (var type in applicationStateTypes)
            {
                var defaultAppStateObject = (IApplicationStateObject)CreateDefaultObject(type);
                applicationState.Set(defaultAppStateObject);
            }
            return applicationState;
        }

        private object CreateDefaultObject(Type type)
        {
            return SettingsDifferMerger.NewInstance(type);
        }


        #region Load

        private Implementation.ApplicationState LoadApplicationStateSettings()
        {
            string tmpFile = TempFileHelper.GetTempFile();
            MutexHelper.ExecuteActionInMutex(applicationStateMutex, () =>
            {
                File.Copy(GetApplicationStatePath(), tmpFile, true);
            });

            using (FileStream fs = new FileStream(tmpFile, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Write | FileShare.Delete,
                           BufferSize, FileOptions.DeleteOnClose))
            using (XmlTextReader reader = new XmlTextReader(fs))
            {
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                return DeserializeApplicationState(reader);
            }
        }

        private Implementation.ApplicationState DeserializeApplicationState(XmlReader reader)
        {
            Implementation.ApplicationState applicationState = new Implementation.ApplicationState();

            Dictionary<string, Type> typeKnownBySerializationName =
                this.applicationStateTypes.ToDictionary(x => Implementation.DataContractNameHelper.GetDataContractName(x));

            var xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            xDoc.Load(reader);

            XmlNodeList nodes = xDoc.SelectNodes(string.Format("/{0}/*", ApplicationStateFileRootNodeName));

            foreach (XmlNode node in nodes)
            {
                if (typeKnownBySerializationName.ContainsKey(node.Name))
                {
                    Type type = typeKnownBySerializationName[node.Name];
                    object obj;

                    try
                    {
                        DataContractSerializer s = new DataContractSerializer(type);
                        obj = s.ReadObject(new XmlNodeReader(node));
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, "Exception reading setting of type " + type.Name);
                        obj = CreateDefaultObject(type);
                    }
                    applicationState.Set((IApplicationStateObject)obj);
                }
                else
                {
                    applicationState.SetUnknownStateObject(node.Name, node);
                }
            }

            var res = CreateDefaulApplicationState();

            //Serialization is quite lenient - if in this new version we have added a new application state object, it might be missing from the serialized file so we should load the default values for those, and merge them with the loaded ones
            return (Implementation.ApplicationState)SettingsDifferMerger.Merge(res, applicationState);
        }

        #endregion Load

        #region Save

        private void SaveApplicationState(Implementation.ApplicationState applicationState)
        {
            using (MemoryStream sw = new MemoryStream())
            using (XmlTextWriter writer = new XmlTextWriter(sw, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;

                var objectsToSerialize = GetObjectsToSerialize(applicationState, applicationStateTypes);
                SerializeApplicationState(writer, objectsToSerialize);
                writer.Flush();
                sw.Position = 0;
                XmlDocument document = new XmlDocument();
                document.Load(sw);

                //we are going to try to handle the multithread access of the file by QuickFix
                MutexHelper.ExecuteActionInMutex(applicationStateMutex, () =>
                {
                    document.Save(GetApplicationStatePath());
                });
            }
        }

        private void SerializeApplicationState(XmlWriter writer, SortedDictionary<string, object> objectsToSerialize)
        {
            writer.WriteStartDocument();
            writer.WriteStartElement(ApplicationStateFileRootNodeName);

            SerializeObjects(writer, objectsToSerialize);

            writer.WriteEndElement();
        }

        private static void SerializeObjects(XmlWriter writer, SortedDictionary<string, object> objects)
        {
            foreach (var item in objects)
            {
                if (item.Value is XmlNode)
                {
                    ((XmlNode)item.Value).WriteTo(writer);
                }
                else
                {
                    var settingsSerializer = new DataContractSerializer(item.Value.GetType());
                    settingsSerializer.WriteObject(writer, item.Value);
                }
            }
        }

        private static SortedDictionary<string, object> GetObjectsToSerialize(Implementation.ApplicationState applicationState,
                                                                               List<Type> stateTypes)
        {
            SortedDictionary<string, object> objects = new SortedDictionary<string, object>(StringComparer.Ordinal);

            foreach (var type in stateTypes)
            {
                objects.Add(type.Name, applicationState.Get(type));
            }

            foreach (var item in applicationState.GetAllUnknownObjects())
            {
                objects.Add(item.Key, item.Value);
            }

            return objects;
        }

        #endregion Save

        #endregion Normal mode

        #region Unit Testing Code

        public ApplicationStateService InitializeDefaultApplicationStateForTesting(IEnumerable<Type> types)
        {
            this.applicationStateTypes = new List<Type>(types);
            this.applicationState = new Lazy<Implementation.ApplicationState>(() => CreateDefaulApplicationState());

            return this;
        }

        #endregion Unit Testing Code

        #endregion Methods
        #region IDisposable Members

        public void Dispose()
        {
            if (applicationStateMutex != null && waitHandle != null)
            {
                waitHandle.Dispose();
                applicationStateMutex.Dispose();
            }
        }

        #endregion
    }

    
}
