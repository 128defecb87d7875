using System.IO;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 設定ファイルに定義された内容を保持するクラスです
    /// </summary>
    public class MainIniData
    {
        /// <summary>
        /// 画像データパス
        /// </summary>
        private string _watchingDataPath;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MainIniData()
        {
            // SVSSystemPath and ImageDirectoryPath are not set here and remain null. UploadFtp_f
            // stays false.
            AnalyzeServerList   = new AnalyzeServerDataList();
            NasServer           = string.Empty;
            NDPISystemPath      = string.Empty;
            HospitalName        = string.Empty;
            AnalyzeFolderName   = string.Empty;
            // This goes through the setter, so _watchingDataPath starts empty, and the first read
            // yields the desktop default.
            WatchingDataPath    = string.Empty;
            // 8 is the digit count without the hospital name, and 16 is the count with it.
            ManageNoDegit       = 8;
            NasDirectory        = "share";
            EditAgree_f         = false;
            // 5000 ms is 5 seconds.
            TcpReadTimeoutMs    = 5000;
        }

        /// <summary>
        /// NASディレクトリ
        /// </summary>
        public string NasDirectory
        {
            get;
            set;
        }

        /// <summary>
        /// 解析サーバデータリスト
        /// </summary>
        public AnalyzeServerDataList AnalyzeServerList
        {
            get;
            set;
        }

        /// <summary>
        /// NAS サーバ
        /// </summary>
        public string NasServer
        {
            get;
            set;
        }

        /// <summary>
        /// CytoDetect下ndpi
        /// </summary>
        public string NDPISystemPath
        {
            get;
            set;
        }

        /// <summary>
        /// CytoDetect下svs
        /// </summary>
        public string SVSSystemPath
        {
            get;
            set;
        }

        /// <summary>
        /// 病院名
        /// </summary>
        public string HospitalName
        {
            get;
            set;
        }

        /// <summary>
        /// 解析フォルダ名
        /// </summary>
        public string AnalyzeFolderName
        {
            get;
            set;
        }

        /// <summary>
        /// 監視データフォルダパス
        /// </summary>
        public string WatchingDataPath
        {
            get
            {
                // Only the empty string triggers the default. A null assigned through the setter
                // is returned as null.
                if (this._watchingDataPath == string.Empty)
                {
                    // 指定がなければ、デスクトップ下のimagesとする
                    string desktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                    // The result is stored in the field, so the desktop folder is looked up once.
                    // For example, <Desktop>\images.
                    this._watchingDataPath = Path.Combine(desktopPath, "images");
                }

                // Once it is set to a non-empty value, the path is returned exactly as given.
                return this._watchingDataPath;
            }
            set
            {
                this._watchingDataPath = value;
            }
        }

        /// <summary>
        /// 画像データフォルダパス
        /// </summary>
        public string ImageDirectoryPath
        {
            get;
            set;
        }

        /// <summary>
        /// 文献番号は、病院名を含めて16桁、病院名を除いて8桁のいづれにするか
        /// </summary>
        public int ManageNoDegit
        {
            get;
            set;
        }

        /// <summary>
        /// FTP でアップロードを行うか
        /// </summary>
        public bool UploadFtp_f
        {
            get;
            set;
        }

        /// <summary>
        /// CytoDetViewer.dbを編集可能かどうか
        /// </summary>
        public bool EditAgree_f
        {
            get;
            set;
        }

        /// <summary>
        /// NAS TCPの通信タイムアウト時間[ms] default:５秒
        /// </summary>
        public int TcpReadTimeoutMs
        {
            get;
            set;
        }


    }
}
