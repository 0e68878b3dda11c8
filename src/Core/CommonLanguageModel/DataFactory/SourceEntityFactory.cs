using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.CommonLanguageModel.DataFactory
{
    /// <summary>
    /// Makes the source entities the IDE lists from the constructs of the code.
    /// </summary>
    public static class SourceEntityFactory
    {
        /// <summary>
        /// The entity of a type or member declaration: its kind, name, file, place and project; null
        /// for a declaration that does not exist.
        /// </summary>
        public static SourceEntity CreateSourceEntity(IDeclaration declaration)
        {
            if (declaration == null || !declaration.Exists)
            {
                return null;
            }

            var entity = new SourceEntity
            {
                Kind = declaration.Is<IClassDeclaration>() ? SourceEntityKind.Class
                    : declaration.Is<IConstructorDeclaration>() ? SourceEntityKind.Constructor
                    : declaration.Is<IPropertyDeclaration>() || declaration.Is<IIndexerDeclaration>() ? SourceEntityKind.Property
                    : SourceEntityKind.Method,
                Name = declaration.Is<IClassDeclaration>() ? declaration.As<IClassDeclaration>().Identifier.Name
                    : declaration.Is<IMemberDeclaration>() ? declaration.As<IMemberDeclaration>().Identifier.Name : string.Empty,
                IdentifierSpan = declaration.CodeSpan,
            };

            if (declaration.FileModel != null && declaration.FileModel.File() != null)
            {
                entity.Filepath = declaration.FileModel.FilePath;
                entity.Project = declaration.FileModel.FilePath.ProjectName;
            }

            if (declaration.EnclosingClass.Exists)
            {
                entity.ContainerKind = SourceEntityKind.Class;
                entity.ContainerName = declaration.EnclosingClass.Identifier.Name;
            }

            return entity;
        }
    }
}
