/*
 * Holds the name of a quick fix together with its index; both are set once, in the constructor.
 */
namespace Telerik.JustCode.QuickFixesUI
{
	public class QuickFixInfo
	{
		public string Name { get; private set; }

		public int FixIndex { get; private set; }

		public QuickFixInfo(string name, int fixIndex)
		{
			this.Name = name;
			this.FixIndex = fixIndex;
		}
	}
}
