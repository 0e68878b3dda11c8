using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.CSharp.Services.Language.Features.SmartTags;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS12SpecificIntegration
{
	/// <summary>
	/// Listens for creating of WPF text view in order to intercept and decorate SmartTagsController service if there is such
	/// </summary>
	[ContentType("text")]
	[TextViewRole(PredefinedTextViewRoles.Document)]
	[Export(typeof(IWpfTextViewCreationListener))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public sealed class WPFTextViewCreationListener : IWpfTextViewCreationListener
	{
		/// <summary>
		/// Gets or sets the smart tags manager.
		/// </summary>
		/// <value>
		/// The smart tags manager.
		/// </value>
		[Import]
		internal ISmartTagsManager SmartTagsManager { get; set; }

		/// <summary>
		/// TextView is created.
		/// </summary>
		/// <param name="textView">The text view.</param>
		void IWpfTextViewCreationListener.TextViewCreated(IWpfTextView textView)
		{
			try
			{
				if (!this.TryDecorateCSharpSmartTagController(textView))
				{
					//we are too early, the decoration cannot be done synchronously
					textView.GotAggregateFocus -= TextView_GotAggregateFocus;
					textView.GotAggregateFocus += TextView_GotAggregateFocus;

					//when the file is closed the controller can be null so we register for this event as well
					textView.Closed -= TextView_Closed;
					textView.Closed += TextView_Closed;
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		/// <summary>
		/// Handles the Closed event of the TextView control.
		/// </summary>
		private void TextView_Closed(object sender, EventArgs e)
		{
			var textView = sender as ITextView;
			if (textView != null)
			{
				textView.GotAggregateFocus -= TextView_GotAggregateFocus;
				textView.Closed -= TextView_Closed;
			}
		}

		private void TextView_GotAggregateFocus(object sender, EventArgs e)
		{
			var textView = sender as ITextView;
			if (textView != null && this.TryDecorateCSharpSmartTagController(textView))
			{
				textView.GotAggregateFocus -= TextView_GotAggregateFocus;
				textView.Closed -= TextView_Closed;
			}
		}

		/// <summary>
		/// Tries to replace the C# SmartTagController service of the text view with a decorator.
		/// </summary>
		/// <param name="textView">The text view.</param>
		private bool TryDecorateCSharpSmartTagController(ITextView textView)
		{
			var key = typeof(ICSharpSmartTagController);
			ICSharpSmartTagController controller;
			if (textView.Properties.TryGetProperty(key, out controller))
			{
				if (!(controller is SmartTagControllerDecorator))
				{
					var decorator = new SmartTagControllerDecorator(controller, this.SmartTagsManager, textView);
					textView.Properties.RemoveProperty(key);
					textView.Properties.AddProperty(key, decorator);

					textView.Properties.AddProperty(typeof(SmartTagControllerDecorator), decorator);
				}

				return true;
			}

			return false;
		}
	}
}
