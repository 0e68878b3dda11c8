using System;
using System.IO;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;

namespace Host
{
    /// <summary>
    /// Plays the IDE's part toward the engine: creates the engine through the in-process factory, opens
    /// the folder as the solution, opens the file in its "editor", has the file's text formatted by the
    /// formatting service and prints the result.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The editor: it holds the text of the open file, which the engine reads instead of the disk.
        /// </summary>
        class Editor : IOpenFileInterface
        {
            public FilePath Path;
            public string Text;

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = path.Equals(this.Path) ? this.Text : File.ReadAllText(path.Path);
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }
        }

        public static int Main(string[] args)
        {
            if (args.Length != 2 || !Directory.Exists(args[0]) || !File.Exists(args[1]))
            {
                Console.Error.WriteLine("Usage: Host.exe <folder> <file>");
                return 2;
            }

            // The file's language, as the engine decides it: the file language that owns the file's name.
            IFileLanguage language = new EngineLanguageSupport().GetFileLanguage(new FilePath(Path.GetFullPath(args[1])));
            if (language == null)
            {
                Console.Error.WriteLine("No file language of the engine owns " + args[1] + ".");
                return 2;
            }

            var editor = new Editor { Path = new FilePath(Path.GetFullPath(args[1])), Text = File.ReadAllText(args[1]) };

            IToolEngine engine = InProcessEngineServicesFactory.Instance.CreateEngine("Host", null);
            try
            {
                engine.SetOpenFileInterface(editor);
                engine.OpenSolution(new EngineSolution(Path.GetFullPath(args[0])), false, false);
                engine.RegisterOpenFile(editor.Path);

                IFormattingService formatting = new FormattingService(engine);
                string formatted = formatting.PreviewFormat(editor.Text, language.GetNameString(), null);
                if (formatted == null)
                {
                    Console.Error.WriteLine("The engine did not format the file.");
                    return 1;
                }

                Console.Write(formatted);
                return 0;
            }
            finally
            {
                engine.Shutdown(false, true);
            }
        }
    }
}
