/*
 * Pairs a function that picks a grouping key from a source entity with a function that builds the
 * node view model for that group.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.ComponentModel
{
	public class GroupDescriptor
	{
		public GroupDescriptor(Func<SourceEntity, string> groupBy, Func<SourceEntity, NodeViewModel> createFunc)
		{
			this.GroupBy = groupBy;
			this.CreateFunc = createFunc;
		}

		public Func<SourceEntity, string> GroupBy
		{
			get;
			private set;
		}

		public Func<SourceEntity, NodeViewModel> CreateFunc
		{
			get;
			private set;
		}
	}
}
