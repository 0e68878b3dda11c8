/*
 * Sub option holding a typed value, compared by value.
 */
namespace Telerik.JustCode.Settings.Options
{
    public interface ISubOption<T> : ISubOption, ISettingsOption<T>
    {
    }
}
