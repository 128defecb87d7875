/*
 * Holds one server entry for a list of analysis servers: a check flag, a server number, address
 * and port text, an error flag and a display brush. Only Color raises PropertyChanged, so a bound
 * view updates by itself only when the color changes; the other properties are plain
 * auto-properties. Color is excluded from XML serialization, so a deserialized entry keeps the
 * black brush the default constructor assigns.
 */
namespace CytoDetectViewer.core.model
{
	using System.ComponentModel;
	using System.Windows.Media;
	using System.Xml.Serialization;

    // ReSharper disable once ClassNeverInstantiated.Global
    /// <summary>データ管理Modelクラス</summary>
	public class AnalyzeServerData : INotifyPropertyChanged
	{
        /// <summary>チェックボックスの選択判断</summary>
        public bool Check { get; set; }
        /// <summary>IDのデータ格納</summary>
        public int ServerNum { get; set; }
        /// <summary>IPアドレスのデータ格納</summary>
        public string IpAddress { get; set; }
        /// <summary>ポート番号のデータ格納</summary>
        public string PortNum { get; set; }
        /// <summary>エラー</summary>
        public bool Error { get; set; }
        /// <summary>色データの格納</summary>
        private Brush _Color;
		/// <summary>イベントハンドラ</summary>
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>起動時のデータ初期化</summary>
		public AnalyzeServerData()
		{
			Check = true;
			ServerNum = 1;
			IpAddress = string.Empty;
			PortNum = string.Empty;
			Error = false;
			Color = Brushes.Black;
        }
        /// <summary>データ初期化</summary>
        public AnalyzeServerData(AnalyzeServerData originData)
        {
            Check = originData.Check;
            ServerNum = originData.ServerNum;
            IpAddress = originData.IpAddress;
            PortNum = originData.PortNum;
            Error = originData.Error;
            // Brush is a reference type, so the copy refers to the same brush object as the
            // source.
            Color = originData.Color;
        }

        /// <summary>色設定</summary>
        [XmlIgnore]
		public Brush Color
		{
			get { return _Color; }
			set
			{
				_Color = value;
				OnPropertyChanged("Color");
			}
		}

		/// <summary>プロパティ変更通知</summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
	}
}
