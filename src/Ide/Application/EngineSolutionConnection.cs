using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeAnalysisService.Client;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.SolutionActions;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The IDE's part toward the engine while a solution is open. Made when the solution opens, it tells the
    /// settings service and the engine of the solution, and registers the files open in the editors with the
    /// engine, then those the IDE opens and closes. It is the engine's open-file interface: the text of an open
    /// file is its editor's, its version the one the editor service follows. Each change of the settings reaches
    /// the in-process engine (the remote engine hears the settings service itself). It passes the IDE's renames on:
    /// the settings service renames the settings files of a renamed solution or project, the engine opens a renamed
    /// solution under its new path, and takes a renamed open file, or an open file of a renamed project, under its new
    /// path and project. Disposed when the solution closes, it closes the solution in the engine and the settings
    /// service.
    /// </summary>
    internal class EngineSolutionConnection : IOpenFileInterface, IDisposable
    {
        private readonly IToolEngine engine;
        private readonly IEditorService editorService;
        private readonly ISettingsService settingsService;
        private readonly ISolutionService solutionService;

        public EngineSolutionConnection(IToolEngine engine, IEditorService editorService, ISettingsService settingsService, ISolutionService solutionService, string solutionFullName)
        {
            this.engine = engine;
            this.editorService = editorService;
            this.settingsService = settingsService;
            this.solutionService = solutionService;

            settingsService.EngineSolutionOpened(solutionFullName);
            engine.SetOpenFileInterface(this);
            engine.OpenSolution(new EngineSolution(solutionFullName), false, false);
            foreach (FilePath filePath in editorService.GetOpenFilePaths())
            {
                engine.RegisterOpenFile(filePath);
            }

            editorService.FileOpened += this.FileOpened;
            editorService.FileClosed += this.FileClosed;
            solutionService.SolutionModified += this.SolutionModified;
            if (!(engine is AnalysisServerEngine))
            {
                settingsService.SettingsChanged += this.SettingsChanged;
            }
        }

        public void FillSnapshot(FilePath path, out string content, out long version)
        {
            version = this.GetVersion(path);
            content = this.editorService.GetEditorFileContent(path);
            if (content == null)
            {
                // closed in the meantime: its text is the one on disk again
                content = File.ReadAllText(path.Path);
            }
        }

        public long GetVersion(FilePath path)
        {
            IOpenFile openFile = this.editorService.GetOpenFileByPath(path);
            return openFile != null ? openFile.Version : 0;
        }

        public void Dispose()
        {
            this.editorService.FileOpened -= this.FileOpened;
            this.editorService.FileClosed -= this.FileClosed;
            this.solutionService.SolutionModified -= this.SolutionModified;
            this.settingsService.SettingsChanged -= this.SettingsChanged;
            this.engine.OpenSolution(new EngineSolution(), false, false);
            this.settingsService.EngineSolutionOpened(null);
        }

        private void FileOpened(object sender, FilePathEventArgs e)
        {
            this.engine.RegisterOpenFile(e.FilePath);
        }

        private void FileClosed(object sender, FilePathEventArgs e)
        {
            this.engine.UnregisterOpenFile(e.FilePath);
        }

        private void SolutionModified(List<ISolutionAction> actions, bool shouldReopenSolution)
        {
            foreach (SolutionRenamedAction solution in actions.OfType<SolutionRenamedAction>())
            {
                this.settingsService.OnSolutionRenamed(solution.FullName, solution.NewFullName);
                this.engine.OpenSolution(new EngineSolution(solution.NewFullName), false, false);
            }

            foreach (ProjectRenamedAction project in actions.OfType<ProjectRenamedAction>())
            {
                this.settingsService.OnProjectRenamed(project.FullName, project.NewFullName);
                foreach (FilePath renamed in this.editorService.GetOpenFilePaths().Where(file => string.Equals(file.ProjectFullName, project.NewFullName, StringComparison.OrdinalIgnoreCase)))
                {
                    this.engine.ReregisterOpenFile(new FilePath(renamed.Path, project.FullName), renamed);
                }
            }

            foreach (ItemRenamedAction item in actions.OfType<ItemRenamedAction>())
            {
                for (int i = 0; i < item.NewNames.Count; i++)
                {
                    FilePath renamed = this.editorService.GetOpenFilePaths().FirstOrDefault(file => string.Equals(file.Path, item.NewNames[i], StringComparison.OrdinalIgnoreCase));
                    if (!renamed.IsNone)
                    {
                        this.engine.ReregisterOpenFile(new FilePath(item.OldNames[i], renamed.ProjectFullName), renamed);
                    }
                }
            }
        }

        private void SettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            this.engine.UserSettingsChanged();
        }
    }
}
