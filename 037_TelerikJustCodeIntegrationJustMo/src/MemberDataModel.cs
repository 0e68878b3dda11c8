/*
 * Binds one MemberData to a grid row. ShouldArrange reads and writes the underlying record and
 * raises change notices. The Type column shows a TypeDescription that displays the declaring class
 * name but compares, equates and hashes by class depth.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System;
	using System.ComponentModel;

	using Telerik.JustCode.CommonLanguageModel.Data;

	internal class MemberDataModel : INotifyPropertyChanged
	{
		private readonly MemberData data;

		public MemberDataModel(MemberData data)
		{
			this.data = data;
			// ClassDepth becomes the index, so sorting or grouping the Type column goes by depth
			// rather than by name.
			this.typeDescription = new TypeDescription(data.ClassDepth, data.ClassTypeFullName);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public SourceEntity Icon { get { return this.data.SourceEntity; } }

		public bool ShouldArrange
		{
			get
			{
				return this.data.ShouldArrange;
			}
			
			set
			{
				if (value != this.data.ShouldArrange)
				{
					this.data.ShouldArrange = value;
					OnPropertyChanged("ShouldArrange");
				}
			}
		}

		public string FullName { get { return this.data.FullName; } }

		private readonly TypeDescription typeDescription;

		public TypeDescription Description
		{
			get { return this.typeDescription; }
		}

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		public class TypeDescription : IComparable<TypeDescription>
		{
			public int Index { get; private set; }

			public string DisplayName { get; private set; }

			public TypeDescription(int index, string displayName)
			{
				Index = index;
				DisplayName = displayName;
			}

			public int CompareTo(TypeDescription other)
			{
				// The sign of the difference gives the order: depths 1 and 3 give -2, so depth 1
				// sorts first.
				return this.Index - other.Index;
			}

			public override bool Equals(object obj)
			{
				if (obj is TypeDescription)
				{
					return this.Index == ((TypeDescription)obj).Index;
				}

				// For any object that is not a TypeDescription, this falls back to reference
				// equality.
				return base.Equals(obj);
			}

			public override int GetHashCode()
			{
				return this.Index;
			}

			public override string ToString()
			{
				return DisplayName;
			}
		}
	}

}
