/*
 * Supplies the display names of the grouping choices, and builds a dictionary that maps each name
 * to an ordered list of group descriptions. Each description turns a result node into a group node
 * view model, labeled with the namespace, type full name, type name, member, file path or project.
 * Each list runs from the outer level to the inner one, so Namespace, Type and Member nests
 * members inside types inside namespaces. Every group node receives the same properties object,
 * and the view model's expand and collapse commands change it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Documents;
using Telerik.JustCode.ComponentModel.Collections;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.ComponentModel
{
    public static class GroupDescriptorsNames
    {
        /// <summary>
        /// These strings are the keys of the dictionary built by GetDefaultGroupDescriptions, and
        /// ApplyGroupDescriptor matches against them.
        /// </summary>
        public static string None
        {
            get
            {
                return "None";
            }
        }

		public static string Type
        {
            get
            {
                return "Type";
            }
        }

        public static string TypeMember
        {
			get
			{
				return "Type and Member";
			}
        }

        public static string Namespace
        {
            get
            {
                return "Namespace";
            }
        }

        public static string NamespaceType
        {
            get
            {
                return "Namespace and Type";
            }
        }

        public static string NamespaceTypeMember
        {
			get
			{
				return "Namespace, Type and Member";
			}
        }

		public static string File
		{
			get
			{
				return "File";
			} 
		}

		public static string ProjectFile
		{
			get
			{
				return "Project and File";
			}
		}

		public static string ProjectType
		{
			get
			{
				return "Project and Type";
			}
		}

		public static string ProjectNamespace
		{
			get
			{
				return "Project and Namespace";
			}
		}

		static FindResultsGroupNodeViewModel GetModelByDisplayName(FindResultsGroupNodeViewModel model)
		{
			// Returns the model only when it has a display name, so results with an empty label
			// fall under a null group name instead of a blank group.
			if (!string.IsNullOrEmpty(model.DisplayName))
			{
				return model;
			}
			return null;
		}

		/// <summary>
		/// Gets the default group descriptions.
		/// </summary>
		public static Dictionary<string, List<global::System.ComponentModel.GroupDescription>> GetDefaultGroupDescriptions(
			FindResultsGroupProperties groupProperties)
		{
			// Only this selector tolerates a null node; every selector returns an empty string
			// when the entity lacks that part.
			Func<SourceEntityNode, string> getNamespace = (node) => node == null || node.SourceEntity.ClassTypeEntity == null ||
				                                                node.SourceEntity.ClassTypeEntity.ContainerName == null
					                                                ? string.Empty
					                                                : node.SourceEntity.ClassTypeEntity.ContainerName;

			// Keys by FullName, while getType below keys by Name.
			Func<SourceEntityNode, string> getNamespaceAndType = (node) => node.SourceEntity.ClassTypeEntity == null
				                                                               ? string.Empty
				                                                               : node.SourceEntity.ClassTypeEntity.FullName;

			Func<SourceEntityNode, string> getType = (node) => node.SourceEntity.ClassTypeEntity == null ? string.Empty : node.SourceEntity.ClassTypeEntity.Name;

			Func<SourceEntityNode, string> getMember = (node) => node.SourceEntity.MemberEntity == null ? string.Empty : node.SourceEntity.MemberEntity.Name;

			Func<SourceEntityNode, string> getFile = (node) =>
			{
				var fp = node.SourceEntity.Filepath;
				// A null path yields an empty string, and so a null group.
				if (fp.Path != null)
				{
					return node.SourceEntity.Filepath.Path;
				}
				return String.Empty;
			};

			Func<SourceEntityNode, string> getProject = (node) => (node.SourceEntity.Project == null ? String.Empty : node.SourceEntity.Project);

		    // Groups by the type's full name; used for the Type entry and under Project.
		    var typeGroupProperty = new LambdaGroupDescription<SourceEntityNode>(x => GetModelByDisplayName(
		        new FindResultsGroupNodeViewModel(getNamespaceAndType(x), x.SourceEntity.ClassTypeEntity, groupProperties)));

            // Groups by the short type name; used as the type level under Namespace and as the
            // outer level of TypeMember.
            var memberGroupProperty = new LambdaGroupDescription<SourceEntityNode>(x => GetModelByDisplayName(
                new FindResultsGroupNodeViewModel(getType(x), x.SourceEntity.ClassTypeEntity, groupProperties)));

            var simpleNodeGroupProperty = new LambdaGroupDescription<SourceEntityNode>(x => GetModelByDisplayName(
                new FindResultsGroupNodeViewModel(getMember(x), x.SourceEntity.MemberEntity, groupProperties)));

		    // Namespace groups have no entity of their own, so each one gets a fresh SourceEntity
		    // that carries only its Kind; project and file groups below do the same.
		    var namespaceGroupProperty = new LambdaGroupDescription<SourceEntityNode>(x =>
		    {
			    return GetModelByDisplayName(
				    new FindResultsGroupNodeViewModel(getNamespace(x), new SourceEntity
				    {
					    Kind = SourceEntityKind.Namespace
				    }, groupProperties));
		    });

		    var projectGroupProperty = new LambdaGroupDescription<SourceEntityNode>(x =>
		    {
			    return GetModelByDisplayName(new FindResultsGroupNodeViewModel(getProject(x), new SourceEntity
			    {
				    Kind = SourceEntityKind.Project
			    }, groupProperties));
		    });

			var fileProperty = new LambdaGroupDescription<SourceEntityNode>(x =>
			{
				return GetModelByDisplayName(new FindResultsGroupNodeViewModel(getFile(x), new SourceEntity
				{
					Kind = SourceEntityKind.Project
				}, groupProperties));
			});

			// Each call builds a new dictionary and new descriptions, and entries reuse the same
			// description instances as levels. For example, NamespaceType places short-type-name
			// groups inside namespace groups.
			return new Dictionary<string, List<GroupDescription>>
				   {
					   {None, new List<GroupDescription>()},
					   {Type, new List<GroupDescription> {typeGroupProperty}},
					   {TypeMember, new List<GroupDescription> {memberGroupProperty, simpleNodeGroupProperty}},
					   {Namespace, new List<GroupDescription> {namespaceGroupProperty}},
					   {NamespaceType, new List<GroupDescription> {namespaceGroupProperty, memberGroupProperty}},
					   {NamespaceTypeMember, new List<GroupDescription> {namespaceGroupProperty, memberGroupProperty, simpleNodeGroupProperty}},
					   {File, new List<GroupDescription> {fileProperty }},
					   {ProjectFile, new List<GroupDescription> {projectGroupProperty, fileProperty}},
					   {ProjectType, new List<GroupDescription> {projectGroupProperty, typeGroupProperty}},
					   {ProjectNamespace,  new List<GroupDescription> {projectGroupProperty, namespaceGroupProperty}}
				   };
		}
	}
}
