/*
 * Holds the settings of one analysis script as bindable state: an eleven-entry parameter list,
 * marking and exclusion cell lists, model and grid strings, and several combo lists each paired
 * with a selected index. The constructor seeds every member. Most properties route through
 * OnPropertyChanged only when the new value differs, so bound views refresh on real changes. Four
 * members are plain auto-properties and raise no notification at all.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CytoDetectViewer.core.model
{
    public class ScriptData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Runs after the field initializers, so the collections created there are replaced here.
        /// No handler can be attached yet, so none of these assignments reaches a listener.
        /// </summary>
        public ScriptData()
        {
            // Each entry pairs a one-character key with a Japanese display label, starting at 0.0
            // and true. The keys skip some characters, so an entry's position differs from its
            // key; for example, key "5" sits at index 3.
            _parameterList = new ObservableCollection<ParameterData>()
            {
                new ParameterData("1", "ノイズ除去", 0.0, true),
                new ParameterData("2", "膨張-収縮", 0.0, true),
                new ParameterData("3", "核のサイズ（大）", 0.0, true),
                new ParameterData("5", "核のサイズ（小）", 0.0, true),
                new ParameterData("6", "クラスタリング値", 0.0, true),
                new ParameterData("7", "クラスタ要素最小値", 0.0, true),
                new ParameterData("B", "解析解像度", 0.0, true),
                new ParameterData("C", "マーキング対象の確率", 0.0, true),
                new ParameterData("D", "ガウシアンフィルタσ", 0.0, true),
                new ParameterData("E", "ガウシアンフィルタ強度", 0.0, true),
                new ParameterData("F", "エッジ検出域値", 0.0, true),
            };
            MarkingList = new ObservableCollection<CheckCellData>();
            ExcludeList = new ObservableCollection<CheckCellData>();
            // Each string setter compares by value, so assigning string.Empty over the initial
            // string.Empty returns early without raising PropertyChanged.
            StainName = string.Empty;
            OrganName = string.Empty;
            HPModelName = string.Empty;
            ModelName = string.Empty;
            GridInterval = string.Empty;
            ParamCutoff = string.Empty;

            TargetCorrectionList = new ObservableCollection<string>();
            // Zero equals the field default, so the setter returns early. The index is never
            // checked against its list, so it stays 0 even while the list is empty.
            TargetCorrectionIndex = 0;
            TrimmingNameList = new ObservableCollection<string>();
            TrimmingSelectIndex = 0;
            HistSize = string.Empty;
            HistInterval = string.Empty;
            WSIComboList = new ObservableCollection<string>();
            WsiIndex = 0;
        }

        /// <summary>
        /// Shared by every notifying setter; the null-conditional call means raising with no
        /// subscribers does nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// MarkingList, ExcludeList, StainName and OrganName are auto-properties, so replacing them
        /// raises no PropertyChanged and bound views keep showing the old value. Changes inside the
        /// two collections are still reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CheckCellData> MarkingList { get; set; }

        public ObservableCollection<CheckCellData> ExcludeList { get; set; }

        public string StainName { get; set; }

        public string OrganName { get; set; }
        private string _modelName = string.Empty;

        public string HPModelName
        {
            get => _hpModelName;
            set
            {
                if (_hpModelName == value)
                    return;

                _hpModelName = value;
                OnPropertyChanged(nameof(HPModelName));
            }
        }

        /// <summary>
        /// Both model-name fields start empty, matching what the constructor assigns, so those
        /// constructor calls notify nothing.
        /// </summary>
        private string _hpModelName = string.Empty;

        public string ModelName
        {
            get => _modelName;
            set
            {
                if (_modelName == value)
                    return;

                _modelName = value;
                OnPropertyChanged(nameof(ModelName));
            }
        }

        private string _gridInterval = string.Empty;

        public string GridInterval
        {
            get => _gridInterval;
            set
            {
                if (_gridInterval == value)
                    return;

                _gridInterval = value;
                OnPropertyChanged(nameof(GridInterval));
            }
        }

        private string _paramCutOff = string.Empty;

        public string ParamCutoff
        {
            get => _paramCutOff;
            set
            {
                if (_paramCutOff == value)
                    return;

                _paramCutOff = value;
                OnPropertyChanged(nameof(ParamCutoff));
            }
        }

        private ObservableCollection<string> _targetCorrectionList = new ObservableCollection<string>();

        public ObservableCollection<string> TargetCorrectionList
        {
            get => _targetCorrectionList;
            set
            {
                // Collections compare by reference: assigning a new collection with the same items
                // still notifies, while editing the current collection's items does not pass
                // through this setter.
                if (_targetCorrectionList == value)
                    return;

                _targetCorrectionList = value;
                OnPropertyChanged(nameof(TargetCorrectionList));
            }
        }

        private int _targetCorrectionIndex;

        /// <summary>
        /// Stored as given with no range check, so a value of 3 is accepted even when
        /// TargetCorrectionList holds two items; the same holds for TrimmingSelectIndex and
        /// WsiIndex.
        /// </summary>
        public int TargetCorrectionIndex
        {
            get => _targetCorrectionIndex;
            set
            {
                if (_targetCorrectionIndex == value)
                    return;

                _targetCorrectionIndex = value;
                OnPropertyChanged(nameof(TargetCorrectionIndex));
            }
        }

        private ObservableCollection<string> _trimmingNameList = new ObservableCollection<string>();

        public ObservableCollection<string> TrimmingNameList
        {
            get => _trimmingNameList;
            set
            {
                if (_trimmingNameList == value)
                    return;

                _trimmingNameList = value;
                OnPropertyChanged(nameof(TrimmingNameList));
            }
        }

        private int _trimmingSelectIndex;

        public int TrimmingSelectIndex
        {
            get => _trimmingSelectIndex;
            set
            {
                if (_trimmingSelectIndex == value)
                    return;

                _trimmingSelectIndex = value;
                OnPropertyChanged(nameof(TrimmingSelectIndex));
            }
        }

        private string _histSize = string.Empty;

        public string HistSize
        {
            get => _histSize;
            set
            {
                if (_histSize == value)
                    return;

                _histSize = value;
                OnPropertyChanged(nameof(HistSize));
            }
        }

        private string _histInterval = string.Empty;

        public string HistInterval
        {
            get => _histInterval;
            set
            {
                if (_histInterval == value)
                    return;

                _histInterval = value;
                OnPropertyChanged(nameof(HistInterval));
            }
        }

        private ObservableCollection<string> _wsiComboList = new ObservableCollection<string>();

        public ObservableCollection<string> WSIComboList
        {
            get => _wsiComboList;
            set
            {
                if (_wsiComboList == value)
                    return;

                _wsiComboList = value;
                OnPropertyChanged(nameof(WSIComboList));
            }
        }

        private int _wsiIndex;

        public int WsiIndex
        {
            get => _wsiIndex;
            set
            {
                if (_wsiIndex == value)
                    return;

                _wsiIndex = value;
                OnPropertyChanged(nameof(WsiIndex));
            }
        }

        /// <summary>
        /// This initializer's collection is discarded when the constructor assigns the seeded
        /// parameter list.
        /// </summary>
        private ObservableCollection<ParameterData> _parameterList = new ObservableCollection<ParameterData>();

        public ObservableCollection<ParameterData> ParameterList
        {
            get => _parameterList;
            set
            {
                // Same reference test as the other collections: assigning the current list again
                // is a no-op, and any other instance notifies bindings of ParameterList.
                if (_parameterList == value)
                    return;

                _parameterList = value;
                OnPropertyChanged(nameof(ParameterList));
            }
        }
    }
}
