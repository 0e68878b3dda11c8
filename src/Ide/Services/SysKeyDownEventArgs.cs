namespace Telerik.JustCode.Services
{
    /// <summary>
    /// A key pressed in an editor as its open-file view passes it on, telling whether it closes the IDE's completion
    /// list; Handled reaches the key of which it was made.
    /// </summary>
    public class SysKeyDownEventArgs : KeyDownEventArgs
    {
        private readonly KeyDownEventArgs source;

        public SysKeyDownEventArgs(KeyDownEventArgs source)
            : base(source.Key)
        {
            this.source = source;
            this.Handled = source.Handled;
        }

        public bool ClosingIntellisense { get; set; }

        internal void PassHandled()
        {
            this.source.Handled |= this.Handled;
        }
    }
}
