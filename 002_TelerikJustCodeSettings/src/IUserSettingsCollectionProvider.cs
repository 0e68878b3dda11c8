/*
 * Exposes a read-only snapshot of all stored user setting objects.
 */
using System.Collections.ObjectModel;

namespace Telerik.JustCode.Settings
{
    interface IUserSettingsCollectionProvider
    {
        ReadOnlyCollection<IUserSettingsObject> UserSettingsObjects { get; }
    }
}
