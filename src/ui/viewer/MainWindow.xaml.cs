/*
 * Drives the program's main table of slide folders and its menus. Window_Loaded must run first: it
 * reads the settings and checks the licence against the machine ID in the registry. It then loads
 * the camera list, the analysis model list and the table rows that the menu handlers all read.
 * Rows are built from the folders under the image folder, each row's progress is read from the
 * files its folder holds, and the Display filter hides or shows them. The menu handlers open the
 * viewer, send checked slides for analysis over TCP, start external viewers, or edit settings that
 * are saved back as XML in the data folder.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.core.model;
using CytoDetectViewer.core.util;
using CytoDetectViewer.installer;
using CytoDetectViewer.ui.dialog;
using CytoDetectViewer.ui.viewer;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CytoDetectViewer
{
    /// <summary>
    /// The program's start: the slide folders as a table, and the menus that open the viewer and
    /// the settings dialogs.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>Which slides the table shows; see ImageTableData.ChangeVisible.</summary>
        public enum DisplayState
        {
            undiagnosed,
            diagnosed,
            canceled
        }

        // Files in a slide folder
        public const string FILE_ANALYZE_DATA = "AnalyzedSaveData.xml";
        /// <summary>
        /// If this file is present in a slide folder, the slide is canceled, ahead of every other
        /// progress state.
        /// </summary>
        public const string FILE_CANCEL_DATA = "CancelInfoData.xml";
        private const string FILE_ANNOTATION = "Annotation.txt";
        private const string FILE_MANAGE_NO = "ManageNo.txt";
        /// <summary>
        /// Slide folders moved under this subfolder of the image folder count as diagnosed.
        /// </summary>
        private const string FOLDER_DIAGNOSED = "Diagnosed";

        // Files in the data folder
        private const string FILE_INI = "MainIniData.xml";
        private const string FILE_CAMERA = "CameraInfoData.xml";
        private const string FILE_ANALYZE_MODEL = "AnalyzeModelList.xml";
        private const string FILE_EXPORT_HISTORY = "ExportHistoryData.xml";
        private const string FILE_UUID = "UUIDManageData.xml";

        public const string FORMAT_DATE1 = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// Settings read from the data folder in Window_Loaded. Most settings menus edit this
        /// object and save it back whole.
        /// </summary>
        private MainIniData iniData;
        private ObservableCollection<CameraInfoData> cameraList;
        /// <summary>
        /// Replaced by LoadAnalyzeModelList on load and by the model dialog's result later.
        /// </summary>
        private AnalyzeModelList analyzeModelList = new AnalyzeModelList();
        /// <summary>
        /// Bound as the table's source in the constructor, so Clear and Add in LoadImageTable show
        /// at once.
        /// </summary>
        private ObservableCollection<ImageTableData> rows = new ObservableCollection<ImageTableData>();
        private DisplayState display = DisplayState.undiagnosed;
        /// <summary>
        /// The machine ID from the registry, or null when the installer key or value is absent; the
        /// licence dialogs get it as it is.
        /// </summary>
        private string uuid;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = this;
            imageTable.ItemsSource = rows;
        }

        /// <summary>Set by the radio buttons; every row is shown or hidden again.</summary>
        public DisplayState Display
        {
            get { return display; }
            set
            {
                display = value;
                foreach (var row in rows)
                {
                    row.ChangeVisible(display);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A null from the loader falls back to default settings, so the later handlers never
            // meet a null iniData.
            iniData = Load<MainIniData>(FILE_INI) ?? new MainIniData();

            // The machine ID written by the installer must match the licence file.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Installer.REGISTRY_KEY_NAME))
            {
                // GetValue returns null for a missing value, and a missing key is checked first,
                // so uuid may be null.
                uuid = key == null ? null : (string)key.GetValue(Installer.REGISTY_KEY);
            }
            // The licence dialog is shown only when the licence check fails. Unless that dialog
            // ends with true, the window closes and nothing else is loaded.
            if (!FileCipher.ReadLicense(uuid) && new LicenseDialog(uuid, iniData.HospitalName) { Owner = this }.ShowDialog() != true)
            {
                Close();
                return;
            }

            cameraList = Load<ObservableCollection<CameraInfoData>>(FILE_CAMERA) ?? new ObservableCollection<CameraInfoData>();
            LoadAnalyzeModelList();
            LoadImageTable();
        }

        private static T Load<T>(string fileName) where T : class
        {
            T data;
            // The loaded object comes back through the out parameter and is returned as it is,
            // null or not, for the callers' ?? fallbacks.
            XmlFileUtility.LoadXmlFile(Path.Combine(Globals.AppDataFolder, fileName), out data);
            return data;
        }

        private static void Save<T>(string fileName, T data)
        {
            XmlFileUtility.SaveXmlFile(Path.Combine(Globals.AppDataFolder, fileName), data);
        }

        /// <summary>
        /// The model list that the dialogs keep; before there is one, one model per
        /// organ/stain/device folder of the parameter folder.
        /// </summary>
        private void LoadAnalyzeModelList()
        {
            // A saved list wins; folder scanning runs only when the loader gives null.
            analyzeModelList = Load<AnalyzeModelList>(FILE_ANALYZE_MODEL);
            if (analyzeModelList != null)
            {
                return;
            }
            analyzeModelList = new AnalyzeModelList();
            // Without the parameter folder the list stays empty, rather than letting
            // GetDirectories throw.
            if (!Directory.Exists(Globals.AppModelParameterFolder))
            {
                return;
            }
            foreach (string organDir in Directory.GetDirectories(Globals.AppModelParameterFolder))
            {
                foreach (string stainDir in Directory.GetDirectories(organDir))
                {
                    foreach (string ideDir in Directory.GetDirectories(stainDir))
                    {
                        // Three folder levels make one model: organ folder O, stain folder S and
                        // device folder D give a model built from D, O and S, in that order.
                        analyzeModelList.Add(new AnalyzeModel(Path.GetFileName(ideDir), Path.GetFileName(organDir), Path.GetFileName(stainDir)));
                    }
                }
            }
        }

        /// <summary>
        /// A row for each slide folder with a base image, under the image folder and under its
        /// Diagnosed folder.
        /// </summary>
        private void LoadImageTable()
        {
            // Rows are rebuilt from scratch on each call, so a changed image folder drops the old
            // rows.
            rows.Clear();
            string imageDir = iniData.ImageDirectoryPath;
            // An unset or missing image folder leaves the table empty.
            if (string.IsNullOrEmpty(imageDir) || !Directory.Exists(imageDir))
            {
                return;
            }
            // The Diagnosed folder itself is not a slide. Its subfolders are appended after the
            // others, so folders A, B and Diagnosed\C give rows A, B, C.
            var dirs = Directory.GetDirectories(imageDir).Where(x => Path.GetFileName(x) != FOLDER_DIAGNOSED).ToList();
            string diagnosedDir = Path.Combine(imageDir, FOLDER_DIAGNOSED);
            if (Directory.Exists(diagnosedDir))
            {
                dirs.AddRange(Directory.GetDirectories(diagnosedDir));
            }
            foreach (string dir in dirs)
            {
                var row = new ImageTableData() { DirectoryPath = dir };
                // Folders without a base image get no row.
                if (!row.JudgeBaseImage())
                {
                    continue;
                }
                row.UpdateOrganAndStain();
                row.Progress = ReadProgress(row);
                string manageNoPath = Path.Combine(dir, FILE_MANAGE_NO);
                if (File.Exists(manageNoPath))
                {
                    // Trim drops any line break or spaces around the number in the file.
                    row.ManageNo = File.ReadAllText(manageNoPath, Encoding.UTF8).Trim();
                    row.ManageNoDisplay = row.ManageNo;
                }
                row.UpdateDetailData();
                // Each new row takes the current filter before it is added, so a reload keeps the
                // chosen view.
                row.ChangeVisible(display);
                rows.Add(row);
            }
        }

        /// <summary>
        /// The progress that a slide folder holds: its cancel file, the Diagnosed folder,
        /// analysis results, then the script of a sent slide; else filmed.
        /// </summary>
        public static ImageTableData.ProgressState ReadProgress(ImageTableData row)
        {
            // The checks run in this order and the first match wins. A canceled slide inside
            // Diagnosed is still canceled, and a diagnosed slide with results is still diagnosed.
            if (File.Exists(Path.Combine(row.DirectoryPath, FILE_CANCEL_DATA)))
            {
                return ImageTableData.ProgressState.canceled;
            }
            // The slide is diagnosed when its parent folder is named Diagnosed.
            if (Path.GetFileName(Path.GetDirectoryName(row.DirectoryPath)) == FOLDER_DIAGNOSED)
            {
                return ImageTableData.ProgressState.diagnosed;
            }
            // Any one of the three result files is enough.
            if (new[] { FILE_ANALYZE_DATA, "count.txt", "HPcount.txt" }.Any(x => File.Exists(Path.Combine(row.DirectoryPath, x))))
            {
                return ImageTableData.ProgressState.analyzed;
            }
            // A sent slide holds the script that ScriptSerializer.Save wrote.
            if (File.Exists(Path.Combine(row.DirectoryPath, "script.sh")))
            {
                return ImageTableData.ProgressState.wait;
            }
            return ImageTableData.ProgressState.filmed;
        }

        private void OpenMenu_Click(object sender, RoutedEventArgs e)
        {
            var selected = imageTable.SelectedItem as ImageTableData;
            // A selection hidden by the current filter opens nothing.
            if (selected == null || selected.Visible != Visibility.Visible)
            {
                return;
            }
            // Only the shown rows are handed over, in table order.
            var shown = rows.Where(x => x.Visible == Visibility.Visible).ToList();
            var viewer = new CytoImageViewer() { Owner = this };
            viewer.InputParameter.Header.BaseFolder = iniData.ImageDirectoryPath;
            // The index counts shown rows only: with r0 hidden and r1, r2 shown, selecting r2
            // gives 1.
            viewer.InputParameter.Header.SelectedIndex = shown.IndexOf(selected);
            viewer.InputParameter.Header.EditAgree_f = iniData.EditAgree_f;
            foreach (var row in shown)
            {
                viewer.InputParameter.Entries.Add(new CytoImageViewer.CInputParameter.CEntry()
                {
                    ImagePath = Path.Combine(row.DirectoryPath, row.FileName),
                    AnnotationPath = Path.Combine(row.DirectoryPath, FILE_ANNOTATION),
                    OrganName = row.OrganName
                });
            }
            // ShowDialog blocks until the viewer closes, so the code below reads its final result.
            viewer.ShowDialog();

            // Agreeing for all is stored in the settings, so later viewers are started with
            // EditAgree_f set.
            if (viewer.GetResult() == AgreeUseInfoDialog.AGREE_ALL)
            {
                iniData.EditAgree_f = true;
                Save(FILE_INI, iniData);
            }
            // The viewer may have saved any of the shown slides.
            foreach (var row in shown)
            {
                row.UpdateDetailData();
            }
        }

        /// <summary>
        /// Sends each checked slide to the first checked analysis server with the active model of
        /// its organ and stain. A slide the server takes waits for analysis; any other slide
        /// stays as it was and its error is shown.
        /// </summary>
        private void AnalyzeMenu_Click(object sender, RoutedEventArgs e)
        {
            // The camera and the server are chosen once, before the loop: the first checked entry
            // of each, or null.
            var camera = cameraList.FirstOrDefault(x => x.Check);
            var server = iniData.AnalyzeServerList.FirstOrDefault(x => x.Check);
            // Only slides that are both checked and shown are sent.
            foreach (var row in rows.Where(x => x.Check && x.Visible == Visibility.Visible))
            {
                string error = null;
                var model = ActiveModel(row);
                var serializer = new ModelParameterSerializer();
                // Errors are checked in this order: no active model for the organ, then none for
                // the organ and stain, then no camera or an unreadable parameter file. The first
                // that holds is the one shown.
                if (!analyzeModelList.GetActiveList().Any(x => x.OrganName == row.OrganName))
                {
                    error = Properties.Resources.ERROR_MESS_ANALYZE_ORGAN;
                }
                else if (model == null)
                {
                    error = Properties.Resources.ERROR_MESS_ANALYZE_STAIN;
                }
                else if (camera == null || !LoadParameter(model, serializer))
                {
                    error = Properties.Resources.ERROR_MESS_ANALYZE_IDE;
                }
                else
                {
                    // The camera's Accuracy text is read as a number for both the script and the
                    // message.
                    double accuracy = double.Parse(camera.Accuracy);
                    // The script is written before the connection is tried.
                    new ScriptSerializer().Save(iniData.AnalyzeFolderName, row, serializer.ModelParameter, accuracy, row.OrganName, row.StainName);
                    var tcp = new TCPConnect();
                    int port;
                    // Each step runs only if the ones before it succeeded: a server must be
                    // checked, its port text must parse, the socket must connect, and the message
                    // must send.
                    bool sent = server != null && int.TryParse(server.PortNum, out port) && tcp.ConnectSocket(server.IpAddress, port)
                        && tcp.SendMessage(iniData.AnalyzeFolderName, row, serializer.ModelParameter, accuracy, row.OrganName, row.StainName);
                    // Without a send no reply is awaited, and NONE counts as a failure below.
                    var reply = sent ? tcp.Receive(iniData.TcpReadTimeoutMs) : TCPConnect.ReceiveMessage.NONE;
                    // Close runs whether or not anything was sent.
                    tcp.Close();
                    if (reply == TCPConnect.ReceiveMessage.OK)
                    {
                        // Only an OK reply moves the slide to waiting; any other reply, or none,
                        // gives the server error.
                        row.Progress = ImageTableData.ProgressState.wait;
                    }
                    else
                    {
                        error = Properties.Resources.ERROR_MESS_ANALYZE_CONNECT_SERVER;
                    }
                }
                if (error != null)
                {
                    // Each failing slide gets its own box, titled with its file name, and the loop
                    // goes on to the next slide.
                    MessageBox.Show(this, error, row.FileName, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>The model that the model list marks active for the slide's organ and stain.</summary>
        private AnalyzeModel ActiveModel(ImageTableData row)
        {
            // With several active matches, the first in list order is used; the result is null
            // when none matches.
            return analyzeModelList.GetActiveList().FirstOrDefault(x => x.OrganName == row.OrganName && x.StainName == row.StainName);
        }

        private static bool LoadParameter(AnalyzeModel model, ModelParameterSerializer serializer)
        {
            // The path comes from the model's organ, stain and IdeName. The serializer's
            // ModelParameter is set only when this returns true.
            return serializer.Load(new ModelParameterPathList().GetPath(model.OrganName, model.StainName, model.IdeName));
        }

        /// <summary>
        /// Starts the viewer program set for the format of the selected slide's base image.
        /// </summary>
        private void ExternalViewerMenu_Click(object sender, RoutedEventArgs e)
        {
            var row = imageTable.SelectedItem as ImageTableData;
            if (row == null)
            {
                return;
            }
            // Lower-casing lets .NDPI and .ndpi pick the same program.
            string extension = Path.GetExtension(row.FileName).ToLower();
            // Only .ndpi and .svs have programs; any other extension, or an unset path, ends in
            // the error box below.
            string program = extension == ".ndpi" ? iniData.NDPISystemPath : extension == ".svs" ? iniData.SVSSystemPath : null;
            if (string.IsNullOrEmpty(program))
            {
                MessageBox.Show(this, "この画像形式のビューワが設定されていません。", Properties.Resources.TITLE_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The image path is quoted so that a path with spaces reaches the program as one
            // argument.
            Process.Start(program, "\"" + Path.Combine(row.DirectoryPath, row.FileName) + "\"");
        }

        private void ManageNoMenu_Click(object sender, RoutedEventArgs e)
        {
            var row = imageTable.SelectedItem as ImageTableData;
            if (row == null)
            {
                return;
            }
            var dialog = new ManageChangeDialog(row.ManageNo) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                row.ManageNo = dialog.GetResult();
                row.ManageNoDisplay = row.ManageNo;
                // Written only after the dialog ends with true, to the ManageNo.txt that
                // LoadImageTable reads back.
                File.WriteAllText(Path.Combine(row.DirectoryPath, FILE_MANAGE_NO), row.ManageNo, Encoding.UTF8);
            }
        }

        private void ProgressMenu_Click(object sender, RoutedEventArgs e)
        {
            var shown = new ObservableCollection<ImageTableData>(rows.Where(x => x.Visible == Visibility.Visible));
            // The menu item's Tag must hold an int, which the dialog takes along with the shown
            // rows.
            new ImageListDialog(shown, (int)((MenuItem)sender).Tag) { Owner = this }.ShowDialog();
            // Reassigning the same value reruns ChangeVisible on every row, so rows the dialog
            // changed are filtered again.
            Display = display;
        }

        private void HospitalMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new HospitalDialog(iniData.HospitalName) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                iniData.HospitalName = dialog.GetResult();
                // This dialog and the settings dialogs below save only on a true result;
                // cancelling skips the save.
                Save(FILE_INI, iniData);
            }
        }

        private void FtpServerMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new FtpServerDialog(iniData.NasServer) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                iniData.NasServer = dialog.GetResult();
                Save(FILE_INI, iniData);
            }
        }

        private void ViewerPathMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new PathInputDialog(iniData.NDPISystemPath, iniData.SVSSystemPath) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                iniData.NDPISystemPath = dialog.GetNDPIResult();
                iniData.SVSSystemPath = dialog.GetSVSResult();
                Save(FILE_INI, iniData);
            }
        }

        private void ImagePathMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ImagePathDialog(iniData.WatchingDataPath, iniData.ImageDirectoryPath) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                iniData.WatchingDataPath = dialog.GetWatchingResult();
                iniData.ImageDirectoryPath = dialog.GetImageResult();
                Save(FILE_INI, iniData);
                // The table is reloaded because the image folder may have changed.
                LoadImageTable();
            }
        }

        private void AnalyzeServerMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new AnalyzeServerDialog(iniData.AnalyzeServerList) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                iniData.AnalyzeServerList = dialog.GetResult();
                Save(FILE_INI, iniData);
            }
        }

        private void CameraMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ChangeCameraDialog(cameraList) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                // The dialog's result replaces the list and is written to the camera file.
                cameraList = dialog.GetResult();
                Save(FILE_CAMERA, cameraList);
            }
        }

        private void AnalyzeModelMenu_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new AnalyzeModelDialog(analyzeModelList) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                // Replaced and saved whole, like the camera list.
                analyzeModelList = dialog.GetResult();
                Save(FILE_ANALYZE_MODEL, analyzeModelList);
            }
        }

        private void SaveParameterMenu_Click(object sender, RoutedEventArgs e)
        {
            ShowParameterDialog(false);
        }

        private void RenameParameterMenu_Click(object sender, RoutedEventArgs e)
        {
            ShowParameterDialog(true);
        }

        /// <summary>
        /// Opens the parameters of the active model of the chosen slide's organ and stain.
        /// </summary>
        private void ShowParameterDialog(bool rename_f)
        {
            var row = imageTable.SelectedItem as ImageTableData;
            // With no selection, or no active model for its organ and stain, the error box below
            // is shown.
            var model = row == null ? null : ActiveModel(row);
            var serializer = new ModelParameterSerializer();
            if (model == null || !LoadParameter(model, serializer))
            {
                MessageBox.Show(this, Properties.Resources.ERROR_MESS_ANALYZE_IDE, Properties.Resources.TITLE_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // Called before the three item lists are taken from the model list for the dialog.
            analyzeModelList.ExecuteFilter(model.OrganName, model.StainName, model.IdeName);
            var dialog = new AnotherSaveParameterDialog(analyzeModelList.GetOrganCmbItems(), analyzeModelList.GetStainCmbItems(), analyzeModelList.GetIdeCmbItems(),
                model.OrganName, model.StainName, model.IdeName, serializer.ModelParameter, analyzeModelList, rename_f) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                // The dialog is handed this same analyzeModelList object, so saving it on true
                // keeps whatever the list holds after the dialog.
                Save(FILE_ANALYZE_MODEL, analyzeModelList);
            }
        }

        private void ExportHistoryMenu_Click(object sender, RoutedEventArgs e)
        {
            // Read fresh on each opening and never saved here; an empty list is shown when nothing
            // loads.
            var list = Load<ObservableCollection<ExportHistoryData>>(FILE_EXPORT_HISTORY) ?? new ObservableCollection<ExportHistoryData>();
            new ExportHistoryDialog(list) { Owner = this }.ShowDialog();
        }

        private void UUIDMenu_Click(object sender, RoutedEventArgs e)
        {
            var list = Load<ObservableCollection<UUIDManageData>>(FILE_UUID) ?? new ObservableCollection<UUIDManageData>();
            new UUIDManageDialog(list) { Owner = this }.ShowDialog();
        }

        private void LicenseMenu_Click(object sender, RoutedEventArgs e)
        {
            // The licence dialog can be reopened at any time; uuid may be null here, as in
            // Window_Loaded.
            new LicenseDialog(uuid, iniData.HospitalName) { Owner = this }.ShowDialog();
        }

        private void VersionMenu_Click(object sender, RoutedEventArgs e)
        {
            new VersionDialog() { Owner = this }.ShowDialog();
        }
    }
}
