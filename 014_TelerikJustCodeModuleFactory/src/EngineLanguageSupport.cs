/*
 * Declares the engine's language support as a MEF export. It hands the base class one instance of
 * each supported file language: C#, VB, XAML, JavaScript, HTML, CSS, Less, Razor, ASP, ASHX,
 * web.config, XML, DTD, metadata and resx.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Abstraction;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.LanguageFrontend.Ashx;
using Telerik.JustCode.LanguageFrontend.Asp;
using Telerik.JustCode.LanguageFrontend.CSharp;
using Telerik.JustCode.LanguageFrontend.Css;
using Telerik.JustCode.LanguageFrontend.Dotnet;
using Telerik.JustCode.LanguageFrontend.Dtd;
using Telerik.JustCode.LanguageFrontend.Html;
using Telerik.JustCode.LanguageFrontend.JavaScript;
using Telerik.JustCode.LanguageFrontend.Less;
using Telerik.JustCode.LanguageFrontend.Razor;
using Telerik.JustCode.LanguageFrontend.Resx;
using Telerik.JustCode.LanguageFrontend.VisualBasic;
using Telerik.JustCode.LanguageFrontend.WebConfig;
using Telerik.JustCode.LanguageFrontend.Xaml;
using Telerik.JustCode.LanguageFrontend.Xml;

namespace Telerik.JustCode.ModuleFactory
{
	/// <summary>
	/// The PartMetadata pair is attached to the part as given. The export lets a container holding
	/// this assembly supply IEngineLanguageSupport through the parameterless constructor.
	/// </summary>
	[PartMetadata("JustCodeCreationTimeMetadata", 1)]
	[Export(typeof(IEngineLanguageSupport))]
	public sealed class EngineLanguageSupport : CLMEngineLanguageSupport
	{
		public EngineLanguageSupport()
			: base(GetFileLanguages()) { }

		/// <summary>
		/// Static, because the array must exist before the base constructor runs. Every language is
		/// built with a null argument, and a new array is created per instance.
		/// </summary>
		private static IFileLanguage[] GetFileLanguages()
		{
			return new IFileLanguage[]
			       	{
			       		new CSFileLanguage(null),
						new VBFileLanguage(null),
			       		new XamlFileLanguage(null),
			       		new JavaScriptFileLanguage(null),
						new HtmlFileLanguage(null),
						new CssFileLanguage(null),
						new LessFileLanguage(null),
						new RazorFileLanguage(null),
						new AspFileLanguage(null),
						new AshxFileLanguage(null),
						new WebConfigFileLanguage(null),
						new XmlFileLanguage(null),
						new DtdFileLanguage(null),
						new MetadataFileLanguage(null),
						new ResxFileLanguage(null)
			       	};
		}
	}
}
