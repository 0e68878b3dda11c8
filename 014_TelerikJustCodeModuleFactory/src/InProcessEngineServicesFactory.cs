/*
 * Creates in-process engines that share one module factory and one metadata reader. Instance
 * lazily creates a shared factory. CreateEngine builds a CLMEngine from the current ModuleFactory
 * and a name, wraps it in InProcessEngine, and attaches the settings service when one is given.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel.Engine;
using Telerik.JustCode.Engine;
using Telerik.JustCode.Logging;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.ModuleFactory
{
	public class InProcessEngineServicesFactory : IEngineServicesFactory
	{
		private static InProcessEngineServicesFactory instance;
		
		/// <summary>
		/// Built on first access. The public constructor still allows further independent
		/// factories.
		/// </summary>
		public static InProcessEngineServicesFactory Instance
		{
			get
			{
				if (instance == null) {
					instance = new InProcessEngineServicesFactory();
				}

				return instance;
			}
		}
		
		private readonly EngineMetadataReader metadataReader = new EngineMetadataReader();
		
		public InProcessEngineServicesFactory()
		{
			ModuleFactory = new JustCodeEngineModuleFactory();
			metadataReader = new EngineMetadataReader();
		}

		/// <summary>
		/// Each engine receives this factory when it is created. Replacing the property affects
		/// only engines created afterwards.
		/// </summary>
		public IEngineModuleFactory ModuleFactory { get; set; }

		public IMetadataReader MetadataReader
		{
			get { return metadataReader; }
		}

		/// <summary>
		/// Forwards the list to whatever ModuleFactory is current at the time of the call.
		/// </summary>
		public void SetJustCodeExtensionModules(List<string> justCodeExtensionModules)
		{
			ModuleFactory.SetExtensionModules(justCodeExtensionModules);
		}

		public IToolEngine CreateEngine(string name, ISettingsService settingsService)
		{
			var engine = new CLMEngine(ModuleFactory, name);
			var inProcessEngine = new InProcessEngine(engine);
			
			// A null service leaves the engine's settings provider unset rather than passing null.
			if (settingsService != null) {
				inProcessEngine.SetSettingsProvider(settingsService);
			}

			return inProcessEngine;
		}
	}
}
