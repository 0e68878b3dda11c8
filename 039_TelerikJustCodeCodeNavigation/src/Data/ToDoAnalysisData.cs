/*
 * Carries the to-do entries found in one analyzed file as a serializable data contract. The
 * constructor keeps the given list itself rather than a copy, and FilePath stays unset until a
 * caller assigns it.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.CodeNavigation.Data
{
    /// <summary>
    /// Returned by the DocumentEngine to comment analysis semantic model. Contains the list of all to do entities in the analyzed file.
    /// </summary>
    [DataContract]
    public class ToDoAnalysisData : IEngineData
    {
        [DataMember]
        public FilePath FilePath { get; set; }

        public ToDoAnalysisData(List<ToDoSourceEntity> dataToReturn)
        {         
            ToDoEntities = dataToReturn;
        }

        /// <summary>
        /// Gets a list of all ToDoSourceEntities in the analyzed file.
        /// </summary>
        [DataMember]
        public List<ToDoSourceEntity> ToDoEntities { get; private set; }
    }
}
