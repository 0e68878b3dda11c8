/*
 * Shows one code element's naming settings, stored as the NamingPolicy list in Value, as a
 * top-level grid row. The constructor loads the selectable rules from the registered
 * INamingConventionRuleDefinition services, wraps every non-primary policy for the nested grid,
 * and keeps the primary policy behind this row's Prefix, Suffix, RuleIdentifier and IsEnabled.
 * LoadNamingRules must run before LoadNamingPolicies, because the second filters the list that the
 * first builds. Edits to stored data made here are applied through AddRemoveModifiedOption.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Formatter.Configuration;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.DocumentWindow;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class NamingRulesCodeStyleOptionViewModel : CodeStyleOptionViewModel<List<NamingPolicy>>
    {
        /// <summary>
        /// The rule choices for the primary combo, ending with a "Disabled" entry. Secondary rows
        /// get a filtered list without that entry.
        /// </summary>
        List<NamingRuleViewModel> namingRuleViewModels;
        /// <summary>
        /// Found with Find, so the first primary policy in Value wins. Every primary-backed
        /// property reads through this field, so Value is expected to hold one.
        /// </summary>
        private readonly NamingPolicy primaryNamingPolicy;
        private ObservableCollection<NamingPolicyViewModel> secondaryNamingPolicies;
      
        public NamingRulesCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, NamingRuleCodeStyleOption option, IConfigurationDialog configurationDialog)
            : base(codeStyleOption, option, null, configurationDialog)
        {
            this.LoadNamingRules(configurationDialog.JustCodeServiceContainer.GetServices<INamingConventionRuleDefinition>());
            // Non-primary policies keep the order they have in Value.
            this.LoadNamingPolicies(this.Value.Where(x => !x.IsPrimary).ToList());
            this.primaryNamingPolicy = this.Value.Find(r => r.IsPrimary);
         }

        public ObservableCollection<NamingPolicyViewModel> SecondaryNamingPolicies
        { 
            get { return this.secondaryNamingPolicies; }
            set 
            {
                if (this.secondaryNamingPolicies != value)
                {
                    this.secondaryNamingPolicies = value;
                    this.OnPropertyChanged("SecondaryNamingPolicies");
                } 
            }
        }

        public bool HasSecondaryRules
        {
            // Computed from the wrapper collection, not from Value. For that reason the add and
            // remove methods raise its change notice by name.
            get { return this.secondaryNamingPolicies.Count > 0; }
        }                

        public string Preview
        {
            // Always empty, since this option passes no preview formatter to the base constructor.
            get { return string.Empty; }
        }

        public List<NamingRuleViewModel> NamingRuleViewModels
        {
            get { return this.namingRuleViewModels; }
        }

        public string Prefix
        {
            get { return this.primaryNamingPolicy.Prefix; }
            set
            {
                if (this.primaryNamingPolicy.Prefix != value)
                {
                    this.AddRemoveModifiedOption(() => { this.primaryNamingPolicy.Prefix = value; });
                    this.OnPropertyChanged("Prefix");
                }
            }
        }

        public string Suffix
        {
            get { return this.primaryNamingPolicy.Suffix; }
            set
            {
                if (this.primaryNamingPolicy.Suffix != value)
                {
                    this.AddRemoveModifiedOption(() => { this.primaryNamingPolicy.Suffix = value; });
                    this.OnPropertyChanged("Suffix");
                }
            }
        }

        public string RuleIdentifier
        {
            get { return this.primaryNamingPolicy.RuleIdentifier; }
            set
            {
                if (this.primaryNamingPolicy.RuleIdentifier != value)
                {
                    // A null or empty selection is ignored, so the stored rule is never cleared by
                    // an empty combo value.
                    if (!String.IsNullOrEmpty(value))
                    {
                        this.AddRemoveModifiedOption(() => { this.primaryNamingPolicy.RuleIdentifier = value; });
                        this.OnPropertyChanged("RuleIdentifier");
                    }
                }
            }
        }

        public bool IsEnabled
        {
            get { return this.primaryNamingPolicy.IsEnabled; }
            set
            {
                if (this.primaryNamingPolicy.IsEnabled != value)
                {
                    this.AddRemoveModifiedOption(() => { this.primaryNamingPolicy.IsEnabled = value; });
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        public void AddSecondaryNamingPolicy()
        {
            // New secondary rules start as "PascalCase". They are offered the list without
            // "Disabled", so a single secondary rule can only be removed, never disabled.
            NamingPolicy secondaryNamingPolicy = new NamingPolicy("PascalCase");
            var distinctNamingRuleViewModels = this.namingRuleViewModels.Where(r => r.NamingRuleIdentifier != "Disabled").ToList();

            // The wrapper and Value hold the same NamingPolicy instance, so later edits in the
            // nested row reach the stored list without further copying.
            secondaryNamingPolicies.Add(new NamingPolicyViewModel(secondaryNamingPolicy, distinctNamingRuleViewModels));
            //notify that something has changed so the expression declaration policy can be collapsed
            this.OnPropertyChanged("HasSecondaryRules");

            this.AddRemoveModifiedOption(() =>
            {
                Value.Add(secondaryNamingPolicy);
            });
        }

        public void RemoveSecondaryNamingPolicy(NamingPolicyViewModel namingPolicyViewModel)
        {
            // Matching is by reference. A wrapper that is not in the collection leaves both the
            // collection and Value unchanged.
            secondaryNamingPolicies.Remove(namingPolicyViewModel);
            //notify that something has changed so the expression declaration policy can be collapsed
            this.OnPropertyChanged("HasSecondaryRules");
            
            this.AddRemoveModifiedOption(() =>
            {
                Value.Remove(namingPolicyViewModel.NamingPolicy);
            });
        }

        private void LoadNamingRules(IEnumerable<INamingConventionRuleDefinition> namingConventionRuleDefinitions)
        {
            this.namingRuleViewModels = new List<NamingRuleViewModel>();
            // Rules appear in the order the service container returns them.
            foreach (var namingConventionRule in namingConventionRuleDefinitions)
            {
                //if a custom naming rule with no rule identifier is registered, do not add it to be displayed in the UI
                if (!String.IsNullOrEmpty(namingConventionRule.RuleIdentifier))
                {
                    this.namingRuleViewModels.Add(new NamingRuleViewModel(namingConventionRule.Text, namingConventionRule.RuleIdentifier));
                }
            }
            //add "Disabled" rule to be used when the user disables displaying corresponding naming rule
            this.namingRuleViewModels.Add(new NamingRuleViewModel("Disabled", "Disabled"));
        }

        private void LoadNamingPolicies(List<NamingPolicy> namingPolicies)
        {
            this.secondaryNamingPolicies = new ObservableCollection<NamingPolicyViewModel>();
            // One filtered list is built and shared by every secondary row.
            var distinctNamingRuleViewModels = this.namingRuleViewModels.Where(r => r.NamingRuleIdentifier != "Disabled").ToList();
            foreach (var namingPolicy in namingPolicies)
            {
                this.secondaryNamingPolicies.Add(new NamingPolicyViewModel(namingPolicy, distinctNamingRuleViewModels));
            }
        }
    }
}
