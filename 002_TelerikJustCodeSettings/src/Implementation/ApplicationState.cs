/*
 * Holds the application state as two dictionaries: settings objects keyed by their runtime type,
 * and raw XML nodes keyed by element name for file entries that no registered type claims. Get and
 * Set work on the first dictionary. The loader fills the second through SetUnknownStateObject, and
 * the saver writes it back through GetAllUnknownObjects. DeepClone, DiffWith and MergeWith each
 * handle the two dictionaries separately and build a new instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings.Core;
using System.Linq;

namespace Telerik.JustCode.Settings.Implementation
{
    public class ApplicationState : IApplicationState
    {
        /// <summary>
        /// Set always keys by value.GetType(), so Get(typeof(T)) finds an object only when T is its
        /// exact runtime type.
        /// </summary>
        private CustomDiffMergeDictionary<Type, IApplicationStateObject> stateObjects;
        /// <summary>
        /// Lets file elements that match no registered type survive a load and save round trip
        /// unchanged.
        /// </summary>
        private CustomDiffMergeDictionary<string, XmlNode> unknownStateObjects; 

        public ApplicationState()
        {
            stateObjects = new CustomDiffMergeDictionary<Type, IApplicationStateObject>();
            unknownStateObjects = new CustomDiffMergeDictionary<string, XmlNode>();
        }

        public object DeepClone()
        {
            ApplicationState appState = new ApplicationState();

            // Settings objects are deep-cloned, while unknown XmlNode values are added as the same
            // references, so both instances share them.
            foreach (var item in stateObjects)
            {
                appState.stateObjects.Add(item.Key, SettingsDifferMerger.DeepClone(item.Value));
            }

            foreach (var item in unknownStateObjects)
            {
                appState.unknownStateObjects.Add(item.Key, item.Value);
            }

            return appState;
        }

        /// <summary>
        /// Gets the specified state object from the application state
        /// </summary>
        /// <typeparam name="T">type of the state object to retrieve</typeparam>
        public T Get<T>() where T : IApplicationStateObject
        {
            return (T)Get(typeof(T));
        }

        internal IApplicationStateObject Get(Type t)
        {
          return stateObjects[t];
        }

        internal void Set(IApplicationStateObject value)
        {
            // Replaces any object already stored for the same runtime type.
            stateObjects[value.GetType()] = value;
        }

        #region ICustomDiffMergeStrategy Members

        object ICustomDiffMergeStrategy.DiffWith(object original)
        {
            ApplicationState res = new ApplicationState();
            bool shouldReturnNull = false;

            res.stateObjects = (CustomDiffMergeDictionary<Type, IApplicationStateObject>)
                SettingsDifferMerger.Diff(((ApplicationState)original).stateObjects, stateObjects);

            // A null diff is replaced by an empty dictionary. Null is returned only when both
            // diffs are null, so a diff of unknown nodes alone still yields an instance with empty
            // stateObjects.
            if (res.stateObjects == null)
            {
                shouldReturnNull = true;
                res.stateObjects = new CustomDiffMergeDictionary<Type, IApplicationStateObject>();
            }

            bool shouldReturnNull1 = false;
            res.unknownStateObjects = (CustomDiffMergeDictionary<string, XmlNode>)
                SettingsDifferMerger.Diff(((ApplicationState)original).unknownStateObjects, unknownStateObjects);

            if (res.unknownStateObjects == null)
            {
                shouldReturnNull1 = true;
                res.unknownStateObjects = new CustomDiffMergeDictionary<string, XmlNode>();
            }

            if (shouldReturnNull && shouldReturnNull1)
            {
                return null;
            }

            return res;
        }

        object ICustomDiffMergeStrategy.MergeWith(object other)
        {
            return new ApplicationState
            {
                stateObjects = (CustomDiffMergeDictionary<Type, IApplicationStateObject>)SettingsDifferMerger.Merge(this.stateObjects, ((ApplicationState)other).stateObjects),
                unknownStateObjects = (CustomDiffMergeDictionary<string, XmlNode>)SettingsDifferMerger.Merge(this.unknownStateObjects, ((ApplicationState)other).unknownStateObjects)
            };
        }

        #endregion ICustomDiffMergeStrategy Members

        internal void SetUnknownStateObject(string elementName, XmlNode doc)
        {
            // Because this assigns by indexer, a later element with the same name replaces an
            // earlier one.
            unknownStateObjects[elementName] = doc;
        }

        internal IEnumerable<KeyValuePair<string, XmlNode>> GetAllUnknownObjects()
        {
            return unknownStateObjects;
        }
    }
}
