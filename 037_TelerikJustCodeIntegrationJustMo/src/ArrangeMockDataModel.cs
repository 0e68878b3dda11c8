/*
 * Wraps an ArrangeMockData for binding in the dialog. Each member gets its own MemberDataModel,
 * and the fluent-syntax flag reads and writes straight through to the wrapped data, so edits made
 * in the dialog land in the same object that is later handed back to the engine.
 */
namespace Telerik.JustCode.Integration.JustMock
{
	using System.ComponentModel;

	internal class ArrangeMockDataModel : INotifyPropertyChanged
	{
		private readonly ArrangeMockData data;
		private readonly MemberDataModel[] members;

		public ArrangeMockDataModel(ArrangeMockData data)
		{
			this.data = data;

			this.members = new MemberDataModel[data.Members.Count];

			for (int i = 0; i < data.Members.Count; i++)
			{
				this.members[i] = new MemberDataModel(data.Members[i]);
			}
		}

		public MemberDataModel[] Members
		{
			get { return this.members; }
		}

		public bool UseFluentSyntax
		{
			get
			{
				return this.data.UseFluentSyntax;
			}

			set
			{
				// Notifies only on a real change, so setting the current value again raises
				// nothing.
				if (value != this.data.UseFluentSyntax)
				{
					this.data.UseFluentSyntax = value;
					OnPropertyChanged("UseFluentSyntax");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
