/*
 * Lazily created single instance of the quick-fixes submenu, exported for composition and placed
 * under the main visual aid menu. The long caption FIX serves as its header and identifier, and
 * the short caption comes from the second static string.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.VisualAids;

namespace Telerik.JustCode.QuickFixesUI
{
	public class QuickFixesVisualAidMenu : DynamicSubMenu
	{
		public static readonly string ShortMenuHeaderCaption = "F";

		public static readonly string LongMenuHeaderCaption = "FIX";

		private static QuickFixesVisualAidMenu instance;

		[Export(typeof(DynamicSubMenu))]
		public static QuickFixesVisualAidMenu Instance
		{
			get
			{
				// The background colour is set only here, on first access, so every later read
				// returns the same object with the same colour.
				if (QuickFixesVisualAidMenu.instance == null)
				{
					QuickFixesVisualAidMenu instance = new QuickFixesVisualAidMenu();
					instance.Background = (Color)ColorConverter.ConvertFromString("#FFCD5C5C");
					QuickFixesVisualAidMenu.instance = instance;
				}
				return QuickFixesVisualAidMenu.instance;
			}
		}

		private QuickFixesVisualAidMenu() : base(QuickFixesVisualAidMenu.LongMenuHeaderCaption, QuickFixesVisualAidMenu.ShortMenuHeaderCaption, QuickFixesVisualAidMenu.LongMenuHeaderCaption, VisualAidMenu.Instance, new DynamicMenuEntryLocation(100, 100))
		{
		}
	}
}
