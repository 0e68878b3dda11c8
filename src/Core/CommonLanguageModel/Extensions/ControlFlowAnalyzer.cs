using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.CommonLanguageModel.Extensions
{
    /// <summary>
    /// Where control goes in a run of statements, and the variables it assigns, from the data-flow analysis of the C# compiler.
    /// </summary>
    public static class ControlFlowAnalyzer
    {
        /// <summary>
        /// True when the end of the statements cannot be reached and they return a value on every path.
        /// </summary>
        public static bool DoAllCodePathsReturnValue(IEnumerable<IStatement> statements)
        {
            var list = statements.Cast<CSConstruct>().ToList();
            return list.Count > 0 && CSConstruct.DoAllCodePathsReturn(list[0], list[list.Count - 1]);
        }

        /// <summary>
        /// The statements that leave the sequence (return, break, continue and goto to outside it, and
        /// its yield statements), each with itself.
        /// </summary>
        public static Dictionary<IStatement, IStatement> GetLeavingJumps(IStatementSequence statementSequence)
        {
            return ((CSConstruct)statementSequence).LeavingJumps().ToDictionary(s => s, s => s);
        }

        /// <summary>
        /// The names of the variables that the sequence assigns on every path without reading the value they had before it.
        /// </summary>
        public static IEnumerable<string> GetVariablesAssignedWithoutValueFlowingIn(IStatementSequence statementSequence)
        {
            return ((CSConstruct)statementSequence).AssignedWithoutValueFlowingIn();
        }
    }
}
