/*
 * Holds one row of the registered-user list: an identifier, user name, facility name and
 * registration date as text, plus a flag for whether the user file was written. Each text setter
 * raises PropertyChanged on every assignment, using nameof so the names stay in step with the
 * properties.
 */
using System.ComponentModel;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 設定ファイル登録ユーザ一覧DataGrid格納クラス
    /// </summary>
    public class UUIDManageData : INotifyPropertyChanged
    {
        private string _userName;
        private string _uuid;
        private string _hospitalName;
        private string _date;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every string starts empty rather than null; events raised here reach no handler, since
        /// none can be attached during construction.
        /// </summary>
        public UUIDManageData()
        {
            UUID = string.Empty;
            UserName = string.Empty;
            HospitalName = string.Empty;
            Date = string.Empty;

            IsOutFile = false;
        }

        /// <summary>
        /// IsOutFile is not set here, so it keeps the bool default false, the same as after the
        /// parameterless constructor.
        /// </summary>
        public UUIDManageData(
            string uuid,
            string userName,
            string hospitalName,
            string date)
        {
            UUID = uuid;
            UserName = userName;
            HospitalName = hospitalName;
            Date = date;
        }

        /// <summary>
        /// UUID
        /// </summary>
        public string UUID
        {
            get
            {
                return _uuid;
            }
            set
            {
                _uuid = value;
                OnPropertyChanged(nameof(UUID));
            }
        }

        /// <summary>
        /// 施設名
        /// </summary>
        public string HospitalName
        {
            get
            {
                return _hospitalName;
            }
            set
            {
                _hospitalName = value;
                OnPropertyChanged(nameof(HospitalName));
            }
        }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        /// <summary>
        /// 登録日付
        /// </summary>
        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        /// <summary>
        /// 本ユーザファイルを書き出したかするかどうか
        /// </summary>
        public bool IsOutFile { get; set; }

        /// <summary>
        /// プロパティ値変更通知ハンドラ
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call reads the delegate once, so a handler removed concurrently
            // does not cause a NullReferenceException.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
