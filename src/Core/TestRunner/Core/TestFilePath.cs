using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core
{
    /// <summary>
    /// A file of a test, as the test runner passes it on: its path and its project.
    /// </summary>
    [DataContract]
    public class TestFilePath
    {
        public TestFilePath(string path, string projectName)
        {
            this.Path = path;
            this.ProjectName = projectName;
        }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string ProjectName { get; set; }
    }
}
