/*
 * Builds the default hints option by walking every code-marker group from all imported group
 * definitions and keeping those whose appearance is a hint. Each kept group becomes a
 * HintBoolOption keyed by its display setting key, carrying its language and visible-by-default
 * flag.
 */
#region Using Directives

using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings.Collections;
using Telerik.JustCode.Settings;
using System;

#endregion

namespace Telerik.JustCode.CommonSettings
{
	[Export(typeof(IDefaultValueProvider))]
	internal class HintsDefaultValueProvider : IDefaultValueProvider
	{
        [ImportMany]
        public List<ICodeMarkerGroupDefinition> ModuleCodeMarkerGroupDefinitions { get; set; }

		public Type TargetType
		{
			get { return typeof(HintsOption); }
		}

		public object GetDefaultValue()
		{
			CustomDiffMergeDictionary<string, HintBoolOption> options = new CustomDiffMergeDictionary<string, HintBoolOption>();
			// The lazy sequence is materialized into a list before the loop, with groups in
			// provider order and then in each provider's own order.
			var allGroups = new List<CodeMarkerGroup>(GetAllCodeMarkerGroups(ModuleCodeMarkerGroupDefinitions));
			foreach (CodeMarkerGroup codeMarkerGroup in allGroups)
			{
				if (codeMarkerGroup.Appearance.IsHint())
				{
					options.Add(codeMarkerGroup.DisplaySettingKey, new HintBoolOption(codeMarkerGroup.Language, codeMarkerGroup.VisibleByDefault));
				}
			}
			return new HintsOption() {Value = options};
		}

        /// <summary>
        /// Flattens the providers' group lists into one sequence lazily; nothing runs until the
        /// caller enumerates it.
        /// </summary>
        private IEnumerable<CodeMarkerGroup> GetAllCodeMarkerGroups(IEnumerable<ICodeMarkerGroupDefinition> codeMarkeGroupProviders)
        {
            foreach (var provider in codeMarkeGroupProviders)
            {
                foreach (var codeMarkerGroup in provider.CodeMarkerGroups)
                {
                    yield return codeMarkerGroup;
                }
            }
        }
	}
}
