/*
 * Pairs a file path with the test source entities found in that file. The constructor copies the
 * entities into a new list, so a null sequence gives an empty list and the caller's collection
 * stays separate.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.TestRunner.Core;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    [DataContract]
    public class TestAnalysisData
    {
        [DataMember]
        public FilePath FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// The private setter keeps this list in place; callers can change its contents but cannot
        /// replace it.
        /// </summary>
        [DataMember]
        public List<TestSourceEntity> Entities
        {
            get;
            private set;
        }

        public TestAnalysisData(FilePath filePath, IEnumerable<TestSourceEntity> entities)
        {
            this.FilePath = filePath;
            this.Entities = new List<TestSourceEntity>();

            if (entities != null)
            {
                this.Entities.AddRange(entities);
            }
        }
    }
}
