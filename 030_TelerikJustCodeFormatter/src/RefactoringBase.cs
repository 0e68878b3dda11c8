/*
 * Base for engine modules: it holds the Model set by subclasses and creates one
 * ModificationsHelper over it when first needed.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Modifications;

namespace Telerik.JustCode.Formatter
{
    public abstract class RefactoringBase
    {
        protected Model Model;

        private ModificationsHelper modificationsHelper;

        /// <summary>
        /// The helper captures Model on first use, so assigning Model later does not change the
        /// model it reports to.
        /// </summary>
        internal ModificationsHelper ModificationsHelper
        {
            get
            {
                if (modificationsHelper == null)
                {
                    modificationsHelper = new ModificationsHelper(Model);
                }
                return modificationsHelper;
            }
        }

        /// <summary>
        /// Needs an earlier BeginModifications on the helper.
        /// </summary>
        protected void AddModifications(IEnumerable<IModification> modifications)
        {
            this.ModificationsHelper.Add(modifications);
        }
    }
}
