/*
 * Holds one row of the image table: a folder of slide images and the state shown for it.
 * DirectoryPath drives the rest: JudgeBaseImage picks the base image into FileName,
 * UpdateOrganAndStain reads the organ and stain text files, and UpdateDetailData reads a count
 * file into DetailDataList and ToolTipText. Setting Progress derives the bar value, text and
 * color, and the text depends on FileName's extension, so FileName should be set first.
 * ChangeVisible then sets Visible from Progress and the window's display mode. Most display
 * setters raise PropertyChanged on every assignment so bound grid cells refresh.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.fileio;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// イメージテーブル要素クラス
    /// </summary>
    public class ImageTableData : INotifyPropertyChanged
    {
        private string _ProgressText = string.Empty;

        private string _OrganName = string.Empty;

        private string _StainName = string.Empty;

        /// <summary>
        /// Visibility.Visible is the enum's zero value, so a new row is shown until ChangeVisible
        /// sets this.
        /// </summary>
        private Visibility _Visible;

        /// <summary>proress列の表示状態 </summary>
        public enum ProgressState
        {
            /// <summary>
            /// Values rise with the work done; the Progress setter maps each to a bar value from 0
            /// to 100, with canceled back at 0.
            /// </summary>
            filmed = 0,
            prepare = 1,
            wait = 2,
            analyzing = 3,
            existCsv = 4,
            analyzed = 5,
            diagnosed = 6,
            canceled=7
        };

        /// <summary>
        /// Move status values all share this prefix, e.g. NON_MOVE is "MOVE_STATUS_NON_MOVE";
        /// MovedServerStatus holds one of them and starts as NON_MOVE.
        /// </summary>
        public static string PRE_MOVE_STATUS = "MOVE_STATUS_";
        public static string NON_MOVE = PRE_MOVE_STATUS + "NON_MOVE";
        public static string MOVEING = PRE_MOVE_STATUS + "MOVEING";
        public static string MOVE_ERROR_ACCESS = PRE_MOVE_STATUS + "ERROR_ACCESS";
        public static string MOVE_ERROR_OTHER = PRE_MOVE_STATUS + "ERROR_OTHER";

        /// <summary>
        /// Labels shown in the progress bar; the combined ones join two labels with "/".
        /// </summary>
        public static string PROGRESS_FILMED = "撮影済み";
        public static string PROGRESS_SCANNED = "スキャン済";
        public static string PROGRESS_FILMED_SCANNED = PROGRESS_FILMED + "/" + PROGRESS_SCANNED;
        public static string PROGRESS_PREPARE = "準備中";
        public static string PROGRESS_WAIT = "解析待ち";
        public static string PROGRESS_ANALYZEING = "解析中";
        public static string PROGRESS_EXIST_CSV = "CSVあり";
        public static string PROGRESS_EXIST_XML = "XMLあり";
        public static string PROGRESS_EXIST_CSV_XML = PROGRESS_EXIST_CSV + "/" + PROGRESS_EXIST_XML;
        public static string PROGRESS_ANALYZD = "解析済み";
        public static string PROGRESS_DIAGNOSED = "診断済み";
        public static string PROGRESS_CANCELED = "キャンセル済み";
        public static string PROGRESS_NONE = "未設定";

        /// <summary>
        /// Patterns for Directory.GetFiles in JudgeBaseImage; the search covers only the folder
        /// itself, not subfolders.
        /// </summary>
        private const string SEARCH_EXTENSION_JPG = "*.jpg";
        private const string SEARCH_EXTENSION_NDPI = "*.ndpi";
        private const string SEARCH_EXTENSION_SVS= "*.svs";
        private ProgressState _Progress;
        private int _ProgressValue;
        private Brush _ProgressColor;
        private bool _isNotAnalyzing;
        private string _ManageNo;
        private string _ManageNoDisplay;
        private string _FileName;
        private bool _Check;
        private string _Date;
        private string _ToolTipText;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImageTableData()
        {
            // Strings start empty rather than null.
            this.MovedServerStatus = NON_MOVE;
            this.DirectoryPath = string.Empty;

            this.Check = false;
            this.ManageNo = string.Empty;
            this.ManageNoDisplay = string.Empty;
            this.FileName = string.Empty;
            this.Date = string.Empty;
            this.IsNotAnalyzing = true;
            // Progress is set while FileName is still empty, so its setter sees an empty extension
            // and shows PROGRESS_SCANNED, not PROGRESS_FILMED, until Progress is set again.
            this.Progress = ProgressState.filmed;
            this.OrganName = string.Empty;
            this.StainName = string.Empty;
            this.DetailDataList = new List<DetailData>();
            this.OutFile_f = false;
            this.RegisterUserName = string.Empty;
        }

        /// <summary>ディレクトリパス</summary>
        public string DirectoryPath
        {
            get;
            set;
        }

        /// <summary>格納フォルダ名</summary>
        public string DirectoryName
        {
            get
            {
                // Last segment of DirectoryPath, e.g. "C:\data\A1" gives "A1"; a path ending in a
                // separator gives an empty string.
                return Path.GetFileName(DirectoryPath);
            }
        }

        /// <summary>
        /// Checkedの状態
        /// </summary>
        public bool Check
        {
            get { return _Check; }
            set
            {
                // Like most setters in this class, it raises PropertyChanged even when the value
                // is unchanged.
                _Check = value;
                OnPropertyChanged("Check");
            }
        }

        /// <summary> ManageNo(入力用) </summary>
        public string ManageNo
        {
            get { return _ManageNo; }
            set
            {
                _ManageNo = value;
                OnPropertyChanged("ManageNo");
            }
        }

        /// <summary> ManageNo(表示用) </summary>
        public string ManageNoDisplay
        {
            get { return _ManageNoDisplay; }
            set
            {
                _ManageNoDisplay = value;
                OnPropertyChanged("ManageNoDisplay");
            }
        }

        /// <summary> 画像ファイル名 拡張子付き </summary>
        public string FileName
        {
            get { return _FileName; }
            set
            {
                _FileName = value;
                OnPropertyChanged("FileName");
            }
        }

        /// <summary>日付</summary>
        public string Date
        {
            get { return _Date; }
            set
            {
                _Date = value;
                OnPropertyChanged("Date");
            }
        }

        /// <summary>
        /// 処理中or判定済み状態
        /// </summary>
        public ProgressState Progress
        {
            get
            {
                // Progress itself raises no change event; views learn of a change through
                // ProgressValue, ProgressText and ProgressColor, which the setter assigns.
                return _Progress;
            }
            set
            {
                _Progress = value;
                // Only the extension of the current FileName decides between the jpg wording and
                // the scanned-image wording, so FileName must be set before Progress for the text
                // to match the file.
                string extension = Path.GetExtension(FileName);
                switch (value)
                {
                    case ProgressState.filmed:
                        this.ProgressValue = 0;
                        // Only these four spellings count as jpg; any other extension, an empty
                        // one included, takes the scanned text.
                        if (extension == ".jpeg" || extension == ".jpg" || extension == ".JPG" || extension == ".JPEG")
                        {
                            this.ProgressText = PROGRESS_FILMED;
                        }
                        else
                        {
                            ProgressText = PROGRESS_SCANNED;
                        }
                        this.ProgressColor = Brushes.Blue;
                        break;
                    case ProgressState.prepare:
                        this.ProgressValue = 10;
                        this.ProgressText = PROGRESS_PREPARE;
                        this.ProgressColor = Brushes.Blue;
                        break;
                    case ProgressState.wait:
                        this.ProgressValue = 20;
                        this.ProgressText = PROGRESS_WAIT;
                        this.ProgressColor = Brushes.Green;
                        break;
                    case ProgressState.analyzing:
                        this.ProgressValue = 40;
                        this.ProgressText = PROGRESS_ANALYZEING;
                        this.ProgressColor = Brushes.Green;
                        break;
                    case ProgressState.existCsv:
                        this.ProgressValue = 60;
                        this.ProgressColor = Brushes.Green;
                        // Same extension test as for filmed: jpg rows announce a CSV, other rows
                        // an XML.
                        if (extension == ".jpeg" || extension == ".jpg" || extension == ".JPG" || extension == ".JPEG")
                        {
                            this.ProgressText = PROGRESS_EXIST_CSV;
                        }
                        else
                        {
                            ProgressText = PROGRESS_EXIST_XML;
                        }
                        break;
                    case ProgressState.analyzed:
                        this.ProgressValue = 80;
                        this.ProgressText = PROGRESS_ANALYZD;
                        this.ProgressColor = Brushes.Red;
                        break;
                    case ProgressState.diagnosed:
                        this.ProgressValue = 100;
                        this.ProgressText = PROGRESS_DIAGNOSED;
                        this.ProgressColor = Brushes.Red;
                        break;
                    case ProgressState.canceled:
                        // canceled resets the bar to 0 like filmed but paints it white.
                        this.ProgressValue = 0;
                        this.ProgressText = PROGRESS_CANCELED;
                        this.ProgressColor = Brushes.White;
                        break;
                    default:
                        // Reached only by an integer outside 0 to 7 cast to ProgressState: the bar
                        // shows 50 with PROGRESS_NONE in red.
                        this.ProgressValue = 50;
                        this.ProgressText = PROGRESS_NONE;
                        this.ProgressColor = Brushes.Red;
                        break;
                }
            }
        }

        /// <summary>プログレスバー表示用文字列</summary>
        public string ProgressText
        {
            get
            {
                return _ProgressText;
            }
            set
            {
                _ProgressText = value;
                OnPropertyChanged("ProgressText");
            }
        }

        /// <summary>プログレスバーの表示</summary>
        public int ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        /// <summary>プログレスバーの色</summary>
        public Brush ProgressColor
        {
            get
            {
                return _ProgressColor;
            }
            set
            {
                _ProgressColor = value;
                OnPropertyChanged("ProgressColor");
            }
        }

        /// <summary>臓器情報</summary>
        public string OrganName
        {
            get
            {
                return _OrganName;
            }
            set
            {
                _OrganName = value;
                OnPropertyChanged("OrganName");
            }
        }

        /// <summary>染色種類情報</summary>
        public string StainName
        {
            get
            {
                return _StainName;
            }
            set
            {
                _StainName = value;
                OnPropertyChanged("StainName");
            }
        }

        /// <summary>詳細データリスト</summary>
        public List<DetailData> DetailDataList
        {
            get;
            set;
        }

        /// <summary>ツールチップ表示用文字</summary>
        public string ToolTipText
        {
            get { return _ToolTipText; }
            set
            {
                _ToolTipText = value;
                OnPropertyChanged("ToolTipText");
            }
        }

        /// <summary>表示状態</summary>
        public Visibility Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                _Visible = value;
                OnPropertyChanged("Visible");
            }
        }

        /// <summary>解析中かどうか</summary>
        public bool IsNotAnalyzing
        {
            get { return _isNotAnalyzing; }
            set
            {
                _isNotAnalyzing = value;
                OnPropertyChanged("IsNotAnalyzing");
            }
        }

        /// <summary>本フィルをローカルフォルダに出力したかどうか</summary>
        public bool OutFile_f
        {
            get;
            set;
        }

        /// <summary>解析依頼を挿入したユーザ名</summary>
        public string RegisterUserName
        {
            get;
            set;
        }

        /// <summary>画像サーバ転送状態</summary>
        public string MovedServerStatus
        {
            get;
            set;
        }

        /// <summary>画像ファイル数</summary>
        public int fileCount
        {
            get;
            set;
        }

        /// <summary>画像サイズ</summary>
        public int timeCount
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティ値変更通知イベント
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from causing a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 染色/臓器情報ファイルから染色/臓器情報を読み込みます
        /// </summary>
        public void UpdateOrganAndStain()
        {
            // 臓器名
            var organPath = Path.Combine(DirectoryPath, "OrganName.txt");
            // Only the first line of each file is read. A missing file clears the name; an empty
            // file makes ReadLine return null, so the name becomes null rather than empty. With an
            // empty DirectoryPath the file name resolves against the current working directory.
            if (File.Exists(organPath))
            {
                using (var reader = new StreamReader(organPath, System.Text.Encoding.UTF8))
                {
                    OrganName = reader.ReadLine();
                }
            }
            else
            {
                OrganName = string.Empty;
            }

            // 染色名
            var stainPath = Path.Combine(DirectoryPath, "StainName.txt");
            // Same rules as the organ file.
            if (File.Exists(stainPath))
            {
                using (var reader = new StreamReader(stainPath, System.Text.Encoding.UTF8))
                {
                    StainName = reader.ReadLine();
                }
            }
            else
            {
                StainName = string.Empty;
            }
        }

        /// <summary>画像フォルダ内のステータスに応じて表示・非表示を切り替え</summary>
        /// <param name="displayState">表示に関する列挙体</param>
        public void ChangeVisible(MainWindow.DisplayState displayState)
        {
            // Three filters: the diagnosed view shows only diagnosed rows, the canceled view only
            // canceled rows, and every other view shows all rows except diagnosed and canceled
            // ones.
            if (displayState == MainWindow.DisplayState.diagnosed)
            {
                if (Progress == ProgressState.diagnosed)
                {
                    Visible = Visibility.Visible;
                }
                else
                {
                    Visible = Visibility.Collapsed;
                }
            }
            else if(displayState == MainWindow.DisplayState.canceled)
            {
                if (Progress == ProgressState.canceled)
                {
                    Visible = Visibility.Visible;
                }
                else
                {
                    Visible = Visibility.Collapsed;
                }
            }
            else
            {
                if (Progress == ProgressState.diagnosed)
                {
                    Visible = Visibility.Collapsed;
                }
                else if(Progress == ProgressState.canceled)
                {
                    Visible = Visibility.Collapsed;
                }
                else
                {
                    Visible = Visibility.Visible;
                }
            }
        }

        /// <summary>判定ベースとなる画像を探し、ファイル名を設定</summary>
        /// <returns>判定ベースとなる画像が存在するかどうか</returns>
        public bool JudgeBaseImage()
        {
            // 判定ベースとなる画像の有無
            var isExistImage = true;

            // ファイル名リスト取得
            var imageJpgPaths = Directory.GetFiles(DirectoryPath, SEARCH_EXTENSION_JPG);
            // Directory.GetFiles throws when DirectoryPath is empty or does not name an existing
            // folder; nothing in this method catches it.
            var imageNdpiPaths = Directory.GetFiles(DirectoryPath, SEARCH_EXTENSION_NDPI);
            var imageSvsPaths = Directory.GetFiles(DirectoryPath, SEARCH_EXTENSION_SVS);

            var path = string.Empty;
            // Type priority is ndpi, then svs, then jpg; a lower type is considered only when no
            // file of a higher type exists.
            if (imageNdpiPaths.Length != 0)
            {
                // *.ndpi ベース画像 最優先
                path = imageNdpiPaths[0];
                // The first match is the fallback. A later match replaces it only if its file name
                // starts with the folder name and its path is shorter.
                foreach (var p in imageNdpiPaths)
                {
                    // Example in folder A1: first match ...\A1\scan_01.ndpi, then ...\A1\A1.ndpi
                    // starts with "A1" and is shorter, so it replaces it; a later ...\A1\A1_2.ndpi
                    // is longer and does not. If no name starts with the folder name, the first
                    // match stays.
                    if (Path.GetFileName(p).StartsWith(DirectoryName) && path.Length > p.Length)
                    {
                        path = p;
                    }
                }
                this.FileName = Path.GetFileName(path);
            }
            else if (imageSvsPaths.Length != 0)
            {
                // *.svs ベース画像 第2優先
                path = imageSvsPaths[0];
                foreach (var p in imageSvsPaths)
                {
                    if (Path.GetFileName(p).StartsWith(DirectoryName) && path.Length > p.Length)
                    {
                        path = p;
                    }
                }
                this.FileName = Path.GetFileName(path);
            }
            else if (imageJpgPaths.Length != 0)
            {
                // *.jpg ベース画像
                path = imageJpgPaths[0];
                foreach (var p in imageJpgPaths)
                {
                    if (Path.GetFileName(p).StartsWith(DirectoryName) && path.Length > p.Length)
                    {
                        path = p;
                    }
                }
            }
            else
            {
                // 存在しない
                isExistImage = false;
            }

            // Runs after every branch; when no image was found, path is still empty, GetFileName
            // returns an empty string, FileName is cleared and the method returns false.
            this.FileName = Path.GetFileName(path);
            if (string.IsNullOrEmpty(this.FileName))
            {
                isExistImage = false;
            }

            return isExistImage;
        }

        /// <summary>
        /// AnalyzedSaveData(.xml)を読み込み、詳細データを更新する
        /// せっかく保存してあるAnalyzedSaveData(.xml)の利用を増やすため新規作成
        /// </summary>
        public void UpdateDetailData()
        {
            // The overload below still gets a default-constructed instance when no analysis XML
            // file exists.
            AnalyzedSaveData analyzedSaveData = new AnalyzedSaveData();
            var analyzeDataPath = Path.Combine(DirectoryPath, MainWindow.FILE_ANALYZE_DATA);
            if (File.Exists(analyzeDataPath))
            {
                XmlFileUtility.LoadXmlFile(analyzeDataPath, out analyzedSaveData);
            }
            UpdateDetailData(analyzedSaveData);
        }

        /// <summary>AnalyzedSaveData(.xml)を読み込み、詳細データを更新する</summary>
        /// <param name="analyzedSaveData">AnalyzedSaveData(.xml)</param>
        public void UpdateDetailData(AnalyzedSaveData analyzedSaveData)
        {
            // Traced through: jpg data gives false; any other data gives true, whether WsiViewMode
            // is 2 or not.
            bool isFullView = true; // 全体表示
            if (analyzedSaveData.IsJpg)
            {
                isFullView = false; // jpgの場合は必ず要領域表示
            }
            else if (analyzedSaveData.WsiViewMode == 2)
            {
                isFullView = true; // wsiの場合はビューモードに設定された値を参照する
            }

            // 詳細データ取得
            var countFilePath = Path.Combine(DirectoryPath, "count.txt");        // 要領域
            var hpCountFilePath = Path.Combine(DirectoryPath, "HPcount.txt");      // ホットスポット
            var fileName = string.Empty;

            // Full view prefers HPcount.txt and region view prefers count.txt; each falls back to
            // the other file, and fileName stays empty when neither exists.
            if (isFullView)
            {
                // 全体判定の場合はHP→セルカウント順で参照
                if (File.Exists(hpCountFilePath))
                {
                    fileName = hpCountFilePath;
                }
                else if (File.Exists(countFilePath))
                {
                    fileName = countFilePath;
                }
            }
            else
            {
                // 要領域判定の場合はセルカウント→HP順で参照
                if (File.Exists(countFilePath))
                {
                    fileName = countFilePath;
                }
                else if (File.Exists(hpCountFilePath))
                {
                    fileName = hpCountFilePath;
                }
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                // 詳細データ情報のテキスト化
                try
                {
                    // Rows are collected in a local list and DetailDataList is replaced only after
                    // the whole file has been read, so a failure midway never leaves a half-filled
                    // list.
                    var datas = new List<DetailData>();
                    using (var reader = new StreamReader(fileName, System.Text.Encoding.UTF8))
                    {
                        while (!reader.EndOfStream)
                        {
                            // Each line, blank ones included, becomes one DetailData from its
                            // tab-separated fields; a blank line gives a single empty field.
                            datas.Add(new DetailData(reader.ReadLine().Split('\t')));
                        }
                        this.DetailDataList = datas;
                    }
                    // Built anew, so reading the details again does not repeat the rows.
                    ToolTipText = string.Empty;
                    // Entries are joined with "\n" and no trailing newline, e.g. three rows give
                    // "r1\nr2\nr3". Each += goes through the setter, so PropertyChanged fires at
                    // every step.
                    for (var i = 0; i < datas.Count; i++)
                    {
                        ToolTipText += datas[i].ChangeString();
                        if (i != datas.Count - 1)
                        {
                            ToolTipText += "\n";
                        }
                    }
                }
                catch (Exception e)
                {
                    // On failure the list is emptied and the error logged; ToolTipText is not
                    // reset on this path, so an error while reading leaves the previous tooltip.
                    DetailDataList = new List<DetailData>();
                    Logger.Instance.Error(e.Message, e);
                }
            }
            else
            {
                // No count file: tooltip, date and details are all cleared.
                ToolTipText = string.Empty;
                Date = string.Empty;
                DetailDataList = new List<DetailData>();
            }
        }
    }
}
