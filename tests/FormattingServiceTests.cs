using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Engine;
using Telerik.JustCode.ModuleFactory;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Text formatted through the formatting service of an in-process engine, as the host example and the option
    /// pages do. The derived classes join the "JustCodeConfig" collection: the home and cache folders are process-wide.
    /// </summary>
    public abstract class FormattingServiceTests : IDisposable
    {
        readonly IToolEngine engine;
        readonly IFormattingService formatting;

        static FormattingServiceTests()
        {
            JustCodeConfig.JustCodeHomeDirectory = Path.GetDirectoryName(new Uri(typeof(FormattingServiceTests).Assembly.CodeBase).LocalPath);
            JustCodeConfig.JustCodeMefCacheDirectory = Path.Combine(Path.GetTempPath(), "FormattingServiceTests-MefCache-" + Guid.NewGuid());
        }

        protected FormattingServiceTests()
        {
            this.engine = InProcessEngineServicesFactory.Instance.CreateEngine(this.GetType().Name, null);
            this.formatting = new FormattingService(this.engine);
        }

        public void Dispose()
        {
            this.engine.Shutdown(false, true);
        }

        /// <summary>
        /// The text formatted as the language, with the given settings in place of the user's; LF line ends.
        /// </summary>
        protected string Format(string text, string language, params IUserSettingsObject[] settings)
        {
            var overridden = settings.Where(setting => setting != null).ToList();
            var data = overridden.Count == 0 ? null : new FormatterSettingsData(overridden);
            string result = this.formatting.PreviewFormat(text.Replace("\r\n", "\n"), language, data);
            Assert.NotNull(result);
            return result.Replace("\r\n", "\n");
        }
    }
}
