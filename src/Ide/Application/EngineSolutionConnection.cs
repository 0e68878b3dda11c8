using System;
using System.IO;
using Telerik.JustCode.CodeAnalysisService.Client;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Application
{
    /// <summary>
    /// The IDE's part toward the engine while a solution is open. Made when the solution opens, it tells the
    /// settings service and the engine of the solution, and registers the files open in the editors with the
    /// engine, then those the IDE opens and closes. It is the engine's open-file interface: the text of an open
    /// file is its editor's, its version the one the editor service follows. Each change of the settings reaches
    /// the in-process engine (the remote engine hears the settings service itself). Disposed when the solution
    /// closes, it closes the solution in the engine and the settings service.
    /// </summary>
    internal class EngineSolutionConnection : IOpenFileInterface, IDisposable
    {
        private readonly IToolEngine engine;
        private readonly IEditorService editorService;
        private readonly ISettingsService settingsService;

        public EngineSolutionConnection(IToolEngine engine, IEditorService editorService, ISettingsService settingsService, string solutionFullName)
        {
            this.engine = engine;
            this.editorService = editorService;
            this.settingsService = settingsService;

            settingsService.EngineSolutionOpened(solutionFullName);
            engine.SetOpenFileInterface(this);
            engine.OpenSolution(new EngineSolution(solutionFullName), false, false);
            foreach (FilePath filePath in editorService.GetOpenFilePaths())
            {
                engine.RegisterOpenFile(filePath);
            }

            editorService.FileOpened += this.FileOpened;
            editorService.FileClosed += this.FileClosed;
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

        private void SettingsChanged(object sender, SettingsChangedEventArgs e)
        {
            this.engine.UserSettingsChanged();
        }
    }
}
