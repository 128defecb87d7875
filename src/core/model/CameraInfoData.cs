/*
 * Holds one camera row for an editable list: a check flag, a name and a resolution value, with
 * validation reported through INotifyDataErrorInfo. The Name and Accuracy setters record or clear
 * an error in a per-property dictionary and raise ErrorsChanged, so a bound view can show the
 * message beside the field. Because the default constructor assigns empty strings, a new instance
 * starts with errors on both Name and Accuracy until valid values are entered.
 */
namespace CytoDetectViewer.core.model
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
    using System.Windows;

    public class CameraInfoData : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        /// <summary>チェックボックス</summary>
        private bool _check;
        /// <summary>カメラ名データの格納</summary>
        private string _name;
        /// <summary>解像度データの格納</summary>
        private string _accuracy;

        /// <summary>イベントハンドラ</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>エラー放映イベント</summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>エラー保存</summary>
        private readonly Dictionary<string, string> _currentErrors = new Dictionary<string, string>();

        /// <summary>データ初期化</summary>
        public CameraInfoData()
        {
            Name = string.Empty;
            Accuracy = string.Empty;
        }

        /// <summary>データ初期化</summary>
        public CameraInfoData(CameraInfoData source)
        {
            Check = source.Check;
            Name = source.Name;
            Accuracy = source.Accuracy;
        }

        /// <summary>チェックボックスのチェック状況</summary>
        public bool Check
        {
            get { return _check; }
            set
            {
                _check = value;
                OnPropertyChanged("Check");
            }
        }

        /// <summary>カメラ名記入</summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.IsNullOrEmpty(value))
                    AddError("Name", "登録名が未記入です");
                else
                    RemoveError("Name", null);
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>解像度値記入</summary>
        public string Accuracy
        {
            get { return _accuracy;  }
            set
            {
                double accuracy;

                if (double.TryParse(value, out accuracy))
                {
                    // A parsed value is stored in a normalized form with four decimals in the
                    // current culture, e.g. "1.5" becomes "1.5000", and this form replaces the
                    // entered text.
                    _accuracy = accuracy.ToString("0.0000");
                    RemoveError("Accuracy", null);
                    OnPropertyChanged("Accuracy");
                }
                else
                {
                    // Text that cannot be parsed is kept as entered, and this branch raises
                    // ErrorsChanged through AddError but not PropertyChanged.
                    _accuracy = value;
                    AddError("Accuracy", "解像度に不正な値が入っています");
                }
            }
        }

        public bool HasErrors => _currentErrors.Count > 0;

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) ||
                !_currentErrors.ContainsKey(propertyName)) return null;
            // Each property holds at most one message; null means no error for that name, and an
            // empty name is also answered with null rather than with all errors.
            return new[] { _currentErrors[propertyName] };
        }

        protected void AddError(string propertyName, string error)
        {
            // If the property already has a message, the first one is kept; ErrorsChanged is
            // raised in either case.
            if (!_currentErrors.ContainsKey(propertyName))
                _currentErrors[propertyName] = error;
            OnErrorsChanged(propertyName);
        }

        protected void RemoveError(string propertyName, string error)
        {
            if (_currentErrors.ContainsKey(propertyName))
                _currentErrors.Remove(propertyName);
            OnErrorsChanged(propertyName);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
