/*
 * Checks GroupingCollection, which arranges entities into a tree of NodeViewModel nodes, first by
 * project and then by type name, with leaves sorted alphabetically. The test builds the tree, then
 * narrows it with the default type-name filter, and finally adds and removes items while the
 * filter is active. Tree renders the nodes as text so a whole tree can be compared in one
 * assertion. Entity and TypeName build and describe the sample entities.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.ComponentModel;
using Xunit;

namespace Tests.IdeCommands
{
    public class ResultGroupingTests
    {
        [Fact]
        public void ResultsAreGroupedByLevelWithEmptyGroupsLiftedAndTheFilterNarrowsThem()
        {
            var save = Entity("Save", "App", "UserService", 3);
            var load = Entity("Load", "App", "UserService", 8);
            var main = Entity("Main", "App", "Program", 1);
            var helper = Entity("Helper", "Lib", null, 2);
            var grouping = new GroupingCollection(e => new NodeViewModel(e.Name)) { SortAlphabetically = true };
            grouping.AddRange(new[] { save, load, main, helper });

            // The grouping is set after the items were added, and the tree shown below already
            // reflects it.
            grouping.GroupDescriptors = new List<GroupDescriptor>
            {
                new GroupDescriptor(e => e.Project, e => new NodeViewModel(e.Project)),
                new GroupDescriptor(TypeName, e => new NodeViewModel(TypeName(e))),
            };

            // Helper has no type, so TypeName gives an empty string. Its node sits directly under
            // Lib, with no empty type group in between.
            Assert.Equal("App(Program(Main) UserService(Load Save)) Lib(Helper)", Tree(grouping.Nodes));
            Assert.Equal(3, grouping.Nodes[0].LeavesCount);
            Assert.Equal(4, grouping.VisibleItemsCount);
            Assert.False(grouping.IsFiltered);

            var byType = EntityFilters.GetDefaultFilters()[EntityFilters.TypeName];
            // Lowercase "us" does not match Save, whose type is UserService, while "US" below
            // keeps both UserService entries.
            Assert.False(byType("us", save));
            grouping.Filter = e => byType("US", e);

            Assert.Equal("App(UserService(Load Save))", Tree(grouping.Nodes));
            Assert.Equal(2, grouping.VisibleItemsCount);
            Assert.True(grouping.IsFiltered);

            // Items added while the filter is active are filtered too: Delete joins UserService,
            // while Run, whose type is Runner, stays hidden.
            grouping.AddRange(new[] { Entity("Delete", "App", "UserService", 12), Entity("Run", "Lib", "Runner", 5) });
            Assert.Equal("App(UserService(Delete Load Save))", Tree(grouping.Nodes));
            Assert.Equal(3, grouping.VisibleItemsCount);

            grouping.RemoveRange(new[] { save });
            Assert.Equal("App(UserService(Delete Load))", Tree(grouping.Nodes));
        }

        static string TypeName(SourceEntity entity)
        {
            // Entities with no class give an empty string, which is the empty group that gets
            // lifted.
            return entity.ClassTypeEntity == null ? string.Empty : entity.ClassTypeEntity.Name;
        }

        static SourceEntity Entity(string name, string project, string type, int line)
        {
            return new SourceEntity
            {
                Name = name,
                Project = project,
                ClassTypeEntity = type == null ? null : new SourceEntity { Name = type },
                Filepath = new FilePath(@"C:\sln\" + project + @"\" + (type ?? name) + ".cs", @"C:\sln\" + project + @"\" + project + ".csproj"),
                IdentifierSpan = new CodeSpan(line, 5, line, 5 + name.Length),
            };
        }

        static string Tree(IEnumerable<NodeViewModel> nodes)
        {
            // Leaves show only their text. A node with children shows its text followed by its
            // children in parentheses, and siblings are separated by spaces.
            return string.Join(" ", nodes.Select(n => n.Children.Count == 0 ? n.DisplayText : n.DisplayText + "(" + Tree(n.Children) + ")"));
        }
    }
}
