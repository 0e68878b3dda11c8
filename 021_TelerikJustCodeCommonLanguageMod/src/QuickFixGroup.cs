/*
 * Describes a quick-fix group whose identity is its language and name joined by an underscore (C#
 * and Rename give C#_Rename), plus display text and a position. Is rebuilds that key from its
 * arguments and compares it with ==.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    public class QuickFixGroup
    {
        public QuickFixGroup(string language, string name, string fixText, int position)
        {
            GroupID = GetGroupID(language, name);
            FixText = fixText;
            Position = position;
        }

        public string GroupID { get; private set; }

        public string FixText { get; private set; }

        public int Position { get; private set; }

        private string GetGroupID(string language, string name)
        {
            return language + "_" + name;
        }

        public bool Is(string languageName, string markerID)
        {
            return GetGroupID(languageName, markerID) == GroupID;
        }
    }
}
