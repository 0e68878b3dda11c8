/*
 * Tells CodeLens, through a MEF export named by IndicatorName, which code elements get a
 * cyclomatic complexity indicator. Only methods with a real body qualify, and properties whose
 * first accessor has a real body; everything else is refused, including descriptors that are not
 * code element descriptors.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.CodeSense;
using Microsoft.VisualStudio.CodeSense.Roslyn;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Utilities;
using System.Linq;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Telerik.JustCode.VS12UltimateSpecificIntegration
{
    /// <summary>
    /// Provides CyclomaticComplexityDataPoint object.
    /// </summary>
    [Export(typeof(ICodeLensDataPointProvider))]
    [LocalizedName(typeof(CyclomaticComplexityResources), "JcCyclomaticComplexityName")]
    [Name(CyclomaticComplexityDataPointProvider.IndicatorName)]
    [CodeLensOptionBehavior(false, false)]
    [PriorityAttribute(202)]
    public class CyclomaticComplexityDataPointProvider : ICodeLensDataPointProvider
    {
        /// <summary>
        /// Encoded indicator name.
        /// </summary>
        public const string IndicatorName = "JcCyclomaticComplexity";

        [Import(typeof(SVsServiceProvider))]
        private IServiceProvider serviceProvider;

        /// <summary>
        /// Indicates whether provider is able to create data point for specified descriptor.
        /// </summary>
        /// <param name="descriptor">Specified descriptor.</param>
        /// <returns>True if provider is able to create data point, otherwise false.</returns>
        public bool CanCreateDataPoint(ICodeLensDescriptor descriptor)
        {
            // Other descriptor types carry no syntax node to inspect, so they are refused.
            var codeElementDesriptor = descriptor as ICodeElementDescriptor;

            if (codeElementDesriptor == null)
            {
                return false;
            }

            var kind = codeElementDesriptor.Kind;
            // BaseMethodDeclarationSyntax also covers constructors, destructors and operators;
            // abstract, extern and interface members have no Body and are refused, as is a body
            // the parser marked missing.
            if (kind == SyntaxNodeKind.MethodDeclaration)
            {
                var methodDeclaration = codeElementDesriptor.SyntaxNode as BaseMethodDeclarationSyntax;
                return methodDeclaration != null && methodDeclaration.Body != null && !methodDeclaration.Body.IsMissing;
            }

            // For properties, only the first accessor in source order is checked; an auto-property
            // such as int X { get; set; } has a null accessor body and gets no indicator.
            if (kind == SyntaxNodeKind.Property)
            {
                var propertyDeclaration = codeElementDesriptor.SyntaxNode as BasePropertyDeclarationSyntax;

                if (propertyDeclaration == null
                    || propertyDeclaration.AccessorList == null
                    || propertyDeclaration.AccessorList.IsMissing
                    || propertyDeclaration.AccessorList.Accessors == null)
                {
                    return false;
                }

                var getter = propertyDeclaration.AccessorList.Accessors.FirstOrDefault();
                return getter != null && getter.Body != null && !getter.Body.IsMissing;
            }
           
            return false;
        }
    }
}
