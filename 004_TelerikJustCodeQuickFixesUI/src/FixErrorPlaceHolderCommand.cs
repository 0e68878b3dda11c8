/*
 * Provides fifty numbered slot commands, Fix 0 to Fix 49, that map onto whatever quick fixes the
 * QuickFixesUI service offers at the moment. In CanExecute each slot asks the service whether its
 * number has a fix and takes its caption from the reply. On execute it applies the fix with its
 * own number.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Icons;

namespace Telerik.JustCode.QuickFixesUI
{
	public class FixErrorPlaceHolderCommand : JustCodeCommand
	{
		/// <summary>
		/// Built once in the static constructor and exported, so the host sees all fifty slots as
		/// one collection.
		/// </summary>
		[Export(typeof(JustCodeCommandCollection))]
		public static JustCodeCommandCollection FixErrorPlaceHolderCommands;

		private readonly string identifier;

		/// <summary>
		/// Starts as "Fix N" but is overwritten through the out parameter of QueryFixStatus on
		/// every CanExecute call that finds the service.
		/// </summary>
		private string text;

		static FixErrorPlaceHolderCommand()
		{
			FixErrorPlaceHolderCommand.FixErrorPlaceHolderCommands = new JustCodeCommandCollection(50);
			for (int i = 0; i < 50; i++)
			{
				FixErrorPlaceHolderCommand.FixErrorPlaceHolderCommands.Add(new FixErrorPlaceHolderCommand(i));
			}
		}

		public FixErrorPlaceHolderCommand(int fixNumber)
		{
			this.FixNumber = fixNumber;
			this.identifier = "Fix_" + fixNumber;
			this.text = "Fix " + fixNumber;
		}

		public int FixNumber { get; private set; }

		public override CommandKeyMappingWindowSection KeyMappingWindowSection
		{
			get
			{
				return CommandKeyMappingWindowSection.TextEditor;
			}
		}

		public override string Identifier
		{
			get
			{
				return this.identifier;
			}
		}

		public override string Text
		{
			get
			{
				return this.text;
			}
		}

		public override Image Icon
		{
			get
			{
				return JustCodeIcons.LoadIcon("fix.png");
			}
		}

		public override bool IsVSCommand
		{
			get
			{
				return false;
			}
		}

		public override IEnumerable<JustCodeCommandMenuEntry> DynamicMenuEntryLocations
		{
			get
			{
				// The slot number is the last argument. Slot 3, for example, is listed with value
				// 3 under the same 100 that every other slot uses.
				yield return new JustCodeCommandMenuEntry(QuickFixesVisualAidMenu.Instance, 100, this.FixNumber);
			}
		}

		public override bool CanExecute(IJustCodeServiceContainer serviceContainer)
		{
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			return service != null && service.QueryFixStatus(this.FixNumber, out this.text);
		}

		protected override void TrackFeature(Services.BusinessIntelligence.AnalyticsTracker analyticsTracker, Services.BusinessIntelligence.UiOrigin uiOrigin)
		{
		}

		protected override void OnExecute(IJustCodeServiceContainer serviceContainer)
		{
			QuickFixesUI service = serviceContainer.GetService<QuickFixesUI>();
			if (service != null)
			{
				service.ApplyFix(this.FixNumber);
			}
		}

		public override bool ShouldShowVisualAidTag(IJustCodeServiceContainer serviceContainer)
		{
			return true;
		}
	}
}
