using System.Runtime.Serialization;
using System;

namespace Telerik.JustCode.CodeNavigation.Data
{
	/// <summary>
	/// Contains the references to the source entity and pattern.
	/// </summary>
	[DataContract]
	public class ToDoData
	{
		/// <summary>
		/// Contains the identifier of the item pattern.
		/// </summary>
		[DataMember]
		public Guid ItemPatternID { get; set; }

		/// <summary>
		/// Contains the a reference to the source entity.
		/// </summary>
		[DataMember]
		public ToDoSourceEntity Entity { get; set; }
	}
}
