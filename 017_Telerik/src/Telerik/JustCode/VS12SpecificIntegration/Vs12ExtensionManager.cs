/*
 * Reads names of enabled Visual Studio extensions and, separately, the content locations
 * registered for a content type. Both come from the extension manager service. Each method returns
 * an empty list when the service is unavailable, and logs any exception silently instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.VisualStudio.ExtensionManager;
using Microsoft.VisualStudio.Shell;
using Telerik.JustCode.Services;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS12SpecificIntegration
{
	/// <summary>
	/// Manages Visual Studio extensions.
	/// </summary>
	[Export(typeof(VsExtensionManager))]
	public class Vs12ExtensionManager : VsExtensionManager
	{
		/// <summary>
		/// Cached service instance. Because the getter tests for null, a failed lookup is retried
		/// on every access rather than cached.
		/// </summary>
		private IVsExtensionManager vsExtensionManager;
		private IVsExtensionManager VsExtensionManager
		{
			get
			{
				if (this.vsExtensionManager == null)
				{
					this.vsExtensionManager = ServiceProvider.GlobalProvider.GetService(typeof (SVsExtensionManager)) as IVsExtensionManager;
				}

				return this.vsExtensionManager;
			}
		}

		/// <summary>
		/// Returns all extensions.
		/// </summary>
		/// <returns><see cref="IEnumerable{String}"/>.</returns>
		protected override IEnumerable<string> GetExtensions()
		{
			var extensions = new List<string>();
			try
			{
				if (this.VsExtensionManager != null)
				{
					// A null result from the service yields the empty list rather than an
					// exception.
					var installedExtensions = this.VsExtensionManager.GetEnabledExtensions();
                    if (installedExtensions == null)
                    {
                        return extensions;
                    }

					// Keeps only extensions that report an install date. For example, three
					// enabled extensions with one lacking InstalledOn yield two header names.
					var extsensionsSelectable = installedExtensions.Where(e => e.InstalledOn != null);
                    if (extsensionsSelectable == null)
                    {
                        return extensions;
                    }

                    //installed extensions
                    extensions.AddRange(extsensionsSelectable.Select(s => s.Header.Name));
				}
			}
			catch (Exception e)
			{
				Logger.LogSilently(e);
			}

			return extensions;
		}

		/// <summary>
		/// Returns all extensions for specified app content type.
		/// </summary>
		/// <param name="contentTypeName">The name of the content type.</param>
		/// <returns><see cref="IEnumerable{String}"/>.</returns>
		protected override IEnumerable<string> GetExtensions(string contentTypeName)
		{
			var extensions = new List<string>();
			try
			{
				if (this.VsExtensionManager != null)
				{
					// The locations returned for contentTypeName are added exactly as the service
					// gives them.
					extensions.AddRange(this.VsExtensionManager.GetEnabledExtensionContentLocations(contentTypeName));
				}
			}
			catch (Exception e)
			{
				Logger.LogSilently(e);
			}

			return extensions;
		}
	}
}
