/*
 * Holds one named numeric parameter with its label number and a read-only flag, as listed in
 * ModelParameter.ParameterList. The copy constructor copies all four values one by one. The
 * properties are auto-properties that never call OnPropertyChanged, so edits are not announced to
 * bindings.
 */
using System.ComponentModel;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 保存用パラメータ情報クラス
    /// </summary>
    public class ParameterData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public ParameterData(string no, string name, double value, bool isReadonly)
        {
            No = no;
            Name = name;
            Value = value;
            IsReadOnly = isReadonly;
        }

        /// <summary>
        /// Leaves No and Name null, Value 0 and IsReadOnly false; object initializers fill them
        /// afterwards.
        /// </summary>
        public ParameterData()
        {
        }

        public ParameterData(ParameterData source)
        {
            No = source.No;
            Name = source.Name;
            Value = source.Value;
            IsReadOnly = source.IsReadOnly;
        }

        /// <summary>No</summary>
        public string No
        {
            get;
            set;
        }

        /// <summary>値名称</summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>値</summary>
        public double Value
        {
            get;
            set;
        }

        /// <summary>読み取り専用設定</summary>
        public bool IsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// プロパティ値変更通知ハンドラ
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
