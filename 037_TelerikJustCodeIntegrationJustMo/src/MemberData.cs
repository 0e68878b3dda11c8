/*
 * Serializable record of one member offered in the arrange dialog. The constructor copies the
 * identifying values and builds a SourceEntity from the declaration's accessibility; the dialog
 * model exposes that entity as the row icon.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.Runtime.Serialization;

	using Telerik.JustCode.CommonLanguageModel;
	using Telerik.JustCode.CommonLanguageModel.Data;

	[DataContract]
	public class MemberData
	{
		public MemberData(IMemberDeclaration declaration, string fullName, IClassType classType, int classDepth, int dataIndex, Kind kind)
		{
			this.ClassTypeFullName = ((IType)classType).FullName;
			this.ClassDepth = classDepth;
			this.DataIndex = dataIndex;
			this.FullName = fullName;
			this.MemeberKind = kind;

			// Both property kinds, getter and setter, map to a Property entity; only Method maps
			// to Method.
			this.SourceEntity = new SourceEntity()
			{
				Name = this.FullName,
				Kind = this.MemeberKind == MemberData.Kind.Method ? SourceEntityKind.Method : SourceEntityKind.Property,
				IsPublic = declaration.IsPublic(),
				IsProtected = declaration.IsProtected(),
				IsPrivate = declaration.IsPrivate(),
				IsInternal = declaration.IsInternal()
			};
		}

		[DataMember]
		public string ClassTypeFullName { get; set; }

		[DataMember]
		public int ClassDepth { get; set; }

		[DataMember]
		public int DataIndex { get; set; }

		[DataMember]
		public string FullName { get; set; }

		/// <summary>
		/// The constructor does not set this, so every member starts unchecked until the user
		/// arranges it.
		/// </summary>
		[DataMember]
		public bool ShouldArrange { get; set; }

		[DataMember]
		public SourceEntity SourceEntity { get; set; }

		[DataMember]
		public Kind MemeberKind { get; set; }

		public enum Kind
		{
			Method,
			PropertySetter,
			PropertyGetter
		}
	}
}
