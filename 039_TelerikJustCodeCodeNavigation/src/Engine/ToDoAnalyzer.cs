/*
 * Scans each analyzed file's syntax model for single-line and multi-line comments, string literals
 * and thrown object creations that match the user's to-do patterns, and records every hit under
 * the file's path before pushing the list to the user interface. Analyze(FileEntry) prepares the
 * file's entry in the results dictionary and calls the private Analyze(FileModel). That method
 * sorts the patterns by where they search and runs the matchers, and each matcher passes its hits
 * through DefineSourceEntity, which appends to that entry. The filtered pattern list is cached and
 * shared by the reanalysis digest and the matchers until AnalysisCompleted() drops it. Store and
 * Load persist the dictionary, and Update removes entries whose stored path no longer matches the
 * file space.
 */
namespace Telerik.JustCode.CodeNavigation.Engine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text.RegularExpressions;

    using Telerik.JustCode.CodeNavigation.Data;
    using Telerik.JustCode.CodeNavigation.Options;
    using Telerik.JustCode.Common.Extensions;
    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.CommonLanguageModel.Abstraction;
    using Telerik.JustCode.CommonLanguageModel.Collections;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.CommonLanguageModel.Data;
    using Telerik.JustCode.CommonLanguageModel.DataFactory;
    using Telerik.JustCode.CommonLanguageModel.Settings;
    using Telerik.JustCode.CommonLanguageModel.Util;
    using Telerik.JustCode.Utils;

    /// <summary>
    /// Exported through MEF as an engine module, so the engine discovers this analyzer and supplies
    /// Model through the Import below.
    /// </summary>
    [Export(typeof(IEngineModule))]
    public class ToDoAnalyzer : IAnalyzerModule, ISupportsReanalysisDigestForSettings
    {
        /// <summary>
        /// Results per file, each holding the matched entity and the ID of the pattern that found
        /// it; DefineSourceEntity indexes this directly, so a file's key must exist before its
        /// matchers run.
        /// </summary>
        private Dictionary<FilePath, List<ToDoData>> toDoDataDictionary;
        /// <summary>
        /// Set by each Analyze(FileEntry) call before the file's old results are cleared, so that
        /// an empty new result can still be sent to erase stale items from the display.
        /// </summary>
        bool hadPreviousResults;

        /// <summary>
        /// Cached pattern list; null means it is rebuilt from settings on next use, and
        /// AnalysisCompleted() resets it to null.
        /// </summary>
        List<ToDoItemPattern> itemPatterns = null;

        /// <summary>
        /// Gets the ToDo data dictionary.
        /// </summary>
        /// <value>
        /// The ToDo data dictionary.
        /// </value>
        public Dictionary<FilePath, List<ToDoData>> ToDoDataDictionary
        {
            get
            {
                // Created lazily, so Load, Store, Update and Analyze can all use the property
                // without a separate initialization step.
                if (this.toDoDataDictionary == null)
                {
                    this.toDoDataDictionary = new Dictionary<FilePath, List<ToDoData>>();
                }

                return this.toDoDataDictionary;
            }
        }

        [Import]
        public Model Model { get; set; }

        /// <summary>
        /// Computes the reanalysis digest for settings.
        /// </summary>
        /// <param name="settings">The user settings.</param>
        /// <returns>Unique digest for all settings that will make this module need to rescan</returns>
        public long ComputeReanalysisDigestForSettings(UserSettingsObjectProvider settings)
        {
            // The digest folds every pattern into one running hash, so any change to a flag, a
            // regex or the order of patterns changes the result and tells the engine to rescan.
            ulong hash = SBoxHash.INITIAL_VALUE;

            var patterns = this.GetItemPatterns(settings);

            foreach (var pattern in patterns)
            {
                // Packs the four flags into four bits; for example a case-sensitive pattern that
                // searches comments only gives 8 | 4 = 12.
                hash = SBoxHash.UpdateHash(
                           ((pattern.IsCaseSensitive ? 1 : 0) << 3)
                           | ((pattern.SearchInComments ? 1 : 0) << 2)
                           | ((pattern.SearchInStrings ? 1 : 0) << 1)
                           | ((pattern.SearchInThrownExceptions ? 1 : 0)), 
                           hash);

                // The regex text is folded in after its flags, so two patterns that differ only in
                // text still produce different digests.
                hash = SBoxHash.UpdateHash(pattern.RegexPattern, hash);
            }

            // Clears the top bit so the unsigned hash always converts to a non-negative long.
            return (long)hash & 0x7fffffffffffffff;
        }

        /// <summary>
        /// Gets the item patterns.
        /// </summary>
        /// <param name="settings">The user settings.</param>
        private List<ToDoItemPattern> GetItemPatterns(UserSettingsObjectProvider settings)
        {
            // The list is built from whichever settings object arrives first; later calls reuse
            // it, even with other settings, until AnalysisCompleted() clears the cache.
            if (itemPatterns == null)
            {
                // Patterns with a null or empty regex are dropped, so they never match and never
                // affect the digest.
                itemPatterns = (from x in settings.Get<ToDoItemPatternSettings>().ToDoItemPatterns.Value
                                where !string.IsNullOrEmpty(x.RegexPattern)
                                select x).ToList();
            }

            return itemPatterns;
        }

        /// <summary>
        /// Analyzes the specified file model.
        /// </summary>
        /// <param name="fileModel">The file model.</param>
        private List<ToDoSourceEntity> Analyze(FileModel fileModel)
        {
            var results = new List<ToDoSourceEntity>();
            var itemPatterns = GetItemPatterns(fileModel.UserSettings);
            
            // A pattern is added to every list whose flag it has, so one pattern can produce hits
            // in comments, strings and throws of the same file.
            var commentPatterns = new List<ToDoItemPattern>();
            var stringPatterns = new List<ToDoItemPattern>();
            var throwPatterns = new List<ToDoItemPattern>();

            foreach (var pattern in itemPatterns)
            {
                if (pattern.SearchInComments)
                {
                    commentPatterns.Add(pattern);
                }

                if (pattern.SearchInStrings)
                {
                    stringPatterns.Add(pattern);
                }

                if (pattern.SearchInThrownExceptions)
                {
                    throwPatterns.Add(pattern);
                }
            }

            // The result order follows this loop order: for each comment pattern, single-line hits
            // and then multi-line hits, followed by all string hits and then all throw hits.
            foreach (var pattern in commentPatterns)
            {
                this.MatchSingleLineComments(fileModel, pattern, results);
                this.MatchMultiLineComments(fileModel, pattern, results);
            }

            foreach (var pattern in stringPatterns)
            {
                this.MatchStringLiterals(fileModel, pattern, results);
            }

            foreach (var pattern in throwPatterns)
            {
                this.MatchThrownExceptions(fileModel, pattern, results);
            }

            return results;
        }

        /// <summary>
        /// Matches the thrown exceptions.
        /// </summary>
        /// <param name="fileModel">The file model.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="result">The result.</param>
        private void MatchThrownExceptions(FileModel fileModel, ToDoItemPattern pattern, List<ToDoSourceEntity> result)
        {
            // Only throws whose expression creates a new object are kept; throwing an existing
            // variable has no type name to test.
            var allThrowStatements = fileModel.All<IThrowStatement>().Where(x => x.Expression.Is<IObjectCreation>());

            foreach (var throwStatement in allThrowStatements)
            {
                var objectCreation = throwStatement.Expression.As<IObjectCreation>();
                // The pattern is tested against the full name of the created type, not against the
                // exception message.
                if (pattern.IsMatch(objectCreation.TypeName.Type.FullName))
                {
                    // The innermost enclosing declaration determines the method, constructor,
                    // property or class that DefineSourceEntity reports as the container.
                    var declaration = fileModel.InnerMost<IDeclaration>(throwStatement.CodeSpan);
                    var fullSpan = throwStatement.CodeSpan;

                    // The displayed text is the object creation, but the entity's span covers the
                    // whole throw statement.
                    var entity = new ToDoSourceEntity(pattern.ID, objectCreation.Text, fileModel.FilePath, fullSpan);

                    // Highlighting columns are relative to the displayed text, not the source
                    // line; for example, if the creation starts at column 15 and its type name at
                    // column 19, the type is highlighted from column 5.
                    var relativeColumn = objectCreation.TypeName.CodeSpan.StartColumn - objectCreation.CodeSpan.StartColumn + 1;
                    var matchLength = objectCreation.TypeName.CodeSpan.EndColumn - objectCreation.TypeName.CodeSpan.StartColumn;

                    // The first span covers the first three characters of the displayed text,
                    // which is the new keyword of the creation, and the second covers the type
                    // name.
                    entity.Highlighting = new List<HighlightingCodeSpan>()
                    {
                        new HighlightingCodeSpan() { CodeSpan = new CodeSpan(fullSpan.StartLine, 1, fullSpan.StartLine, 4), HighlightingKind = HighlightingKind.Oper },
                        new HighlightingCodeSpan()
                        {
                            CodeSpan = new CodeSpan(fullSpan.StartLine, relativeColumn, fullSpan.StartLine, relativeColumn + matchLength),
                            HighlightingKind = HighlightingKind.Type
                        }
                    };

                    entity.Kind = SourceEntityKind.Keyword;

                    this.DefineSourceEntity(declaration, entity, fileModel, pattern);

                    result.Add(entity);
                }
            }
        }

        /// <summary>
        /// Matches the string literals.
        /// </summary>
        /// <param name="fileModel">The file model.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="result">The result.</param>
        private void MatchStringLiterals(FileModel fileModel, ToDoItemPattern pattern, List<ToDoSourceEntity> result)
        {
            var allStringLiterals = fileModel.All<IStringLiteral>();

            foreach (var stringLiteral in allStringLiterals)
            {
                // Content is split on all three line-break forms, with "\r\n" listed first so that
                // it counts as one break rather than two; each piece maps to one source line.
                var lines = stringLiteral.Content.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    var match = pattern.Match(line);
                    if (match.Success)
                    {
                        var declaration = fileModel.InnerMost<IDeclaration>(stringLiteral.CodeSpan);
                        var fullSpan = stringLiteral.CodeSpan;

                        // The span shrinks to the single source line that holds the match: piece i
                        // sits i lines below the literal's first line.
                        fullSpan.StartLine = fullSpan.EndLine = fullSpan.StartLine + i;

                        // Pieces after the first begin at source column 1, so a match index
                        // converts directly to a 1-based column.
                        if (i > 0)
                        {
                            fullSpan.StartColumn = match.Index + 1;
                            fullSpan.EndColumn = match.Index + match.Length + 1;
                        }
                        else
                        {
                            // On the first line the content starts after the opening quote, or
                            // after both characters of @" in a verbatim literal; for example a
                            // verbatim literal at column 10 with a match at index 3 starts at 10 +
                            // 3 + 2 = 15.
                            fullSpan.StartColumn = fullSpan.StartColumn + match.Index + (stringLiteral.IsVerbatim ? 2 : 1);
                            // EndColumn is one past the last matched character, the same form the
                            // i > 0 branch produces.
                            fullSpan.EndColumn = fullSpan.StartColumn + match.Length;
                        }

                        // Only the matched text is shown, so the highlight below runs from column
                        // 1 across the match length.
                        var entity = new ToDoSourceEntity(pattern.ID, match.Value, fileModel.FilePath, fullSpan);

                        entity.Highlighting = new List<HighlightingCodeSpan>()
                        {
                            new HighlightingCodeSpan()
                            {
                                CodeSpan = new CodeSpan(fullSpan.StartLine, 1, fullSpan.StartLine, match.Length + 1),
                                HighlightingKind = HighlightingKind.StringLiteral
                            },
                        };

                        entity.Kind = SourceEntityKind.Remark;

                        this.DefineSourceEntity(declaration, entity, fileModel, pattern);

                        result.Add(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Matches the multi line comments.
        /// </summary>
        /// <param name="fileModel">The file model.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="result">The result.</param>
        private void MatchMultiLineComments(FileModel fileModel, ToDoItemPattern pattern, List<ToDoSourceEntity> result)
        {
            var allMultiLineComments = fileModel.All<IMultiLineComment>();

            foreach (var comment in allMultiLineComments)
            {
                // Multi-line comments can hold several items, one per line; each line is matched
                // separately and reported on its own source line.
                var lines = comment.Comment.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    var match = pattern.Match(line);
                    if (match.Success)
                    {
                        var declaration = fileModel.InnerMost<IDeclaration>(comment.CodeSpan);
                        var fullSpan = comment.CodeSpan;

                        // Narrows the span to line StartLine + i, the source line of the matched
                        // piece.
                        fullSpan.StartLine = fullSpan.EndLine = fullSpan.StartLine + i;

                        // Continuation pieces start at source column 1, so the match index plus
                        // one is the column.
                        if (i > 0)
                        {
                            fullSpan.StartColumn = match.Index + 1;
                            fullSpan.EndColumn = match.Index + match.Length + 1;
                        }
                        else
                        {
                            // The first piece follows the two-character comment opener; for
                            // example a comment at column 5 with a match at index 1 starts at 5 +
                            // 1 + 2 = 8.
                            fullSpan.StartColumn = fullSpan.StartColumn + match.Index + 2;
                            fullSpan.EndColumn = fullSpan.StartColumn + match.Length;
                        }

                        var entity = new ToDoSourceEntity(pattern.ID, match.Value, fileModel.FilePath, fullSpan);

                        entity.Highlighting = new List<HighlightingCodeSpan>()
                        {
                            new HighlightingCodeSpan()
                            {
                                CodeSpan = new CodeSpan(fullSpan.StartLine, 1, fullSpan.StartLine, match.Length + 1),
                                HighlightingKind = HighlightingKind.Comment
                            },
                        };

                        entity.Kind = SourceEntityKind.Remark;

                        this.DefineSourceEntity(declaration, entity, fileModel, pattern);

                        result.Add(entity);
                    }
                }
            }
        }

        /// <summary>
        /// Matches the single line comments.
        /// </summary>
        /// <param name="fileModel">The file model.</param>
        /// <param name="pattern">The pattern.</param>
        /// <param name="result">The result.</param>
        private void MatchSingleLineComments(FileModel fileModel, ToDoItemPattern pattern, List<ToDoSourceEntity> result)
        {
            var allSingleLineComments = fileModel.All<ISingleLineComment>();

            foreach (var comment in allSingleLineComments)
            {
                // Single-line comments are tested as a whole, at most once per pattern, so a
                // comment with two matches still yields one entity carrying the full comment text
                // and span.
                if (pattern.IsMatch(comment.Comment))
                {
                    var declaration = fileModel.InnerMost<IDeclaration>(comment.CodeSpan);
                    var entity = new ToDoSourceEntity(pattern.ID, comment.Text, fileModel.FilePath, comment.CodeSpan);
                    entity.Highlighting = new List<HighlightingCodeSpan>()
                    {
                        new HighlightingCodeSpan()
                        {
                            // Highlights the whole displayed comment from column 1; for example
                            // source columns 9 to 30 give a highlight ending at column 22.
                            CodeSpan = new CodeSpan(comment.CodeSpan.StartLine, 1, comment.CodeSpan.StartLine, comment.CodeSpan.EndColumn - comment.CodeSpan.StartColumn + 1),
                            HighlightingKind = HighlightingKind.Comment
                        },
                    };

                    entity.Kind = SourceEntityKind.Remark;

                    this.DefineSourceEntity(declaration, entity, fileModel, pattern);

                    result.Add(entity);
                }
            }
        }

        /// <summary>
        /// Defines the source entity.
        /// </summary>
        /// <param name="declaration">The declaration.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="fileModel">The file model.</param>
        /// <param name="pattern">The pattern.</param>
        private void DefineSourceEntity(IDeclaration declaration, ToDoSourceEntity entity, FileModel fileModel, ToDoItemPattern pattern)
        {
            // Built for every declaration, but it is stored only in the member or class branch
            // below.
            var sourceEntity = SourceEntityFactory.CreateSourceEntity(declaration);

            // For members, ContainerKind and ContainerName are set only for methods, constructors,
            // properties and indexers; other member kinds still get MemberEntity and
            // ClassTypeEntity.
            if (declaration.Is<IMemberDeclaration>())
            {
                entity.MemberEntity = sourceEntity;
                if (declaration.Is<IMethodDeclaration>())
                {
                    entity.ContainerKind = SourceEntityKind.Method;
                    entity.ContainerName = declaration.As<IMethodDeclaration>().Identifier.Name;
                }
                else if (declaration.Is<IConstructorDeclaration>())
                {
                    // A constructor is named after its enclosing class, since that is the name it
                    // carries in source.
                    entity.ContainerKind = SourceEntityKind.Constructor;
                    entity.ContainerName = declaration.As<IConstructorDeclaration>().EnclosingClass.Identifier.Name;
                }
                else if (declaration.Is<IPropertyDeclaration>())
                {
                    entity.ContainerKind = SourceEntityKind.Property;
                    entity.ContainerName = declaration.As<IPropertyDeclaration>().Identifier.Name;
                }
                else if (declaration.Is<IIndexerDeclaration>())
                {
                    // Indexers are reported with the property kind.
                    entity.ContainerKind = SourceEntityKind.Property;
                    entity.ContainerName = declaration.As<IIndexerDeclaration>().Identifier.Name;
                }

                entity.ClassTypeEntity = SourceEntityFactory.CreateSourceEntity(declaration.EnclosingClass);
            }
            else if (declaration.Is<IClassDeclaration>())
            {
                entity.ClassTypeEntity = sourceEntity;
                entity.ContainerKind = SourceEntityKind.Class;
                entity.ContainerName = declaration.As<IClassDeclaration>().Identifier.Name;
            }

            // Files that belong to a web site take their project name from the file path; all
            // others use the project's full name.
            if (!fileModel.IsWebSiteFile)
            {
                entity.Project = fileModel.ProjectFullName;
            }
            else
            {
                entity.Project = fileModel.FilePath.ProjectName;
            }

            // The dictionary indexer throws if the file has no key, so this depends on
            // Analyze(FileEntry) having added the entry before the matchers run.
            this.ToDoDataDictionary[fileModel.FilePath].Add(new ToDoData { Entity = entity, ItemPatternID = pattern.ID });
        }

        /// <summary>
        /// Called when the layers graph is changed.
        /// </summary>
        /// <param name="invalidSourceIDs">A list of source IDs which are invalid and should be removed.</param>
        /// <param name="modifiedSourceIDs">A list of source IDs which have changed and should be updated.</param>
        /// <param name="entitiesChanged">Indicates whether modifiedSourceIDs contain entities with content changes or just references changed.</param>
        public void Update(SetOfInt invalidSourceIDs, SetOfInt modifiedSourceIDs, bool entitiesChanged)
        {
            // Only modified sources are checked; each one is mapped back to its file entry to find
            // stale keys.
            foreach (var entityID in modifiedSourceIDs)
            {
                var fileEntry = this.Model.filespace.GetFileOfSource(entityID);

                // Project files are skipped, since their paths are never keys of the to-do
                // results.
                if (!fileEntry.IsProjectFile)
                {
                    var filePath = fileEntry.GetFilePath();

                    // Keys are compared by path text alone, so every stored FilePath with the same
                    // text is checked. The list is copied so that entries can be removed while the
                    // loop runs.
                    var filePathsToClear = (from x in ToDoDataDictionary.Keys where x.Path == filePath.Path select x).ToList();

                    foreach (var f in filePathsToClear)
                    {
                        var entry = this.Model.filespace.GetEntry(f);
                        // A key that no longer equals the file space's current path for that file
                        // is stale; an empty list is sent first so the display drops its items,
                        // and only then is the key removed.
                        if (entry.GetFilePath() != f)
                        {
                            this.SendToDoAnalysisData(f, new List<ToDoSourceEntity>());
                            this.ToDoDataDictionary.Remove(f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the ToDo analysis data.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="dataToReturn">The data to return.</param>
        private void SendToDoAnalysisData(FilePath filePath, List<ToDoSourceEntity> dataToReturn)
        {
            // Each message replaces the displayed list for one file, so an empty list clears that
            // file.
            var data = new ToDoAnalysisData(dataToReturn);
            data.FilePath = filePath;

            this.Model.userinterface.SendUserData<ToDoAnalysisData>(data);
        }

        /// <summary>
        /// Called when the engine model starts analyzing the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        public void AnalysisStarted(FileEntry file)
        {
            // Nothing
        }

        /// <summary>
        /// Analyzes the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        public void Analyze(FileEntry file)
        {
            // A file seen for the first time starts with an empty list and no previous results.
            if (!this.ToDoDataDictionary.ContainsKey(file.GetFilePath()))
            {
                this.ToDoDataDictionary.Add(file.GetFilePath(), new List<ToDoData>());
                this.hadPreviousResults = false;
            }
            else
            {
                // Whether items existed is recorded before clearing, because after Clear the count
                // is always zero.
                this.hadPreviousResults = this.ToDoDataDictionary[file.GetFilePath()].Count > 0;
                this.ToDoDataDictionary[file.GetFilePath()].Clear();                
            }

            var toDoItems = this.Analyze(file.FileModel());

            // Nothing is sent when the file had no items and still has none; a file that had two
            // items and now has zero sends an empty list to clear them.
            if (toDoItems.Count > 0 || this.hadPreviousResults)
            {
                this.SendToDoAnalysisData(file.GetFilePath(), toDoItems);
            }
        }

        /// <summary>
        /// Called when the engine has computed a valid syntax tree for a file. This tree will be valid until the engine receives
        /// an update for the file (which can happen without a call to Analyze, for projects which are part of the analysis scope) or
        /// until the RuleObject is called for this file.
        /// </summary>
        /// <param name="ast">The syntax tree of the file.</param>
        public void Analyze(SyntaxTree ast)
        {
            // Already analyzed by Analyze
        }

        /// <summary>
        /// Called when the engine model finishes analyzing the specified file.
        /// </summary>
        /// <param name="file">The file.</param>
        public void AnalysisCompleted(FileEntry file)
        {
            // Nothing
        }

        /// <summary>
        /// Called when the engine model finishes the analysis of a single source, like completed build or reload.
        /// </summary>
        public void AnalysisCompleted()
        {
            // Dropping the cache makes the next digest or analysis reread the patterns from
            // settings, so changed options take effect.
            itemPatterns = null;
        }

        /// <summary>
        /// Loads the specified stream that contains serialized data.
        /// </summary>
        /// <param name="stream">The serialized data.</param>
        public void Load(EngineDataStream stream)
        {
            // Simple assembly format records only short assembly names in the serialized data, and
            // Store uses the same setting, so both sides agree.
            var serializer = new NetDataContractSerializer() { AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple };
            // Loading replaces the current results entirely rather than merging with them.
            this.ToDoDataDictionary.Clear();

            // The layout read here mirrors Store: the file count, then for each file its path, its
            // item count and one serialized string for each item.
            int numItems = stream.ReadInt32();
            for (int i = 0; i < numItems; ++i)
            {
                var key = stream.ReadFilePath();
                var numValues = stream.ReadInt32();

                var tempValues = new List<ToDoData>();
                var entities = new List<ToDoSourceEntity>();

                // The key is added before its items are read, so files saved with zero items are
                // restored with an empty list.
                ToDoDataDictionary.Add(key, tempValues);

                for (int j = 0; j < numValues; ++j)
                {
                    ToDoData tempValue = default(ToDoData);
                    // Items that fail to deserialize are left out of both the restored list and
                    // the list sent to the display.
                    if (serializer.TryDeserialize(stream.ReadUTF, ref tempValue))
                    {
                        tempValues.Add(tempValue);
                        entities.Add(tempValue.Entity);
                    }
                }

                // The display is updated only for files that have at least one restored item.
                if (entities.Count > 0)
                {
                    this.SendToDoAnalysisData(key, entities);
                }
            }
        }

        /// <summary>
        /// Stores the specified stream in serialized format.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Store(EngineDataStream stream)
        {
            var serializer = new NetDataContractSerializer() { AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple };

            // The layout is the same one Load reads: the file count, then for each file its path,
            // its item count and one serialized string per item.
            stream.WriteInt32(this.ToDoDataDictionary.Count);

            foreach (var keyVal in this.ToDoDataDictionary)
            {
                stream.WriteFilePath(keyVal.Key);
                stream.WriteInt32(keyVal.Value.Count);

                foreach (var item in keyVal.Value)
                {
                    serializer.TrySerialize(item, stream.WriteUTF);
                }
            }
        }
    }
}
