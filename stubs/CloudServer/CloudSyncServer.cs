/*
 * Stand-in for the cloud sync service (the server side of ICloudSyncService), which is not available
 * here. It keeps, in memory, each account's settings: the main add-in settings, the main IDE settings
 * of each IDE major version, and the named backups of both, each with the version record its
 * uploader sent and the bytes. It assigns the settings ids, signs accounts in, and checks the token
 * of every call: an unknown token answers InvalidUserCredentials, an expired one TokenExpired.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.Interface.Service;

namespace CloudServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class CloudSyncServer : ICloudSyncService
    {
        private readonly object sync = new object();
        private readonly TimeSpan tokenLifetime;
        private readonly int maximumBackups;
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private int lastSettingsId;

        public CloudSyncServer(TimeSpan tokenLifetime, int maximumBackups)
        {
            this.tokenLifetime = tokenLifetime;
            this.maximumBackups = maximumBackups;
        }

        public void AddAccount(string email, string password)
        {
            lock (this.sync)
            {
                this.accounts[email] = new Account { Id = Guid.NewGuid(), Email = email, Password = password };
            }
        }

        /// <summary>
        /// Serves this instance at the address (http://host:port/path) until the host is closed.
        /// </summary>
        public ServiceHost Open(string address)
        {
            var host = new ServiceHost(this);
            host.AddServiceEndpoint(typeof(ICloudSyncService), CloudServiceChannelFactory.CreateBinding(), address);
            host.Open();
            return host;
        }

        public LogonResponse Logon(string email, string password)
        {
            lock (this.sync)
            {
                Account account;
                if (email == null || !this.accounts.TryGetValue(email, out account) || account.Password != password)
                {
                    return new LogonResponse { Result = OperationResult.InvalidUserCredentials };
                }

                var token = new AuthenticationToken(account.Id, Guid.NewGuid().ToString("N")) { Email = account.Email };
                this.sessions[token.Token] = new Session { Account = account, Expires = DateTime.UtcNow + this.tokenLifetime };
                return new LogonResponse { Result = OperationResult.Success, AuthenticationToken = token };
            }
        }

        public GetSettingsVersionResponse GetSettingsVersion(AuthenticationToken authenticationToken)
        {
            return this.GetJustCodeBackupSettingsVersion(new GetSettingsVersionRequest { AuthenticationToken = authenticationToken });
        }

        public GetVsSettingsVersionResponse GetVisualStudioSettingsVersion(GetSettingsVersionRequest request)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                var settings = result == OperationResult.Success ? Find(account.VisualStudio, request.SettingsId, request.SettingsName, request.MajorVersion) : null;
                if (result == OperationResult.Success && settings == null)
                {
                    result = OperationResult.NotFound;
                }

                return new GetVsSettingsVersionResponse(result) { Version = settings != null ? (VisualStudioSettingsVersion)settings.Version : null };
            }
        }

        public GetSettingsVersionResponse GetJustCodeBackupSettingsVersion(GetSettingsVersionRequest request)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                var settings = result == OperationResult.Success ? Find(account.JustCode, request.SettingsId, request.SettingsName, 0) : null;
                if (result == OperationResult.Success && settings == null)
                {
                    result = OperationResult.NotFound;
                }

                return new GetSettingsVersionResponse(result) { Version = settings != null ? (JustCodeSettingsVersion)settings.Version : null };
            }
        }

        public GetSettingsResponse GetSettings(GetSettingsRequest request)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                var settings = result == OperationResult.Success ? Find(account.JustCode, request.SettingsId, request.SettingsName, 0) : null;
                if (settings == null)
                {
                    return new GetSettingsResponse(result == OperationResult.Success ? OperationResult.NotFound : result) { RawSettingsData = new MemoryStream() };
                }

                return new GetSettingsResponse(OperationResult.Success)
                {
                    Settings = new JustCodeSettings { SettingsId = settings.Id, SettingsName = settings.Name, UserId = account.Id, Version = (JustCodeSettingsVersion)settings.Version },
                    RawSettingsData = new MemoryStream(settings.Data),
                };
            }
        }

        public GetVisualStudioSettingsResponse GetVisualStudioSettings(GetSettingsRequest request)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                var settings = result == OperationResult.Success ? Find(account.VisualStudio, request.SettingsId, request.SettingsName, request.MajorVersion) : null;
                if (settings == null)
                {
                    return new GetVisualStudioSettingsResponse(result == OperationResult.Success ? OperationResult.NotFound : result) { RawSettingsData = new MemoryStream() };
                }

                return new GetVisualStudioSettingsResponse(OperationResult.Success)
                {
                    VisualStudioSettings = new VisualStudioSettings { SettingsId = settings.Id, SettingsName = settings.Name, UserId = account.Id, Version = (VisualStudioSettingsVersion)settings.Version },
                    RawSettingsData = new MemoryStream(settings.Data),
                };
            }
        }

        public SaveSettingsResponse SaveSettings(SaveSettingsRequest request)
        {
            var data = ReadAll(request.RawSettingsData);
            var settings = request.JustCodeSettings;
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                if (result != OperationResult.Success)
                {
                    return new SaveSettingsResponse((SaveOperationResult)result);
                }

                return this.Save(account.JustCode, settings.SettingsId, settings.SettingsName, 0, settings.Version, data);
            }
        }

        public SaveSettingsResponse SaveVisualStudioSettings(SaveVisualStudioSettingsRequest request)
        {
            var data = ReadAll(request.RawSettingsData);
            var settings = request.VisualStudioSettings;
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                if (result != OperationResult.Success)
                {
                    return new SaveSettingsResponse((SaveOperationResult)result);
                }

                return this.Save(account.VisualStudio, settings.SettingsId, settings.SettingsName, settings.Version.VsMajorVersion, settings.Version, data);
            }
        }

        public DeleteBackupSettingsResponse DeleteJustCodeBackupSettings(DeleteBackupSettingsRequest request)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                return new DeleteBackupSettingsResponse(result == OperationResult.Success ? Delete(account.JustCode, request.SettingsId, request.SettingsName) : (DeleteOperationResult)result);
            }
        }

        public DeleteBackupSettingsResponse DeleteVisualStudioBackupSettings(DeleteBackupSettingsRequest request)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(request.AuthenticationToken, out account);
                return new DeleteBackupSettingsResponse(result == OperationResult.Success ? Delete(account.VisualStudio, request.SettingsId, request.SettingsName) : (DeleteOperationResult)result);
            }
        }

        public GetJustCodeBackupSettingsResponse GetAllJustCodeBackupSettings(AuthenticationToken authenticationToken)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(authenticationToken, out account);
                return new GetJustCodeBackupSettingsResponse(result)
                {
                    BackupSettings = result == OperationResult.Success
                        ? account.JustCode.Where(s => s.Name != null).Select(s => new JustCodeBackupSettings(s.Id, s.Name) { Version = (JustCodeSettingsVersion)s.Version }).ToList()
                        : null,
                };
            }
        }

        /// <summary>
        /// The backups are kept whatever IDE made them, so every environment gets them all.
        /// </summary>
        public GetJustCodeBackupSettingsResponse GetAllJustCodeBackupSettingsAccordingToEnvironment(AuthenticationToken authenticationToken, EnvironmentData environmentData)
        {
            return this.GetAllJustCodeBackupSettings(authenticationToken);
        }

        public GetVisualStudioBackupSettingsResponse GetAllVisualStudioBackupSettings(AuthenticationToken authenticationToken)
        {
            lock (this.sync)
            {
                Account account;
                var result = this.Authenticate(authenticationToken, out account);
                return new GetVisualStudioBackupSettingsResponse(result)
                {
                    BackupSettings = result == OperationResult.Success
                        ? account.VisualStudio.Where(s => s.Name != null).Select(s => new VsBackupSettings(s.Id, s.Name) { Version = (VisualStudioSettingsVersion)s.Version }).ToList()
                        : null,
                };
            }
        }

        private OperationResult Authenticate(AuthenticationToken token, out Account account)
        {
            account = null;
            Session session;
            if (token == null || token.Token == null || !this.sessions.TryGetValue(token.Token, out session) ||
                (token.Email != null && !string.Equals(token.Email, session.Account.Email, StringComparison.OrdinalIgnoreCase)))
            {
                return OperationResult.InvalidUserCredentials;
            }

            if (session.Expires <= DateTime.UtcNow)
            {
                return OperationResult.TokenExpired;
            }

            account = session.Account;
            return OperationResult.Success;
        }

        /// <summary>
        /// A backup by its id (or, without one, its name); with neither, the main settings (of the IDE
        /// major version, for IDE settings).
        /// </summary>
        private static StoredSettings Find(List<StoredSettings> list, int settingsId, string settingsName, int majorVersion)
        {
            if (settingsId > 0)
            {
                return list.FirstOrDefault(s => s.Id == settingsId && s.Name != null);
            }

            if (!string.IsNullOrEmpty(settingsName))
            {
                return list.FirstOrDefault(s => s.Name == settingsName);
            }

            return list.FirstOrDefault(s => s.Name == null && s.MajorVersion == majorVersion);
        }

        private SaveSettingsResponse Save(List<StoredSettings> list, int settingsId, string settingsName, int majorVersion, object version, byte[] data)
        {
            StoredSettings settings;
            if (string.IsNullOrEmpty(settingsName))
            {
                settings = Find(list, 0, null, majorVersion);
            }
            else
            {
                settings = settingsId > 0 ? Find(list, settingsId, null, majorVersion) : null;
                if (settingsId > 0 && settings == null)
                {
                    return new SaveSettingsResponse(SaveOperationResult.NotFound);
                }

                if (list.Any(s => s.Name == settingsName && s != settings))
                {
                    return new SaveSettingsResponse(SaveOperationResult.BackupSettingsWithSameNameExist);
                }

                if (settings == null && list.Count(s => s.Name != null) >= this.maximumBackups)
                {
                    return new SaveSettingsResponse(SaveOperationResult.BackupMaximumReached);
                }
            }

            bool added = settings == null;
            if (added)
            {
                settings = new StoredSettings { Id = ++this.lastSettingsId, MajorVersion = majorVersion };
                list.Add(settings);
            }

            settings.Name = string.IsNullOrEmpty(settingsName) ? null : settingsName;
            settings.Version = version;
            settings.Data = data;
            return new SaveSettingsResponse(SaveOperationResult.Success, new AddedSettingsInfo(added, settings.Id));
        }

        private static DeleteOperationResult Delete(List<StoredSettings> list, int settingsId, string settingsName)
        {
            var settings = settingsId > 0 || !string.IsNullOrEmpty(settingsName) ? Find(list, settingsId, settingsName, 0) : null;
            if (settings == null)
            {
                return DeleteOperationResult.NotFound;
            }

            list.Remove(settings);
            return DeleteOperationResult.Success;
        }

        private static byte[] ReadAll(Stream stream)
        {
            var buffer = new MemoryStream();
            if (stream != null)
            {
                stream.CopyTo(buffer);
            }

            return buffer.ToArray();
        }

        private class Account
        {
            public Guid Id;
            public string Email;
            public string Password;
            public readonly List<StoredSettings> JustCode = new List<StoredSettings>();
            public readonly List<StoredSettings> VisualStudio = new List<StoredSettings>();
        }

        private class Session
        {
            public Account Account;
            public DateTime Expires;
        }

        /// <summary>
        /// Main settings have no name; backups have one. Version is the uploader's version record.
        /// </summary>
        private class StoredSettings
        {
            public int Id;
            public string Name;
            public int MajorVersion;
            public object Version;
            public byte[] Data;
        }
    }
}
