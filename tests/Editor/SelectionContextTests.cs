using System;
using System.Collections.Generic;
using System.IO;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Xunit;

namespace Tests.Editor
{
    /// <summary>
    /// The engine describes the editor selection it is asked about, and the IDE side's context handler tells its
    /// listeners (the typing assistance picks its language by it).
    /// </summary>
    [Collection("JustCodeConfig")]
    public class SelectionContextTests : IDisposable
    {
        class Editor : IOpenFileInterface, IEngineDataHandler<IEngineData>
        {
            public readonly Dictionary<FilePath, string> Texts = new Dictionary<FilePath, string>();
            public readonly SelectionContextCommandAvailabilityHandler Context = new SelectionContextCommandAvailabilityHandler();

            public void FillSnapshot(FilePath path, out string content, out long version)
            {
                content = this.Texts[path];
                version = 1;
            }

            public long GetVersion(FilePath path)
            {
                return 1;
            }

            public void HandleData(IEngineData data, Action<IContinuableEngineData> continueInEngine)
            {
                var context = data as SelectionContextCommandAvailability;
                if (context != null)
                {
                    this.Context.HandleData(context, continueInEngine);
                }
            }
        }

        readonly string folder = Path.Combine(Path.GetTempPath(), "SelectionContextTests-" + Guid.NewGuid());
        readonly Editor editor = new Editor();
        readonly IToolEngine engine;

        static SelectionContextTests()
        {
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(SelectionContextTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "SelectionContextTests-MefCache-" + Guid.NewGuid());
        }

        public SelectionContextTests()
        {
            Directory.CreateDirectory(this.folder);
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine("SelectionContextTests", null);
            this.engine.SetOpenFileInterface(this.editor);
            this.engine.SetDataHandler(this.editor);
        }

        public void Dispose()
        {
            this.engine.Shutdown(false, true);
        }

        [Fact]
        public void TheEngineNamesTheLanguageOfTheSelectedFileToTheContextListeners()
        {
            var languages = new List<string>();
            this.editor.Context.ContextChanged += (s, e) => languages.Add(e.NewContext.LanguageName);
            FilePath cs = this.Open("a.cs", "class A { }"), less = this.Open("b.less", "@c: red;");
            this.engine.OpenSolution(new EngineSolution(this.folder), false, false);

            this.engine.RequestContext(new SelectionContext(cs, new CodeSpan(1, 3, 1, 3)));
            this.engine.RequestContext(new SelectionContext(less, new CodeSpan(1, 2, 1, 2)));
            this.engine.PerformCommandAndWait("ExpandSelection", new SelectionContext(), null);

            Assert.Equal(new[] { "C#", "LESS" }, languages);
        }

        FilePath Open(string name, string text)
        {
            string path = Path.Combine(this.folder, name);
            File.WriteAllText(path, text);
            var filePath = new FilePath(path);
            this.editor.Texts[filePath] = text;
            this.engine.RegisterOpenFile(filePath);
            return filePath;
        }
    }
}
