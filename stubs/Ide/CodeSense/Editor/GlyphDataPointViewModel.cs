// Stand-in for the IDE 2013 code-lens API, which the IDE SDK 17.x no longer ships: the view model of an indicator
// that the IDE shows beside a member. Its data is its data point's.
using System;
using System.ComponentModel;

namespace Microsoft.VisualStudio.CodeSense.Editor
{
    public abstract class GlyphDataPointViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly ICodeLensDataPoint dataPoint;
        private string descriptor;
        private bool hasDetails;

        protected GlyphDataPointViewModel(ICodeLensDataPoint dataPoint)
        {
            this.dataPoint = dataPoint;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Data
        {
            get { return this.dataPoint.GetDataAsync().GetAwaiter().GetResult(); }
        }

        public bool? HasData
        {
            get { return this.Data != null; }
        }

        public string Descriptor
        {
            get { return this.descriptor; }
            set { this.descriptor = value; this.RaisePropertyChanged("Descriptor"); }
        }

        public bool HasDetails
        {
            get { return this.hasDetails; }
            set { this.hasDetails = value; this.RaisePropertyChanged("HasDetails"); }
        }

        public virtual string AdditionalInformation
        {
            get { return null; }
        }

        protected bool IsDisposed { get; private set; }

        protected void RaisePropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            this.IsDisposed = true;
        }
    }
}
