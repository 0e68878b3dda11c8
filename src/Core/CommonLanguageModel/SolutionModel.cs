using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// What a command sees of the solution the engine analyzes.
    /// </summary>
    public class SolutionModel
    {
        public SolutionModel(Model model)
        {
            this.Model = model;
        }

        public Model Model { get; private set; }
    }
}
