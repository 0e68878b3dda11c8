using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.KeyBindings;
using Telerik.JustCode.Services.BusinessIntelligence;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A command of the IDE side. The parts export their commands; the application core answers the
    /// IDE for those that are IDE commands (IsVSCommand) by their VSCommandId. A command knows its
    /// identity, text, tooltip and icon, its default key bindings for each key binding profile, the
    /// menus it is placed in, and whether it can run now with the running application's services.
    /// </summary>
    public abstract class JustCodeCommand
    {
        public abstract string Identifier { get; }

        public abstract string Text { get; }

        public virtual string Tooltip
        {
            get { return null; }
        }

        public virtual Image Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The id of the IDE command within the package's command group; -1 when the command has none.
        /// </summary>
        public virtual int VSCommandId
        {
            get { return -1; }
        }

        /// <summary>
        /// False for commands that only appear in the parts' own menus and never as IDE commands.
        /// </summary>
        public virtual bool IsVSCommand
        {
            get { return true; }
        }

        public virtual CommandKeyMappingWindowSection KeyMappingWindowSection
        {
            get { return CommandKeyMappingWindowSection.None; }
        }

        /// <summary>
        /// The default key bindings of the command in the given profile; none unless the command names them.
        /// </summary>
        public virtual IEnumerable<KeyBinding> GetKeyBindings(KeyBindingProfile profile)
        {
            return Enumerable.Empty<KeyBinding>();
        }

        /// <summary>
        /// The menu whose entries depend on this command, or null.
        /// </summary>
        public virtual DynamicMenu DependantMenu
        {
            get { return null; }
        }

        public virtual IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
        {
            get { return Enumerable.Empty<JustCodeCommandMenuEntry>(); }
        }

        public virtual bool CanExecute(IJustCodeServiceContainer serviceContainer)
        {
            return true;
        }

        /// <summary>
        /// Whether the visual aid shows a tag for this command.
        /// </summary>
        public virtual bool ShouldShowVisualAidTag(IJustCodeServiceContainer serviceContainer)
        {
            return false;
        }

        /// <summary>
        /// The IDE's key bindings of the command (such as "Global::Ctrl+Shift+T"), as the
        /// application core read them when it mapped the commands; null before.
        /// </summary>
        public object[] CachedBindings { get; set; }

        /// <summary>
        /// Runs the command and then reports its use to the analytics tracker the container holds, if any.
        /// </summary>
        public void Execute(IJustCodeServiceContainer serviceContainer)
        {
            this.OnExecute(serviceContainer);
            this.TrackFeature(serviceContainer.GetService<AnalyticsTracker>(), UiOrigin.Command);
        }

        protected abstract void OnExecute(IJustCodeServiceContainer serviceContainer);

        protected virtual void TrackFeature(AnalyticsTracker analyticsTracker, UiOrigin uiOrigin)
        {
            if (analyticsTracker != null)
            {
                analyticsTracker.TrackFeature(this.Identifier, uiOrigin.ToString());
            }
        }
    }
}
