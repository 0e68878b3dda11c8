using System;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// An editor command (its command group and id) before the editor runs it; a listener that runs it itself sets
    /// Handled.
    /// </summary>
    public class EditorCommandEventArgs : EventArgs
    {
        public EditorCommandEventArgs(Guid group, uint id)
        {
            this.Group = group;
            this.Id = id;
        }

        public Guid Group { get; private set; }

        public uint Id { get; private set; }

        public bool Handled { get; set; }
    }
}
