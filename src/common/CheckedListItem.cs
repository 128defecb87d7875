using System.ComponentModel;

namespace CytoDetectViewer.common
{
    /// <summary>
    /// An item of a check-box list; the pin filter shows the items whose box is checked.
    /// </summary>
    public class CheckedListItem<T> : INotifyPropertyChanged
    {
        private T item;
        private bool isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public T Item
        {
            get { return item; }
            set
            {
                item = value;
                OnPropertyChanged("Item");
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
