/*
 * Produces variable names that follow the file's naming policy and do not clash with the variables
 * and parameters gathered at construction. Each request stores its result in Current, and only the
 * overload called with add set to true reserves that name, so later requests avoid it.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Collections.Generic;

	using Telerik.JustCode.CommonLanguageModel;
	using Telerik.JustCode.CommonLanguageModel.Extensions;
	using Telerik.JustCode.Settings;

	internal class UniqueIdentifierNames
	{
		private readonly IConstructLanguage language;

		private readonly NamingPolicy namingPolicy;

		private string current;

		public string Current
		{
			get { return this.current; }
		}

		private readonly List<string> takenNames = new List<string>();

		public UniqueIdentifierNames(IConstructEnumerable<IVariableDeclaration> variables, IConstructEnumerable<IParameter> parameters, FileModel fileModel)
		{
			this.language = variables.Language;
			this.namingPolicy = language.PrimaryNamingPolicyFor<IVariableDeclaration>(fileModel.UserSettings);

			foreach (IVariableDeclaration variable in variables)
			{
				this.takenNames.Add(variable.Identifier.Name);
			}

			foreach (IParameter parameter in parameters)
			{
				this.takenNames.Add(parameter.Identifier.Name);
			}
		}

		public string MakeVariableUniqueInScope(string pattern)
		{
			// Uniqueness is judged by the naming policy against takenNames; this overload never
			// adds to that list, so the names it returns are not reserved.
			this.current = this.namingPolicy.MakeNameUnique(this.language, pattern, this.takenNames);
			return this.current;
		}

		public string MakeVariableUniqueInScope(string pattern, bool add)
		{
			MakeVariableUniqueInScope(pattern);

			if (add)
			{
				this.takenNames.Add(this.current);
			}

			return this.current;
		}
	}
}
