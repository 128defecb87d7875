/*
 * Holds one analysis entry: three names (ide, organ, stain), each with a check flag, plus a
 * number. Only the three check flags raise PropertyChanged, so bound views refresh when a box is
 * ticked but not when a name or IdeNo changes. A new instance starts with every flag false unless
 * built from names, which ticks all three, or copied from another entry.
 */
using System.ComponentModel;

namespace CytoDetectViewer.core.model
{
    public class AnalyzeModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached, so the setters' calls from the
        /// constructors do nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _ideCheck = false;
        private bool _organCheck = false;
        private bool _stainCheck = false;

        /// <summary>
        /// For XmlSerializer, which keeps the model list with its check marks across runs.
        /// </summary>
        public AnalyzeModel()
        {
        }

        /// <summary>
        /// Ticks all three boxes; IdeNo keeps its default of 0.
        /// </summary>
        public AnalyzeModel(string ide, string organ, string stain)
        {
            IdeCheck = true;
            OrganCheck = true;
            StainCheck = true;
            IdeName = ide;
            OrganName = organ;
            StainName = stain;
        }

        /// <summary>
        /// Copies all seven properties, so later edits to either entry leave the other unchanged; a
        /// null source throws NullReferenceException.
        /// </summary>
        public AnalyzeModel(AnalyzeModel source)
        {
            this.IdeCheck = source.IdeCheck;
            this.IdeName = source.IdeName;
            this.OrganCheck = source.OrganCheck;
            this.OrganName = source.OrganName;
            this.StainCheck = source.StainCheck;
            this.StainName = source.StainName;
            this.IdeNo = source.IdeNo;
        }

        public bool IdeCheck
        {
            get => _ideCheck; set
            {
                _ideCheck = value;
                OnPropertyChanged("IdeCheck");
            }
        }
        /// <summary>
        /// Plain auto-property: changing it raises no PropertyChanged.
        /// </summary>
        public string IdeName { get; set; }
        public bool OrganCheck
        {
            get => _organCheck; set
            {
                _organCheck = value;
                OnPropertyChanged("OrganCheck");
            }
        }
        public string OrganName { get; set; }
        public bool StainCheck
        {
            get => _stainCheck; set
            {
                _stainCheck = value;
                OnPropertyChanged("StainCheck");
            }
        }
        public string StainName { get; set; }

        public int IdeNo { get; set; }
    }
}
