/*
 * Holds one editable set of editor highlighting colours: one per token kind, plus the selection
 * colours and the read and write usage markers. It also names the resource keys those colours are
 * published under. Each setter records a real change in HasChanges.
 * JustCodeCommonResourceDictionary.UpdateHighlightingColors reads the palette through
 * ThemeColors.HighlightingPaletteInstance and writes one frozen brush per key, and GetResourceName
 * turns a HighlightingKind into the matching key. Instances come only from Instance, which keeps
 * one palette per thread.
 */
using System.Windows.Media;
using HighlightingKind = Telerik.JustCode.CommonLanguageModel.HighlightingKind;

namespace Telerik.JustCode.UserInterface.Theme
{
    public class HighlightingPalette
    {
        /// <summary>
        /// These two initialisers, and plainTextBackground, copy colours from ThemePalette.Instance
        /// when this thread's palette is first created. Later changes to ThemePalette do not reach
        /// them unless the properties are set again.
        /// </summary>
        private Color selectedTextBackground = ThemeColors.PaletteInstance.AccentColor;
        private Color inactiveSelectedTextBackground = ThemeColors.PaletteInstance.BasicColor;
              
        /// <summary>
        /// Default token foregrounds as opaque ARGB values. Each is returned by its property and
        /// published under the ResourceName key of the same name.
        /// </summary>
        private Color plainTextForeground = Color.FromArgb(255, 0, 0, 0);
        private Color plainTextBackground = ThemeColors.PaletteInstance.MainColor;
        private Color keywordForeground = Color.FromArgb(255, 0, 0, 255);
        private Color identifierForeground = Color.FromArgb(255, 0, 0, 0);
        private Color namespaceIdentifierForeground = Color.FromArgb(255, 0, 0, 0);
        private Color typeIdentifierForeground = Color.FromArgb(255, 43, 145, 175);
        private Color delegateIdentifierForeground = Color.FromArgb(255, 43, 145, 175);
        private Color operatorForeground = Color.FromArgb(255, 0, 0, 0);
        private Color separatorForeground = Color.FromArgb(255, 0, 0, 0);
        private Color literalForeground = Color.FromArgb(255, 163, 21, 21);
        private Color preprocessorForeground = Color.FromArgb(255, 0, 0, 255);
        private Color commentForeground = Color.FromArgb(255, 0, 128, 0);
        private Color docCommentForeground = Color.FromArgb(255, 0, 0, 0);
        private Color stringForeground = Color.FromArgb(255, 209, 0, 0);
        private Color scriptForeground = Color.FromArgb(255, 0, 0, 0);

        /// <summary>
        /// Usage marker colours. nonUsage has alpha 0, so its brush is fully transparent.
        /// ReadWriteUsage has no field of its own, because its brush is a gradient built from
        /// readUsage and writeUsage.
        /// </summary>
        private Color writeUsage = Color.FromArgb(255, 255, 200, 216);
        private Color readUsage = Color.FromArgb(255, 173, 228, 240);
        private Color nonUsage = Color.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// Keys under which UpdateHighlightingColors stores brushes in the shared common
        /// dictionary, and which GetResourceName hands out. Renaming one changes the key for the
        /// code that writes it and for any lookup that uses the constant.
        /// </summary>
        public const string SelectedTextBackgroundResourceName = "SelectedTextBackgroundBrush";
        public const string InactiveSelectedTextBackgroundResourceName = "InactiveSelectedTextBackgroundBrush";

        public const string PlainTextForegroundResourceName = "PlainTextForegroundBrush";
        public const string PlainTextBackgroundResourceName = "PlainTextBackgroundBrush";
        public const string KeywordForegroundResourceName = "KeywordForegroundBrush";
        public const string IdentifierForegroundResourceName = "IdentifierForegroundBrush";
        public const string NamespaceIdentifierForegroundResourceName = "NamespaceIdentifierForegroundBrush";
        public const string TypeIdentifierForegroundResourceName = "TypeIdentifierForegroundBrush";
        public const string DelegateIdentifierForegroundResourceName = "DelegateIdentifierForegroundBrush";
        public const string OperatorForegroundResourceName = "OperatorForegroundBrush";
        public const string SeparatorForegroundResourceName = "SeparatorForegroundBrush";
        public const string LiteralForegroundResourceName = "LiteralForegroundBrush";
        public const string PreprocessorForegroundResourceName = "PreprocessorForegroundBrush";
        public const string CommentForegroundResourceName = "CommentForegroundBrush";
        public const string DocCommentForegroundResourceName = "DocCommentForegroundBrush";
        public const string StringForegroundResourceName = "StringForegroundBrush";
        public const string ScriptForegroundResourceName = "ScriptForegroundBrush";

        /// <summary>
        /// ReadWriteUsageResourceName is the only key with no matching colour property; its brush
        /// is derived from ReadUsage and WriteUsage.
        /// </summary>
        public const string WriteUsageResourceName = "WriteUsageBrush";
        public const string ReadUsageResourceName = "ReadUsageBrush";
        public const string NonUsageResourceName = "NonUsageBrush";
        public const string ReadWriteUsageResourceName = "ReadWriteUsageBrush";

        /// <summary>
        /// Every colour property follows this pattern: the new Color is compared with the stored
        /// one, and HasChanges becomes true only when they differ. Setting the same colour twice
        /// therefore leaves HasChanges as it was. Nothing here republishes brushes; the new colour
        /// reaches the resources only when UpdateHighlightingColors next runs.
        /// </summary>
        public Color SelectedTextBackground
        {
            get
            {
                return selectedTextBackground;
            }
            set
            {
                if (selectedTextBackground != value)
                {
                    selectedTextBackground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Published under InactiveSelectedTextBackgroundResourceName; on this thread's first
        /// palette it starts as ThemePalette's BasicColor.
        /// </summary>
        public Color InactiveSelectedTextBackground
        {
            get
            {
                return inactiveSelectedTextBackground;
            }
            set
            {
                if (inactiveSelectedTextBackground != value)
                {
                    inactiveSelectedTextBackground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Its key is also what GetResourceName returns for PlainText and for any kind it does not
        /// list.
        /// </summary>
        public Color PlainTextForeground
        {
            get
            {
                return plainTextForeground;
            }
            set
            {
                if (plainTextForeground != value)
                {
                    plainTextForeground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// The only background besides the selection pair. It starts as ThemePalette's MainColor
        /// and is published under PlainTextBackgroundResourceName.
        /// </summary>
        public Color PlainTextBackground
        {
            get
            {
                return plainTextBackground;
            }
            set
            {
                if (plainTextBackground != value)
                {
                    plainTextBackground = value;
                    HasChanges = true;
                }
            }
        }

        public Color KeywordForeground
        {
            get
            {
                return keywordForeground;
            }
            set
            {
                if (keywordForeground != value)
                {
                    keywordForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color IdentifierForeground
        {
            get
            {
                return identifierForeground;
            }
            set
            {
                if (identifierForeground != value)
                {
                    identifierForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color NamespaceIdentifierForeground
        {
            get
            {
                return namespaceIdentifierForeground;
            }
            set
            {
                if (namespaceIdentifierForeground != value)
                {
                    namespaceIdentifierForeground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// TypeIdentifier and DelegateIdentifier start with the same colour but have separate
        /// fields and keys, so either can change without affecting the other.
        /// </summary>
        public Color TypeIdentifierForeground
        {
            get 
            { 
                return typeIdentifierForeground; 
            }
            set
            {
                if (typeIdentifierForeground != value)
                {
                    typeIdentifierForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color DelegateIdentifierForeground
        {
            get
            {
                return delegateIdentifierForeground;
            }
            set
            {
                if (delegateIdentifierForeground != value)
                {
                    delegateIdentifierForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color OperatorForeground
        {
            get
            {
                return operatorForeground;
            }
            set
            {
                if (operatorForeground != value)
                {
                    operatorForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color SeparatorForeground
        {
            get
            {
                return separatorForeground;
            }
            set
            {
                if (separatorForeground != value)
                {
                    separatorForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color LiteralForeground
        {
            get
            {
                return literalForeground;
            }
            set
            {
                if (literalForeground != value)
                {
                    literalForeground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Starts equal to the keyword default but is stored and published separately, so the two
        /// can diverge.
        /// </summary>
        public Color PreprocessorForeground
        {
            get
            {
                return preprocessorForeground;
            }
            set
            {
                if (preprocessorForeground != value)
                {
                    preprocessorForeground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Comment and DocComment are distinct kinds with distinct keys, so doc comments can be
        /// coloured apart from ordinary comments.
        /// </summary>
        public Color CommentForeground
        {
            get
            {
                return commentForeground;
            }
            set
            {
                if (commentForeground != value)
                {
                    commentForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color DocCommentForeground
        {
            get
            {
                return docCommentForeground;
            }
            set
            {
                if (docCommentForeground != value)
                {
                    docCommentForeground = value;
                    HasChanges = true;
                }
            }
        }

        public Color StringForeground
        {
            get
            {
                return stringForeground;
            }
            set
            {
                if (stringForeground != value)
                {
                    stringForeground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// GetResourceName returns this colour's key for HighlightingKind.Script.
        /// </summary>
        public Color ScriptForeground
        {
            get
            {
                return scriptForeground;
            }
            set
            {
                if (scriptForeground != value)
                {
                    scriptForeground = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// WriteUsage and ReadUsage each feed their own solid brush and also one end of the
        /// ReadWriteUsage gradient, so changing either one also changes that gradient on the next
        /// UpdateHighlightingColors.
        /// </summary>
        public Color WriteUsage
        {
            get
            {
                return writeUsage;
            }
            set
            {
                if (writeUsage != value)
                {
                    writeUsage = value;
                    HasChanges = true;
                }
            }
        }

        public Color ReadUsage
        {
            get
            {
                return readUsage;
            }
            set
            {
                if (readUsage != value)
                {
                    readUsage = value;
                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Defaults to fully transparent, so a NonUsage marker draws nothing until a visible colour
        /// is assigned.
        /// </summary>
        public Color NonUsage
        {
            get
            {
                return nonUsage;
            }
            set
            {
                if (nonUsage != value)
                {
                    nonUsage = value;
                    HasChanges = true;
                }
            }
        }
        /// <summary>
        /// Set by any colour setter that actually changes a value and never cleared in this class.
        /// Callers that persist or republish the palette can reset it through the public setter.
        /// </summary>
        public bool HasChanges { get; set; }

        /// <summary>
        /// Maps a highlighting kind to the resource key of its brush. Token kinds map to their
        /// ForegroundResourceName keys and usage kinds map to the usage keys. Any value without a
        /// case falls to default and gets PlainTextForegroundBrush, so a lookup always returns a
        /// non-null key.
        /// </summary>
        public static string GetResourceName(HighlightingKind kind)
        {
            switch(kind)
            {
                case HighlightingKind.PlainText:
                    return PlainTextForegroundResourceName;
                case HighlightingKind.Keyword:
                    return KeywordForegroundResourceName;
                case HighlightingKind.Identifier:
                    return IdentifierForegroundResourceName;
                case HighlightingKind.NamespaceIdentifier:
                    return NamespaceIdentifierForegroundResourceName;
                case HighlightingKind.TypeIdentifier:
                    return TypeIdentifierForegroundResourceName;
                case HighlightingKind.DelegateIdentifier:
                    return DelegateIdentifierForegroundResourceName;
                case HighlightingKind.Operator:
                    return OperatorForegroundResourceName;
                case HighlightingKind.Separator:
                    return SeparatorForegroundResourceName;
                case HighlightingKind.Literal:
                    return LiteralForegroundResourceName;
                case HighlightingKind.Preprocessor:
                    return PreprocessorForegroundResourceName;
                case HighlightingKind.Comment:
                    return CommentForegroundResourceName;
                case HighlightingKind.DocComment:
                    return DocCommentForegroundResourceName;
                case HighlightingKind.Script:
                    return ScriptForegroundResourceName;
                case HighlightingKind.WriteUsage:
                    return WriteUsageResourceName;
                case HighlightingKind.ReadUsage:
                    return ReadUsageResourceName;
                case HighlightingKind.NonUsage:
                    return NonUsageResourceName;
                case HighlightingKind.ReadWriteUsage:
                    return ReadWriteUsageResourceName;
                default:
                    return PlainTextForegroundResourceName;
            }
        }

        /// <summary>
        /// Private, so palettes are obtained only through Instance.
        /// </summary>
        private HighlightingPalette()
        { 
        }

        /// <summary>
        /// ThreadStatic gives each thread its own copy of this field, so each thread that reads
        /// Instance lazily creates a separate palette. Colours set on one thread are not seen
        /// through Instance on another. The field has no initialiser, and the null check in
        /// Instance creates the palette on every thread's first access.
        /// </summary>
        [System.ThreadStatic]
        private static HighlightingPalette instance;

        public static HighlightingPalette Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HighlightingPalette();
                }

                return instance;
            }
        }
    }
}
