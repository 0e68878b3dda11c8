/*
 * Presents a CyclomaticComplexityDataPoint in the CodeLens indicator by turning its value into the
 * Descriptor text and the HasDetails flag, and offers commands to switch the metric off or open
 * the options page. When the data point raises DataPointDataChanged, the view model raises
 * PropertyChanged for Data. Its own handler for that event rebuilds the text, and Value is marked
 * as depending on Data so it is re-read too. Dispose detaches both handlers under a lock.
 */
using System;
using System.Threading;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.CodeSense.Editor;
using Telerik.JustCode.Common;
using System.ComponentModel;
using System.Globalization;
using Telerik.JustCode.Services;
using Telerik.JustCode.ComponentModel;
using System.Windows.Input;
using Telerik.JustCode.Settings;
using Telerik.JustCode.ModuleSettings;
using Microsoft.Alm.MVVM;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.VS12UltimateSpecificIntegration
{
    /// <summary>
    /// Provides data and logic for the cyclomatic complexity data point.
    /// </summary>
    public class CyclomaticComplexityDataPointViewModel : GlyphDataPointViewModel
    {
        private readonly CyclomaticComplexityDataPoint dataPoint;
        private ICommand disableCommand;
        private ICommand showOptionsCommand;
        /// <summary>
        /// Serializes Dispose calls so that the detaching runs under one lock.
        /// </summary>
        private readonly object disposeLock = new object();

        public CyclomaticComplexityDataPointViewModel(CyclomaticComplexityDataPoint dataPoint)
            : base(dataPoint)
        {
            this.dataPoint = dataPoint;
            this.dataPoint.DataPointDataChanged += this.OnDataChanged;
            this.PropertyChanged += this.OnPropertyChanged;
            // Runs once here so the text and details flag are set before any data arrives.
            this.UpdateDescriptor();
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            // Reads Data before the change is announced; the returned bool is discarded.
            this.ForceRefreshDataPointData();
            this.RaisePropertyChanged("Data");
        }

        /// <summary>
        /// Get the int Value to display.
        /// </summary>
        [ValueDependsOnProperty("Data")]
        public int? Value
        {
            // Casts the base class's Data to int?; it is null while no data has been loaded.
            get
            {
                return (int?)this.Data;
            }
        }

        public override string AdditionalInformation
        {
            get
            {
                return CyclomaticComplexityResources.DataPointToolTip;
            }
        }

        public ICommand DisableCommand
        {
            get
            {
                // Created on first access and reused afterwards; ShowOptionsCommand follows the
                // same pattern.
                if (this.disableCommand == null)
                {
                    this.disableCommand = new DelegateCommand(this.DisableCyclomaticComplexity);
                }

                return this.disableCommand;
            }
        }

        public ICommand ShowOptionsCommand
        {
            get
            {
                if (this.showOptionsCommand == null)
                {
                    this.showOptionsCommand = new DelegateCommand(this.ShowOptionsDialog);
                }

                return this.showOptionsCommand;
            }
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args == null)
            {
                Logger.LogSilently("args must not be null when any CyclomaticComplexityDataPointViewModel's property is changed");
            }

            // Only a change of Data, or an empty property name meaning all properties changed,
            // rebuilds the descriptor text.
            if (string.IsNullOrEmpty(args.PropertyName)
                || args.PropertyName.Equals("Data", StringComparison.Ordinal))
            {
                this.UpdateDescriptor();
            }
        }

        protected override void Dispose(bool disposing)
        {
            bool lockTaken = false;
            object lockObj = this.disposeLock;

            try
            {
                // Monitor.Enter sets lockTaken only once the lock is held, so the finally block
                // releases it only in that case.
                Monitor.Enter(lockObj, ref lockTaken);
                if (!this.IsDisposed)
                {
                    // Handlers are detached only on explicit disposal, while base.Dispose runs on
                    // every call.
                    if (disposing)
                    {
                        if (this.dataPoint != null)
                        {
                            this.dataPoint.DataPointDataChanged -= this.OnDataChanged;
                        }

                        this.PropertyChanged -= this.OnPropertyChanged;
                    }
                }

                base.Dispose(disposing);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObj);
                }
            }
        }

        private bool ForceRefreshDataPointData()
        {
            return this.Data != null;
        }

        private void UpdateDescriptor()
        {
            string format = CyclomaticComplexityResources.CyclomaticComplexityPlaceholder;
            int? value = this.Value;
            // Text appears only for a positive value with data present; for example, Value 7
            // formats the placeholder with "7" and turns details on, while -1, 0 or null show the
            // Empty text with details off.
            if (this.HasData == true && value > 0 && value != null)
            {
                this.Descriptor = string.Format(CultureInfo.InvariantCulture, format, this.Value.ToString());
                this.HasDetails = true;
            }
            else
            {
                this.Descriptor = CyclomaticComplexityResources.Empty;
                this.HasDetails = false;
            }            
        }
         
        /// <summary>
        /// Writes false to EnableCyclomaticComplexity and saves it; the data point reads this same
        /// flag in GetIsCyclomaticComplexityEnabled when settings change. A missing container or
        /// settings service makes the command do nothing.
        /// </summary>
        private void DisableCyclomaticComplexity()
        {
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;

            if (serviceContainer == null)
            {
                return;
            }

            var settingsService = serviceContainer.SettingsService;
            if (settingsService == null)
            {
                return;
            }

            var settings = settingsService.Get<CyclomaticComplexitySettings>();
            settings.EnableCyclomaticComplexity = false;
            settingsService.SaveSettings();
        }

        /// <summary>
        /// Opens the configuration dialog on the page keyed CodeMetricsSettings; a missing
        /// container or configuration service makes the command do nothing.
        /// </summary>
        private void ShowOptionsDialog()
        {
            var serviceContainer = JustCodeApplication.Instance.ServiceContainer;

            if (serviceContainer == null)
            {
                return;
            }

            var userConfigurationService = serviceContainer.GetService<IUserConfigurationService>();
            if (userConfigurationService != null)
            {
                userConfigurationService.ShowConfigurationDialog("CodeMetricsSettings");
            }
        }
    }
}
