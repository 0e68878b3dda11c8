/*
 * Turns a tagged sample of code into the text shown in the preview pane. FormatPreviewText is the
 * entry point: it checks the tag with ShouldFormatPreviewText, sends tagged text to the formatting
 * service, then passes the result to ExtractTextForPreview. ExtractTextForPreview keeps only the
 * lines between the start and end markers. It then removes up to the first kept line's
 * indentation, leading spaces and tabs only, from every kept line, using CalculateIndentation to
 * count it. Text without the tag is shown exactly as written, and a missing service or an empty
 * result both produce the same fixed message.
 */
using System;
using System.Linq;
using System.Text;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.Formatter.Configuration
{
    /// <summary>
    /// Helper class for getting formatted settings preview.
    /// </summary>
    public static class CodeStyleSettingsHelper
    {
        public const string ShouldFormatPreviewTag = "TO_FORMAT_PREVIEW";
        public const string PreviewTextStartTag = "PREVIEW_START";
        public const string PreviewTextEndTag = "PREVIEW_END";

        public static string FormatPreviewText(IFormattingService formattingService, FormatterSettingsData overridenSettings, string previewText, string languageName)
        {
            // Text whose first line lacks the tag is never formatted; a null sample becomes an
            // empty string so the view never binds to null.
            if (!ShouldFormatPreviewText(previewText))
            {
                return previewText ?? string.Empty;
            }

            if (formattingService != null)
            {
                string preview = formattingService.PreviewFormat(previewText, languageName, overridenSettings);

                if (string.IsNullOrEmpty(preview))
                {
                    preview = "No preview available at the moment.\r\nPlease load a solution first.";
                }
                else
                {
                    // The formatted output still contains the tag line and the marker lines, so
                    // only the part between the markers is kept.
                    preview = ExtractTextForPreview(preview);
                }

                return preview;
            }
            else
            {
                return "No preview available at the moment.\r\nPlease load a solution first.";
            }
        }

        public static bool ShouldFormatPreviewText(string previewText)
        {
            if (!string.IsNullOrEmpty(previewText))
            {
                var lines = previewText.SplitInLines();
                if (lines.Any())
                {
                    // Only the first line is checked, so a tag on any later line does not cause
                    // formatting.
                    return lines[0].Contains(ShouldFormatPreviewTag);
                }
            }

            return false;
        }

        public static string ExtractTextForPreview(string previewText)
        {
            if (!string.IsNullOrEmpty(previewText))
            {
                var lines = previewText.SplitInLines();
                if (lines.Any())
                {
                    // Lines before and including the first line that holds the start marker are
                    // dropped; if no line holds it, the input is returned unchanged below.
                    var extractedLines = lines.SkipWhile(line => !line.Contains(PreviewTextStartTag)).Skip(1);
                    if (extractedLines.Any())
                    {
                        // Stops before the first line holding the end marker; with no end marker
                        // every remaining line is kept.
                        var linesList = extractedLines.TakeWhile(line => !line.Contains(PreviewTextEndTag)).ToList();

                        StringBuilder builder = new StringBuilder();
                        // The first kept line sets how much to strip: if it starts with four
                        // spaces, "        y" becomes "    y", while "  }" is three characters
                        // long and stays as it is.
                        int firstLineIndentation = CalculateIndentation(linesList[0]);
                        for (int i = 0; i < linesList.Count; i++)
                        {
                            var line = linesList[i];
                            // At most that many leading spaces and tabs are cut, and lines no
                            // longer than the count are kept whole.
                            string lineToAppend = firstLineIndentation < line.Length ?
                                line.Substring(Math.Min(firstLineIndentation, CalculateIndentation(line))) :
                                line;
                            if (i < linesList.Count - 1)
                            {
                                builder.AppendLine(lineToAppend);
                            }
                            else
                            {
                                // The last line gets no line break, so the preview does not end
                                // with an empty line.
                                builder.Append(lineToAppend);
                            }
                        }

                        return builder.ToString();
                    }

                    return previewText;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts leading spaces and tabs, one for each character, until the first other character:
        /// "\t  x" gives 3, and null or empty text gives 0.
        /// </summary>
        public static int CalculateIndentation(string text)
        {
            int identations = 0;
            if (!string.IsNullOrEmpty(text))
            {
                foreach (char symbol in text)
                {
                    if (symbol == ' ' || symbol == '\t')
                    {
                        identations++;
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return identations;
        }
    }
}
