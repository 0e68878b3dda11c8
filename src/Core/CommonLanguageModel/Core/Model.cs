namespace Telerik.JustCode.CommonLanguageModel.Core
{
    /// <summary>
    /// What the engine offers its modules: the files, their syntax trees, the settings and IDE options,
    /// the channel to the user interface, the identifier table and the stop signal of a command. The
    /// engine exports it to the modules it composes.
    /// </summary>
    public class Model
    {
        public readonly FileSpace filespace;

        public readonly SyntaxTreeStore trees;

        public readonly SettingsCallback settingscallback;

        public readonly OptionsCallback optionscallback;

        public readonly UserInterfaceCallback userinterface;

        public readonly IdentifierTable identifiers;

        public readonly StopCallback stopcallback;

        public Model()
        {
            this.filespace = new FileSpace(this);
            this.trees = new SyntaxTreeStore(this);
            this.settingscallback = new SettingsCallback();
            this.optionscallback = new OptionsCallback();
            this.userinterface = new UserInterfaceCallback();
            this.identifiers = new IdentifierTable();
            this.stopcallback = new StopCallback();
        }
    }
}
