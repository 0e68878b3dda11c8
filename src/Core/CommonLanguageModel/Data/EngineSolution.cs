using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// The solution the engine analyzes: a solution file, whose folder holds the files, or a folder.
    /// </summary>
    [DataContract]
    public class EngineSolution
    {
        [DataMember]
        public string solutionFilePath;

        public EngineSolution()
        {
        }

        public EngineSolution(string solutionFilePath)
        {
            this.solutionFilePath = solutionFilePath;
        }

        public EngineSolution(EngineSolution solution)
        {
            this.solutionFilePath = solution.solutionFilePath;
        }
    }
}
