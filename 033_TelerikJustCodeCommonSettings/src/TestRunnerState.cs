/*
 * Serializable test-runner preferences: a build option and three text-wrapping flags for result
 * details, console output and console errors. The constructor defaults to WholeSolutionIfChanged
 * with wrapping on for all three.
 */
#region Using Directives

using System.Runtime.Serialization;

#endregion

namespace Telerik.JustCode.CommonSettings
{
    [DataContract(Namespace = "")]
    public class TestRunnerState
    {
        [DataMember]
        public BuildOption BuildOption { get; set; }

        [DataMember]
        public bool WrapTestResultDetailsText { get; set; }

        [DataMember]
        public bool WrapTestResultConsoleOutputText { get; set; }

        [DataMember]
        public bool WrapTestResultConsoleErrorsText { get; set; }

        public TestRunnerState()
        {
            this.BuildOption = BuildOption.WholeSolutionIfChanged;
            this.WrapTestResultDetailsText = true;
            this.WrapTestResultConsoleOutputText = true;
            this.WrapTestResultConsoleErrorsText = true;
        }
    }
}
