/*
 * Stand-in for the IDE's settings export and import (the IDE is not available here): the members
 * the cloud sync client and its pages call.
 */
using System;
using System.IO;

namespace Telerik.JustCode.Services
{
    public interface IVsSettingsManager
    {
        /// <summary>
        /// Changes whenever the IDE's settings change.
        /// </summary>
        Guid SettingsTimestamp { get; }

        /// <summary>
        /// The IDE's current settings as a tree, every category enabled.
        /// </summary>
        IVsSettingsTree GetSettingsForExport();

        /// <summary>
        /// The enabled categories of the tree, written as a settings file.
        /// </summary>
        Stream GetSettingsStream(IVsSettingsTree settingsTree);

        IVsSettingsTree GetSettingsFromStream(Stream stream);

        /// <summary>
        /// Applies the enabled categories of the tree to the IDE's settings.
        /// </summary>
        ISettingsImportExportInformation ImportSettings(IVsSettingsTree settingsTree);
    }
}
