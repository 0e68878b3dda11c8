namespace Telerik.JustCode.CommonLanguageModel.Util
{
    /// <summary>
    /// The mark of the editor's caret; a MarkMaintainer holds at most one.
    /// </summary>
    public class CaretMark
    {
        public CaretMark(Location location)
        {
            this.Location = location;
        }

        public Location Location { get; private set; }
    }
}
