/*
 * Holds one count row with a display brush that notifies bindings on change; it is built from a
 * split text row or left empty, and ChangeString renders it back as text.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace CytoDetectViewer.core.model
{
    public class DetailData : CountData, INotifyPropertyChanged
    {
        private Brush _Color;

        public DetailData(string[] fileData)
        {
            Name = fileData[0];
            // int.Parse throws on a non-integer second field, and fewer than three fields throws
            // an index exception.
            Number = int.Parse(fileData[1]);
            Ratio = fileData[2];
            Color = Brushes.Black;
        }

        public DetailData()
        {
            Color = Brushes.Black;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ChangeString()
        {
            return Name + "  " + "\t" + Number + "\t" + Ratio;
        }

        public double RatioNumber { get; set; }

        public Brush Color
        {
            get => _Color;
            // No equality check here: reassigning the same brush still raises PropertyChanged.
            set
            {
                _Color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
