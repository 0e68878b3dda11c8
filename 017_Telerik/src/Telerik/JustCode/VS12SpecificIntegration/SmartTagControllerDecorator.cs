/*
 * Wraps the C# smart tag controller so that tags are shown only while the smart tags manager
 * reports them enabled. Every tag it is asked to show is recorded in smartTags together with
 * whether it was actually shown. When the enabled setting changes, every recorded tag is
 * dismissed. All access to that map happens under the sync lock. Closing the text view disposes
 * the decorator.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.TextManager.Interop;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS12SpecificIntegration
{
	internal class SmartTagControllerDecorator : SmartTagControllerDecoratorBase, ICSharpSmartTagController
	{
		private readonly ICSharpSmartTagController decoratedSmartTagController;
		private readonly ITextView textView;

		public SmartTagControllerDecorator(ICSharpSmartTagController decoratedSmartTagController, ISmartTagsManager smartTagsManager, ITextView textView)
			: base(smartTagsManager)
		{
			this.decoratedSmartTagController = decoratedSmartTagController;
			this.textView = textView;
			this.textView.Closed += this.TextView_Closed;
		}

		protected override void TextView_Closed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		protected override void SmartTagsManager_SmartTagsEnabledChanged(object sender, SmartTagsEnabledEventArgs e)
		{
			lock (this.sync)
			{
				// ToList copies the entries first because DismissSmartTag removes each key from
				// smartTags; enumerating the live dictionary would fail once it is modified. The
				// nested lock in DismissSmartTag re-enters the same monitor on this thread.
				foreach (var vsSmartTagData in this.smartTags.ToList())
				{
					this.DismissSmartTag(vsSmartTagData.Key);
				}
			}
		}

		public bool TryShowSmartTag(IVsSmartTagData vsSmartTagData)
		{
			lock (this.sync)
			{
				if (this.smartTagsManager.SmartTagsEnabled)
				{
					if (this.decoratedSmartTagController.TryShowSmartTag(vsSmartTagData))
					{
						SmartTagData smartTagData;
						// A tag that was recorded earlier as not shown, while tags were disabled,
						// is flipped to shown rather than added a second time, which would throw
						// on a duplicate key.
						if (this.smartTags.TryGetValue(vsSmartTagData, out smartTagData))
						{
							smartTagData.Shown = true;
						}
						else
						{
							this.smartTags.Add(vsSmartTagData, new SmartTagData(vsSmartTagData, true));
						}

						return true;
					}

					return false;
				}

				// While tags are disabled, the tag is still recorded as not shown, so that a later
				// enabled change dismisses it. The method reports false.
				if (!this.smartTags.ContainsKey(vsSmartTagData))
				{
					this.smartTags.Add(vsSmartTagData, new SmartTagData(vsSmartTagData, false));
				}

				return false;
			}
		}

		public void DismissSmartTag(IVsSmartTagData vsSmartTagData)
		{
			lock (this.sync)
			{
				SmartTagData smartTagData;
				if (this.smartTags.TryGetValue(vsSmartTagData, out smartTagData))
				{
					this.smartTags.Remove(vsSmartTagData);

					// Only shown tags were handed to the wrapped controller, so only those are
					// dismissed through it. Unrecorded or unshown tags get OnDismiss called
					// directly.
					if (smartTagData.Shown)
					{
						this.decoratedSmartTagController.DismissSmartTag(vsSmartTagData);
					}
					else
					{
						vsSmartTagData.OnDismiss();
					}
				}
				else
				{
					vsSmartTagData.OnDismiss();
				}
			}
		}

		public void Shutdown()
		{
		}

		public override void Dispose()
		{
			// The Closed handler is removed before base disposal, so the view no longer references
			// this decorator.
			this.textView.Closed -= this.TextView_Closed;
			base.Dispose();
		}
	}
}
