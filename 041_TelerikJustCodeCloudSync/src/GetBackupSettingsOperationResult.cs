/*
 * Carries the status of a backup listing request together with the extension backups and the IDE
 * backups it returned.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CloudSync.Interface.Data;

namespace Telerik.JustCode.CloudSync
{
	public class GetBackupSettingsOperationResult
	{
		public CloudSyncResult CloudSyncResult { get; private set; }

		public IEnumerable<JustCodeBackupSettings> JustCodeBackupSettings { get; private set; }
		public IEnumerable<VsBackupSettings> VsBackupSettings { get; private set; }

		/// <summary>
		/// Values are stored as given, so a null list stays null; only the two shorter constructors
		/// fill the absent kind with an empty sequence, which lets callers enumerate both lists
		/// without checks.
		/// </summary>
		public GetBackupSettingsOperationResult(CloudSyncResult cloudSyncResult, IEnumerable<JustCodeBackupSettings> justCodeBackupSettings, IEnumerable<VsBackupSettings> vsBackupSettings)
		{
			this.CloudSyncResult = cloudSyncResult;
			this.JustCodeBackupSettings = justCodeBackupSettings;
			this.VsBackupSettings = vsBackupSettings;
		}

		public GetBackupSettingsOperationResult(CloudSyncResult cloudSyncResult, IEnumerable<JustCodeBackupSettings> justCodeBackupSettings)
			: this(cloudSyncResult, justCodeBackupSettings, Enumerable.Empty<VsBackupSettings>())
		{
		}

		public GetBackupSettingsOperationResult(CloudSyncResult cloudSyncResult, IEnumerable<VsBackupSettings> vsBackupSettings)
			: this(cloudSyncResult, Enumerable.Empty<JustCodeBackupSettings>(), vsBackupSettings)
		{
		}
	}
}
