/*
 * Builds the named filter predicates for code entities. Each one takes the user's filter text and
 * a SourceEntity and says whether the entity passes. The keys are the constants declared here. The
 * two searchers created on each call are captured by the predicates: one for file names, the other
 * for project and type names.
 */
using System;
using System.Collections.Generic;

using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.ComponentModel
{
    public static class EntityFilters
    {
        public const string ContainsName = "Contains";
        public const string FileName = "File";
        public const string ProjectName = "Project";
        public const string TypeName = "Type";
        public const string CurrentFile = "Current File";
        public const string CurrentProject = "Current Project";

        public static IDictionary<string, Func<string, SourceEntity, bool>> GetDefaultFilters()
        {
            var fileSearcher = new CamelCaseSearcher(true);
            var searcher = new CamelCaseSearcher(false);

            // Empty filter text passes every entity in every filter except Type.
            Func<string, SourceEntity, bool> fileNameFilterFunc = (textFilter, entity) => textFilter.Length == 0 || fileSearcher.MatchesCamelCaseSearch(entity.FileName, textFilter);

            Func<string, SourceEntity, bool> projectNameFilterFunc = (textFilter, entity) => textFilter.Length == 0 || searcher.MatchesCamelCaseSearch(entity.Project, textFilter);

            // Entities without a ClassTypeEntity are rejected even when the text is empty, so this
            // filter always narrows the list.
            Func<string, SourceEntity, bool> typeNameFilterFunc = (textFilter, entity) => entity.ClassTypeEntity != null && (textFilter.Length == 0 || searcher.MatchesCamelCaseSearch(entity.ClassTypeEntity.Name, textFilter));

            Func<string, SourceEntity, bool> currentFileFilterFunc = (textFilter, entity) => textFilter.Length == 0 || fileSearcher.MatchesCamelCaseSearch(entity.FullFileName, textFilter, false);

            Func<string, SourceEntity, bool> currentProjectFilterFunc = (textFilter, entity) => textFilter.Length == 0 || searcher.MatchesCamelCaseSearch(entity.Project, textFilter, false);

            // A plain case-insensitive substring test on the entity name, with no camel-case
            // matching; the text "ser" passes an entity named "UserService".
            Func<string, SourceEntity, bool> containsFilterFunc = (textFilter, entity) => textFilter.Length == 0 || entity.Name.IndexOf(textFilter, StringComparison.OrdinalIgnoreCase) != -1;

            IDictionary<string, Func<string, SourceEntity, bool>> filters = new Dictionary<string, Func<string, SourceEntity, bool>>();

            // Add throws on a duplicate key, so each constant must stay distinct.
            filters.Add(ContainsName, containsFilterFunc);
            filters.Add(FileName, fileNameFilterFunc);
            filters.Add(ProjectName, projectNameFilterFunc);
            filters.Add(TypeName, typeNameFilterFunc);
            filters.Add(CurrentFile, currentFileFilterFunc);
            filters.Add(CurrentProject, currentProjectFilterFunc);

            return filters;
        }
    }
}
