/*
 * Defines a group of code markers for one language: its ID, appearance, default visibility, marker
 * and fix captions, fix position and the command a quick action runs. Groups are built only
 * through static factories. The Define overloads derive the group ID from language and marker ID
 * through GetGroupID and set OnlyInOpenFiles from the appearance. DefineInternal takes the group
 * ID as given and keeps markers visible outside open editors. All properties have private setters,
 * so a group cannot change once made.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    /// <summary>
    /// Represents a code marker group.
    /// </summary>
    public class CodeMarkerGroup
    {
        /// <summary>
        /// Defines a language marker group.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="markerID">The marker ID.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="defaultMarkerText">The default marker text.</param>
        /// <param name="commandIdentifier">The command identifier.</param>
        /// <returns></returns>
        public static CodeMarkerGroup Define(string language, string markerID, CodeMarkerAppearance appearance, string defaultMarkerText, string commandIdentifier)
        {
            // Short form for markers bound to a command: no description, visible by default, an
            // empty fix text and FixPosition 0.
            return new CodeMarkerGroup(
                language, 
                markerID, 
                appearance, 
                null, 
                true, 
                defaultMarkerText,
                string.Empty,
                commandIdentifier,
                GetOnlyInOpenFilesDefaultBehavior(appearance)
            );
        }

        public static CodeMarkerGroup Define(string language, string markerID, CodeMarkerAppearance appearance, string description, bool visibleByDefault, string defaultMarkerText, string defaultFixText)
        {
            // Has a fix text but no command, so CommandIdentifier stays null and FixPosition stays
            // 0.
            return new CodeMarkerGroup(
                language,
                markerID,
                appearance,
                description,
                visibleByDefault,
                defaultMarkerText,
                defaultFixText,
                null,
                GetOnlyInOpenFilesDefaultBehavior(appearance)
            );
        }

        public static CodeMarkerGroup Define(string language, string markerID, CodeMarkerAppearance appearance, string description, bool visibleByDefault, string defaultMarkerText)
        {
            // Same as the overload above without a fix text, which becomes empty rather than null.
            return new CodeMarkerGroup(
                language,
                markerID,
                appearance,
                description,
                visibleByDefault,
                defaultMarkerText,
                string.Empty,
                null,
                GetOnlyInOpenFilesDefaultBehavior(appearance)
            );
        }

        public static CodeMarkerGroup Define(string language, string markerID, CodeMarkerAppearance appearance, string description, bool visibleByDefault, string defaultMarkerText, string defaultFixText, int fixPosition)
        {
            // The only Define overload that sets FixPosition. All others leave it at 0 because
            // they use the nine-argument constructor.
            return new CodeMarkerGroup(
                language,
                markerID,
                appearance,
                description,
                visibleByDefault,
                defaultMarkerText,
                defaultFixText,
                fixPosition,
                null,
                GetOnlyInOpenFilesDefaultBehavior(appearance)
            );
        }

        public static CodeMarkerGroup DefineInternal(string language, string groupID, string description, bool visibleByDefault, CodeMarkerAppearance appearance)
        {
            // groupID is used as given, with no language prefix, so it does not match what Define
            // would build for the same marker ID. OnlyInOpenFiles is false and both captions are
            // empty.
            return new CodeMarkerGroup(
                language,
                groupID,
                appearance,
                description,
                visibleByDefault
            );
        }

        #region Public members
        /// <summary>
        /// Gets the group ID.
        /// </summary>
        public string GroupID { get; private set; }

        /// <summary>
        /// Gets the language
        /// </summary>
        public string Language { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Indicates if this group is visible by default.
        /// </summary>
        public bool VisibleByDefault { get; private set; }

        /// <summary>
        /// Gets whether the group is visible only if the markers are within an opened editor.
        /// </summary>
        public bool OnlyInOpenFiles { get; private set; }

        /// <summary>
        /// The appearance of the marker.
        /// </summary>
        public CodeMarkerAppearance Appearance { get; private set; }

        /// <summary>
        /// Default text for the marker
        /// </summary>
        public string MarkerText { get; private set; }

        /// <summary>
        /// Default text for the fix
        /// </summary>
        public string FixText { get; private set; }

        /// <summary>
        /// The position where the fix should appear in the generated option caption.
        /// </summary>
        public int FixPosition { get; private set; }

        /// <summary>
        /// Command (usually resides in Telerik.JustCode.VisualStudio.QuickActions.Commands.DefaultCommandIdentifiers) to be launched after the user click the particular QuickAction
        /// </summary>
        public string CommandIdentifier { get; private set; }
        #endregion

        #region Public helpers
        /// <summary>
        /// Gets the display setting key, unique for the particular group.
        /// </summary>
        public string DisplaySettingKey
        {
            // One key per group: the C# group for marker "Unused" has GroupID "CS_Unused" and the
            // key "DisplayCS_Unused".
            get { return "Display" + GroupID; }
        }
        #endregion

        #region Private members
        private CodeMarkerGroup(string language, 
            string markerID, 
            CodeMarkerAppearance appearance, 
            string description, 
            bool visibleByDefault, 
            string defaultMarkerText,
            string defaultFixText,
            string commandIdentifier,
            bool onlyInOpenFiles)
        {
            this.Language = language;
            // Stores the prefixed form, so for VB.NET the ID is "VB_" plus the marker ID.
            this.GroupID = GetGroupID(language, markerID);
            this.Description = description;
            this.VisibleByDefault = visibleByDefault;
            this.Appearance = appearance;
            this.MarkerText = defaultMarkerText;
            this.FixText = defaultFixText;
            this.CommandIdentifier = commandIdentifier;
            this.OnlyInOpenFiles = onlyInOpenFiles;
        }

        /// <summary>
        /// Identical to the previous constructor except that it also stores fixPosition.
        /// </summary>
        private CodeMarkerGroup(string language, 
            string markerID, 
            CodeMarkerAppearance appearance, 
            string description, 
            bool visibleByDefault, 
            string defaultMarkerText, 
            string defaultFixText, 
            int fixPosition,
            string commandIdentifier, 
            bool onlyInOpenFiles)
        {
            this.Language = language;
            this.GroupID = GetGroupID(language, markerID);
            this.Description = description;
            this.VisibleByDefault = visibleByDefault;
            this.Appearance = appearance;
            this.MarkerText = defaultMarkerText;
            this.FixText = defaultFixText;
            this.FixPosition = fixPosition;
            this.CommandIdentifier = commandIdentifier;
            this.OnlyInOpenFiles = onlyInOpenFiles;
        }

        private static bool GetOnlyInOpenFilesDefaultBehavior(CodeMarkerAppearance appearance)
        {
            // Groups styled as errors or warnings, dead-code kinds included, are shown in all
            // files by default. Every other appearance, such as Hint or Tooltip, defaults to open
            // files only.
            return !appearance.IsErrorOrWarning();
        }

        /// <summary>
        /// Used only by DefineInternal. CommandIdentifier remains null and FixPosition 0.
        /// </summary>
        private CodeMarkerGroup(string language, string groupID, CodeMarkerAppearance appearance, string description, bool defaultValue)
        {
            this.Language = language;
            this.GroupID = groupID;
            this.Description = description;
            this.VisibleByDefault = defaultValue;
            this.Appearance = appearance;
            this.MarkerText = string.Empty;
            this.FixText = string.Empty;
            this.OnlyInOpenFiles = false;
        }
        #endregion

        #region Helper static members
        /// <summary>
        /// Gets the group ID given a language name and marker ID.
        /// </summary>
        public static string GetGroupID(string language, string markerID)
        {
            // The prefixes differ from CodeCleaningStep.GetStepID: C# gives "CS_Unused" here but
            // "CSharpUnused" there, so the two IDs are not interchangeable. Other languages get
            // their name plus an underscore, as in "Lua_Unused".
            if (language == "C#")
                return "CS_" + markerID;
            if (language == "VB.NET")
                return "VB_" + markerID;
            if (language == "JavaScript")
                return "JS_" + markerID;
            return language + "_" + markerID;
        }

        /// <summary>
        /// Gets the Marker ID used for the generic error/warning markers.
        /// </summary>
        public static string GetFrontendErrorMarkerGroupID(string languageName)
        {
            // Both front-end IDs go through GetGroupID, so for C# they are "CS_CoreError" and
            // "CS_CoreWarning".
            return GetGroupID(languageName, "CoreError");
        }

        /// <summary>
        /// Gets the Marker ID used for the generic error/warning markers.
        /// </summary>
        public static string GetFrontendWarningMarkerGroupID(string languageName)
        {
            return GetGroupID(languageName, "CoreWarning");
        }
        #endregion
    }
}
