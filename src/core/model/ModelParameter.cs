/*
 * Holds the analysis model settings that views bind to and that other code reads, such as cutoff
 * and trimming choices. Scalar and list setters skip assignments of an equal value and raise
 * PropertyChanged only on a real change; for collections the test is reference equality, so edits
 * inside a list are reported by the list itself, not by this class. The default constructor fills
 * ParameterList with fixed read-only entries and empties the rest, while the copy constructor
 * builds a separate instance from another.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 保存のみならず、脚切り等で利用しているパラメータ情報クラス
    /// </summary>
    public class ModelParameter : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _modelName = string.Empty;

        private string _hpModelName = string.Empty;

        private string _gridInterval = string.Empty;

        private string _paramCutOff = string.Empty;

        private int _trimmingSelectIndex;

        private int _targetCorrectionIndex;

        private string _histSize = string.Empty;

        private string _histInterval = string.Empty;

        private string _wsi = string.Empty;

        /// <summary>
        /// Field initializers run before either constructor, so every collection field is non-null
        /// when a constructor body starts.
        /// </summary>
        private ObservableCollection<string> _trimmingNameList = new ObservableCollection<string>();

        /// <summary>ミディアム補正対象項目名リスト</summary>
        private ObservableCollection<string> _targetCorrectionList = new ObservableCollection<string>();

        /// <summary>パラメータ保存用変数</summary>
        private ObservableCollection<ParameterData> _parameterList = new ObservableCollection<ParameterData>();

        private ObservableCollection<CheckCellData> _markingList = new ObservableCollection<CheckCellData>();

        private ObservableCollection<CheckCellData> _excludeList = new ObservableCollection<CheckCellData>();

        /// <summary>
        /// This, MeanImageFileName, MarkingList and ExcludeList are plain auto-properties:
        /// assigning them raises no change event, and MarkingList and ExcludeList stay null until a
        /// constructor sets them.
        /// </summary>
        public string PortalFileName
        {
            get;
            set;
        }

        public string MeanImageFileName
        {
            get;
            set;
        }

        /// <summary>
        /// マーキング位置リスト
        /// </summary>
        public ObservableCollection<CheckCellData> MarkingList
        {
            get;
            set;
        }

        /// <summary>
        /// 判定除外リスト
        /// </summary>
        public ObservableCollection<CheckCellData> ExcludeList
        {
            get;
            set;
        }

        public string HPModelName
        {
            get
            {
                return this._hpModelName;
            }
            set
            {
                // An equal value returns early, so a no-op assignment raises nothing; the other
                // setters in this class follow the same rule.
                if (this._hpModelName == value)
                {
                    return;
                }
                this._hpModelName = value;
                OnPropertyChanged("HPModelName");
            }
        }

        public string ModelName
        {
            get
            {
                return this._modelName;
            }
            set
            {
                if (this._modelName == value)
                {
                    return;
                }
                this._modelName = value;
                OnPropertyChanged("ModelName");
            }
        }

        public string GridInterval
        {
            get
            {
                return this._gridInterval;
            }
            set
            {
                if (this._gridInterval == value)
                {
                    return;
                }
                this._gridInterval = value;
                OnPropertyChanged("GridInterval");
            }
        }

        public string ParamCutoff
        {
            get
            {
                return this._paramCutOff;
            }
            set
            {
                if (this._paramCutOff == value)
                {
                    return;
                }
                this._paramCutOff = value;
                OnPropertyChanged("ParamCutoff");
            }
        }

        public ObservableCollection<string> TargetCorrectionList
        {
            get
            {
                return this._targetCorrectionList;
            }
            set
            {
                // == on collections compares references: assigning a different collection with the
                // same items still raises, while changing the items of the current one raises
                // nothing here.
                if (this._targetCorrectionList == value)
                {
                    return;
                }
                this._targetCorrectionList = value;
                OnPropertyChanged("TargetCorrectionList");
            }
        }

        /// <summary>
        /// Stored as given, with no range check on assignment; TrimmingSelectIndex behaves the
        /// same.
        /// </summary>
        public int TargetCorrectionIndex
        {
            get
            {
                return this._targetCorrectionIndex;
            }
            set
            {
                if (this._targetCorrectionIndex == value)
                {
                    return;
                }
                this._targetCorrectionIndex = value;
                OnPropertyChanged("TargetCorrectionIndex");
            }
        }

        public ObservableCollection<string> TrimmingNameList
        {
            get
            {
                return this._trimmingNameList;
            }
            set
            {
                if (this._trimmingNameList == value)
                {
                    return;
                }
                this._trimmingNameList = value;
                OnPropertyChanged("TrimmingNameList");
            }
        }

        public int TrimmingSelectIndex
        {
            get
            {
                return this._trimmingSelectIndex;
            }
            set
            {
                if (this._trimmingSelectIndex == value)
                {
                    return;
                }
                this._trimmingSelectIndex = value;
                OnPropertyChanged("TrimmingSelectIndex");
            }
        }

        /// <summary>ヒストグラム描写点数</summary>
        public string HistSize
        {
            // Histogram settings are kept as text and are neither parsed nor validated here.
            get
            {
                return this._histSize;
            }
            set
            {
                if (this._histSize == value)
                {
                    return;
                }
                this._histSize = value;
                OnPropertyChanged("HistSize");
            }
        }

        /// <summary>ヒストグラム太さ</summary>
		public string HistInterval
        {
            get => this._histInterval;
            set
            {
                if (this._histInterval == value)
                {
                    return;
                }
                this._histInterval = value;
                this.OnPropertyChanged("HistInterval");
            }
        }

        public string Wsi
        {
            get
            {
                return this._wsi;
            }
            set
            {
                if (this._wsi == value)
                {
                    return;
                }
                this._wsi = value;
                OnPropertyChanged("Wsi");
            }
        }

        public ObservableCollection<ParameterData> ParameterList
        {
            get
            {
                return this._parameterList;
            }
            set
            {
                if (this._parameterList == value)
                {
                    return;
                }
                this._parameterList = value;
                OnPropertyChanged("ParameterList");
            }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ModelParameter()
        {
            // Eleven fixed entries, all 0.0 and read-only, in insertion order; No values are
            // labels, not positions.
            ParameterList.Add(new ParameterData { No = "1", Name = "ノイズ除去", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "2", Name = "膨張-収縮", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "3", Name = "核のサイズ（大）", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "5", Name = "核のサイズ（小）", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "6", Name = "クラスタリング値", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "7", Name = "クラスタ要素最小値", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "B", Name = "解析解像度", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "C", Name = "マーキング対象の確率", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "D", Name = "ガウシアンフィルタσ", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "E", Name = "ガウシアンフィルタ強度", Value = 0.0, IsReadOnly = true });
            ParameterList.Add(new ParameterData { No = "F", Name = "エッジ検出域値", Value = 0.0, IsReadOnly = true });

            // Setting these to the empty strings they already hold raises nothing under the
            // equal-value rule; Wsi keeps its initializer value.
            ModelName = string.Empty;
            HPModelName = string.Empty;
            PortalFileName = string.Empty;
            MeanImageFileName = string.Empty;
            GridInterval = string.Empty;
            ParamCutoff = string.Empty;
            HistSize = string.Empty;
            HistInterval = string.Empty;
            // A new list is a different reference from the initializer's, so these setters do
            // assign and raise, though no handler can be attached yet inside the constructor.
            TargetCorrectionList = new ObservableCollection<string>();
            TrimmingNameList = new ObservableCollection<string>();
            MarkingList = new ObservableCollection<CheckCellData>();
            ExcludeList = new ObservableCollection<CheckCellData>();
        }

        /// <summary>
        /// Builds a separate copy: strings and ints are copied by value and the string lists go
        /// into new collections, so edits to one instance's lists do not reach the other. A null
        /// source throws NullReferenceException at the first read.
        /// </summary>
        public ModelParameter(ModelParameter source)
        {
            ModelName = source.ModelName;
            HPModelName = source.HPModelName;
            PortalFileName = source.PortalFileName;
            MeanImageFileName = source.MeanImageFileName;
            GridInterval = source.GridInterval;
            ParamCutoff = source.ParamCutoff;
            HistSize = source.HistSize;
            HistInterval = source.HistInterval;
            Wsi = source.Wsi;
            TrimmingSelectIndex = source.TrimmingSelectIndex;
            TargetCorrectionIndex = source.TargetCorrectionIndex;

            TrimmingNameList = new ObservableCollection<string>(source.TrimmingNameList);
            TargetCorrectionList = new ObservableCollection<string>(source.TargetCorrectionList);

            // _parameterList already holds the initializer's empty collection; each entry is
            // duplicated with the ParameterData copy constructor, so changing Value on the copy
            // leaves the source untouched.
            _parameterList.Clear();
            foreach (ParameterData data in source.ParameterList)
            {
                _parameterList.Add(new ParameterData(data));
            }

            // The marking and exclude lists are new collections, but their elements are added as
            // they are; if CheckCellData is a class, both instances share the same element
            // objects.
            MarkingList = new ObservableCollection<CheckCellData>();
            foreach (CheckCellData data in source.MarkingList)
            {
                MarkingList.Add(data);
            }

            ExcludeList = new ObservableCollection<CheckCellData>();
            foreach (CheckCellData data in source.ExcludeList)
            {
                ExcludeList.Add(data);
            }
        }

        /// <summary>
        /// プロパティ値変更通知ハンドラ
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
