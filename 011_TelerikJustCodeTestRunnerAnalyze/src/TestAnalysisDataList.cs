/*
 * Wraps per-file analysis records as IEngineData. The list constructor keeps the caller's list
 * itself, null included, while the single-item constructor builds a new one-element list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.TestRunner.Analyzers.Core
{
    [DataContract]
    public class TestAnalysisDataList : IEngineData
    {
        [DataMember]
        public List<TestAnalysisData> DataList;

        public TestAnalysisDataList(List<TestAnalysisData> testAnalysisDataList)
        {
            this.DataList = testAnalysisDataList;
        }

        public TestAnalysisDataList(TestAnalysisData singleTestAnalysisData)
        {
            this.DataList = new List<TestAnalysisData>();
            this.DataList.Add(singleTestAnalysisData);
        }
    }
}
