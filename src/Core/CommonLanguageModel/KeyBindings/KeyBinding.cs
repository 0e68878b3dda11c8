namespace Telerik.JustCode.CommonLanguageModel.KeyBindings
{
    /// <summary>
    /// The keys of a command in a scope: a key combination, and a second one that must follow it
    /// (null when the first alone performs the command).
    /// </summary>
    public class KeyBinding
    {
        public KeyBinding(KeyBindingScope scope, KeyCombination first, KeyCombination second)
        {
            this.Scope = scope;
            this.First = first;
            this.Second = second;
        }

        public KeyBindingScope Scope { get; private set; }

        public KeyCombination First { get; private set; }

        public KeyCombination Second { get; private set; }
    }
}
