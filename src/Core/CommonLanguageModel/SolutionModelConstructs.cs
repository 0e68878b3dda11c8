using System.Linq;
using Telerik.JustCode.LanguageFrontend.CSharp;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// What the construct model keeps for a command: the semantic model of the C# code, the user
    /// interface it asks, and the naming rules.
    /// </summary>
    public partial class SolutionModel
    {
        private UIProcess uiProcess;

        internal CSCodeModel CSCodeModel { get; set; }

        public UIProcess UIProcess
        {
            get { return this.uiProcess ?? (this.uiProcess = new UIProcess(this)); }
        }

        /// <summary>
        /// A type that does not exist.
        /// </summary>
        public T NoneType<T>() where T : IType
        {
            return (T)(object)CSType.None;
        }

        /// <summary>
        /// The engine's naming rule of the identifier; null when the engine has none.
        /// </summary>
        internal INamingConventionRule NamingRule(string ruleIdentifier)
        {
            return this.modules.OfType<INamingConventionRule>().FirstOrDefault(r => r.RuleIdentifier == ruleIdentifier);
        }
    }
}
