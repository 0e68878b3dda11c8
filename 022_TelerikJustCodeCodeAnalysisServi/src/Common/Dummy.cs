using Mono.Cecil;
using Telerik.JustDecompiler.External.Interfaces;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	internal class Dummy
	{
		private IDecompiler decompiler;
		private BaseAssemblyResolver assemblyResolver;

		public Dummy()
		{
		}
	}
}
