/*
 * Shows one image from an input list with its cell annotations as pins on a zoomable canvas. The
 * user can judge, add, move, edit, delete, copy and paste pins, browse the stored annotation
 * history, and save. Loaded restores settings, loads the cell-name lists and builds the judgement
 * pad, then InitializeData loads the image and history and makes one Pin per annotation. Edits run
 * as commandStack commands over annotationCollection, filteredCollection (the grid source) and
 * pinCollection. Most handlers end in UpdateCommandUI, which rebuilds enabled states, visibility,
 * filtering, grid selection, the magnified piece view and the crosshair from that shared state.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.command;
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.core.model;
using CytoDetectViewer.ui.control;
using CytoDetectViewer.ui.dialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Path = System.IO.Path;

namespace CytoDetectViewer.ui.viewer
{
    /// <summary>
    /// CytoImageViewer.xaml の相互作用ロジック
    /// </summary>
    public partial class CytoImageViewer : Window
    {
        /// <summary>
        /// Sets what a click on the canvas does. None selects, drags and pans. Edit opens the edit
        /// dialog for a clicked pin, New adds a pin at each click, and Delete removes a clicked
        /// pin. The three toggle buttons set the non-None values, and CheckEditGroup keeps only one
        /// of them checked.
        /// </summary>
        private enum EditMode
        {
            None,
            Edit,
            New,
            Delete
        }

        // 画像と判定データの入力パラメーター
        public class CInputParameter
        {
            /// <summary>
            /// BaseFolder is combined with each entry's relative paths. SelectedIndex picks the
            /// entry shown and must be a valid index into Entries before the window loads, because
            /// Loaded indexes Entries with it unchecked. When EditAgree_f is true, accepting skips
            /// the agreement dialog.
            /// </summary>
            public class CHeader
            {
                public string BaseFolder { get; set; }
                public int SelectedIndex { get; set; }
                public bool EditAgree_f { get; set; }
            }

            /// <summary>
            /// ImagePath and AnnotationPath are joined to BaseFolder with Path.Combine, so a rooted
            /// path here replaces the folder. The annotation path also names the .revised log and
            /// the folder that gets the count file. OrganName picks which cell-name list fills the
            /// judgement pad.
            /// </summary>
            public class CEntry
            {
                public string ImagePath { get; set; }
                public string AnnotationPath { get; set; }
                public string OrganName { get; set; }
            }

            public CHeader Header { get; set; }
            public List<CEntry> Entries { get; set; }

            /// <summary>
            /// Both parts start empty rather than null, so a caller can fill Entries directly after
            /// construction.
            /// </summary>
            public CInputParameter()
            {
                Header = new CHeader();
                Entries = new List<CEntry>();
            }
        }

        /// <summary>
        /// A new PanEffector is made on each canvas press and dropped on release, and moveTracker
        /// exists only while a pin press is being tracked. The ZoomEffector lives as long as the
        /// window, and its Zoom value feeds pin sizing and the status bar.
        /// </summary>
        private PanEffector panEffector;
        private ZoomEffector zoomEffector;
        private MoveTracker moveTracker;

        /// <summary>
        /// Null means no filter, so UpdatePinVisibility and UpdateFilteredCollection show every pin
        /// and annotation. The filter button builds it lazily, and InitializeData resets it to null
        /// for each image.
        /// </summary>
        private PinFilter pinFilter;                 // アノテーションデータのユーザーフィルター

        private bool showPinEnabled;                 // アノテーションデータの表示
        private bool showCytoNameEnabled;            // 判定情報の表示
        private bool showCrossHairEnabled;           // 現在位置に十字線を表示
        private EditMode editMode = EditMode.None;
        /// <summary>
        /// Index of the annotationHistory entry being shown. Loading puts it on the last entry, the
        /// working copy. Any smaller value means history browsing, and then IsHistoryBrowsing
        /// disables every command that changes data.
        /// </summary>
        private int annotationHistoryIndex = 0;

        /// <summary>
        /// UpdateGridSelection sets this while it rewrites the grid's selection. It makes
        /// annotationGrid_SelectionChanged ignore those partial changes instead of feeding each one
        /// back into pinSelection.
        /// </summary>
        private bool updatingAnnotationGrid = false;

        /// <summary>
        /// The caller fills this before the window is shown. Loaded, the image buttons and the file
        /// helpers all read the selected entry from it.
        /// </summary>
        public CInputParameter InputParameter { get; set; }

        // アノテーションデータの履歴
        private AnnotationHistory annotationHistory = new AnnotationHistory();

        // アノテーションデータ
        private List<Annotation> annotationCollection = new List<Annotation>();

        // フィルター適用後のアノテーションデータ
        private ObservableCollection<Annotation> filteredCollection = new ObservableCollection<Annotation>();

        // ピンコレクション
        private List<Pin> pinCollection = new List<Pin>();

        // 選択されているピンコレクション
        private class PinSelection : List<Pin>
        {
            public PinSelection()
                : base() { }

            /// <summary>
            /// Index 0 is the primary pin. The crosshair, the piece view, the judgement label, grid
            /// scrolling and SelectPin all use this[0]. This overload replaces the whole selection
            /// with one pin and moves it to the front of the drawing order.
            /// </summary>
            public void Select(Pin pin)
            {
                // Passing the list itself clears the previous selection and resets each pin's
                // selected look before the new pin is added.
                Deselect(this);
                Insert(0, pin);
                SetState(pin, true);
                BringToFront(pin);
            }

            /// <summary>
            /// Replaces the selection with all given pins in their given order, so pins[0] becomes
            /// primary. Each pin is then re-added to its container in that order, so later pins are
            /// drawn over earlier ones.
            /// </summary>
            public void Select(List<Pin> pins)
            {
                Deselect(this);
                AddRange(pins);
                SetState(pins, true);
                BringToFront(pins);
            }

            /// <summary>
            /// Shift-click behaviour: toggles the pin. A newly added pin becomes primary at index
            /// 0, but unlike Select it is not moved in the drawing order.
            /// </summary>
            public void SelectExtended(Pin pin)
            {
                if (this.Exists(x => x == pin) == false)
                {
                    Insert(0, pin);
                    SetState(pin, true);
                }
                else
                {
                    Deselect(pin);
                }
            }

            /// <summary>
            /// Ctrl-click behaviour. Unlike SelectExtended, an already selected pin is not toggled
            /// off. It is removed without a state change and then re-added at index 0, so it always
            /// ends up selected and primary.
            /// </summary>
            public void SelectFocus(Pin pin)
            {
                if (this.Exists(x => x == pin) == true)
                {
                    this.Remove(pin);
                }
                this.SelectExtended(pin);
            }

            /// <summary>
            /// Does nothing for a pin that is not selected, so callers may pass any pin.
            /// </summary>
            public void Deselect(Pin pin)
            {
                if (this.Exists(x => x == pin) == true)
                {
                    this.Remove(pin);
                    SetState(pin, false);
                }
            }

            /// <summary>
            /// Clears the selected look on every given pin, then drops those pins from this list. A
            /// caller that still needs the pins afterwards must pass a separate copy, as
            /// deletePinMenu_Click does.
            /// </summary>
            public void Deselect(List<Pin> pins)
            {
                SetState(pins, false);
                this.RemoveAll(x => pins.Exists(y => x == y));
            }

            /// <summary>
            /// Resets every pin's state and then empties the list in one step, without the per-pin
            /// matching that Deselect(List&lt;Pin&gt;) does.
            /// </summary>
            public void DeselectAll()
            {
                SetState(this, false);
                this.Clear();
            }

            private void BringToFront(Pin pin)
            {
                // Z軸が表示順を決めるので、一番前に表示するには元の位置から外して、追加する
                pin.RemoveFromContainer();
                pin.AddToContainer();
            }

            private void BringToFront(List<Pin> pins)
            {
                foreach (var pin in pins)
                {
                    BringToFront(pin);
                }
            }

            private void SetState(Pin pin, bool selected)
            {
                pin.Select(selected);
            }

            private void SetState(List<Pin> pins, bool selected)
            {
                foreach (var pin in pins)
                {
                    SetState(pin, selected);
                }
            }
        }
        /// <summary>
        /// Shared by every selection path. Mouse handlers, grid selection, undo and redo, prev/next
        /// navigation and the judgement pad all read or change it.
        /// </summary>
        PinSelection pinSelection = new PinSelection();

        // コマンドスタック
        private BasicCommandStack commandStack = new BasicCommandStack();

        // デザイン時に決めたい値
        private Dictionary<string, object> valuesAtDesign = new Dictionary<string, object>();

        // 現在位置の計測十字線
        private Line horizontalLocationCross = null;
        /// <summary>
        /// Each line is kept so that the next draw can remove it first. ClearLine returns null, so
        /// these fields are reset in the same statement.
        /// </summary>
        private Line verticalLocationCross = null;

        // 現在位置の計測十字線（切り出し画像用）
        private Line horizontalLocationCrossOnPiece = null;
        /// <summary>
        /// The piece crosshair is a short cross around the point on pieceCanvas, while the main one
        /// spans the whole imageCanvas.
        /// </summary>
        private Line verticalLocationCrossOnPiece = null;

        private Point mousePosition = new Point();
        /// <summary>
        /// NaN means no point has been set yet. The piece view, the crosshair and Ctrl+V pasting
        /// skip this point or fall back when it is NaN. rightClickedPosition is where the
        /// context-menu paste and new-pin items act.
        /// </summary>
        private Point leftClickedPosition = new Point();
        private Point rightClickedPosition = new Point();

        // ピンの設定にかかわる固定値
        private readonly string ANNOTATION_DATA_FORMAT = "CytoAnnotation";
        /// <summary>
        /// Tag of the extra first pad button. Clicking it judges nothing and moves to the next pin
        /// instead. judgeCytoButton_Click compares against it ignoring case.
        /// </summary>
        private readonly string CYTO_PAD_SKIP_OVER_NAME = "skipOver";

        /// <summary>
        /// With y growing downward, (80, -80) gives a point up and to the right of the pin.
        /// SetDialogPosition places the dialog's bottom edge at that point.
        /// </summary>
        private readonly Vector DIALOG_DELTA_PIN = new Vector(80.0, -80.0);    // 親のPinからダイアログを移動するためのオフセット
        private readonly Vector DIALOG_DELTA_MENU = new Vector(4.0, 4.0);      // 親のメニューからダイアログを移動するためのオフセット
        private readonly Vector DIALOG_DELTA_CONTROL = new Vector(0.0, -4.0);  // 親のControlからダイアログを移動するためのオフセット

        /// <summary>
        /// Agreement choice returned by AgreeUseInfoDialog. It starts as non-agreement and keeps
        /// its value across images in this window, so nothing is saved until the user agrees or the
        /// header flag allows saving.
        /// </summary>
        private int valuesEditAgree = AgreeUseInfoDialog.NON_AGREE;

        public CytoImageViewer()
        {
            InitializeComponent();

            // for ShortCut
            Window.GetWindow(this).KeyDown += new KeyEventHandler(imageCanvas_KeyDown);

            // Only the zoom effector is created here, because the pan effector and the move
            // tracker are created per drag. The saved placement is restored in the constructor so
            // that it takes effect before the window is first shown.
            zoomEffector = new ZoomEffector(imageViewer, imageCanvas);
            InputParameter = new CInputParameter();
            RestoreWindowPlacement();
        }

        private void InitializeGlobal()
        {
            // If loading the cell-name folder fails for any reason, the organ map is left empty
            // instead of the exception propagating, so the window still opens.
            try
            {
                // 判定名簿ファイルのロード
                CellNameSerializer loader = new CellNameSerializer();
                loader.LoadDirectory(Globals.AppCellNameFolder);
                Globals.OrganToCellNameList = loader.organToCellNameList;
            }
            catch (Exception)
            {
                Globals.OrganToCellNameList = new Dictionary<string, CellNameDataList>();
            }
        }

        /// <summary>
        /// Rebuilds both pad stacks for Globals.OrganName, so that value must be set first. The
        /// skip-over button is always added first, so each name button sits at the same index as
        /// its key button. ShowCytoPad is applied again with the current width so the expander's
        /// Content and Tag match the pane.
        /// </summary>
        private void InitializeControl()
        {
            // 判定名簿
            judgeCytoStack.Children.Clear();
            judgeCytoKeyStack.Children.Clear();
            // Skip-over uses "." as its key, so the period and decimal keys move on to the next
            // pin without judging.
            AddJudgeCytoPad(CYTO_PAD_SKIP_OVER_NAME, Properties.Resources.CYTO_PAD_SKIP_OVER, ".");
            CellNameDataList nameDataList = Globals.GetOrganToCellNameList(Globals.OrganName);
            foreach (var nameData in nameDataList)
            {
                AddJudgeCytoPad(nameData, nameDataList);
            }

            ShowCytoPad(cytoPadPane.Width != 0.0);
        }

        /// <summary>
        /// The display text follows Globals.CytoEncoding, while the Tag keeps the English name that
        /// commands and RefreshCytoPad use. The key text comes from the list entry's NumericText.
        /// </summary>
        private void AddJudgeCytoPad(CellNameData nameData, CellNameDataList nameDataList)
        {
            AddJudgeCytoPad(nameData.English, CellNameDataListHelper.CellNameInEncoding(nameDataList, Globals.CytoEncoding, nameData.English), nameData.NumericText);
        }

        private void AddJudgeCytoPad(string name, string displayName, string key)
        {
            displayName = displayName.Replace('_', ' '); // highlighting "_"

            var buttonName = new Button();
            buttonName.Content = displayName;
            buttonName.Tag = name;
            buttonName.Click += new RoutedEventHandler(judgeCytoButton_Click);
            this.judgeCytoStack.Children.Add(buttonName);

            var buttonKey = new Button();
            buttonKey.Content = key;
            // Both buttons get the same string object as Tag. judgeCytoKeyButton_Click relies on
            // that to find a key button's partner.
            buttonKey.Tag = name;
            buttonKey.Click += new RoutedEventHandler(judgeCytoKeyButton_Click);
            this.judgeCytoKeyStack.Children.Add(buttonKey);
        }

        private void InitializeData()
        {
            // Resets every piece of per-image state, including the command stack and any filter,
            // before the new image and annotations are loaded. Clearing imageCanvas removes the
            // old pins and crosshair lines, and ClearLocationCrossHair then nulls the line fields.
            imageCanvas.Children.Clear();
            annotationHistory.Entries.Clear();
            annotationCollection.Clear();
            filteredCollection.Clear();
            pinCollection.Clear();
            pinSelection.Clear();
            pinFilter = null;
            editMode = EditMode.None;
            updatingAnnotationGrid = false;
            ClearLocationCrossHair();
            commandStack.flush();
            mousePosition = new Point(0.0, 0.0);
            // NaN means no click yet, so the crosshair and the piece-view centring wait until the
            // user clicks or selects a pin.
            leftClickedPosition = new Point(double.NaN, double.NaN);
            rightClickedPosition = new Point(0.0, 0.0);

            // The image is loaded first so the canvas already has the bitmap's size when
            // zoomEffector.Fit runs below.
            InitializeBackgroundImage();
            InitializeAnnotation();

            // スライダーの位置を最新の履歴位置に
            imageSlider.Minimum = 0;
            // Loading leaves annotationHistoryIndex at Count - 1, so moving the slider to its
            // maximum matches the current index in imageSlider_ValueChanged and the working entry
            // stays shown. For example, a file with 3 stored entries gives 4 entries, so Maximum
            // and Value are both 3.
            imageSlider.Maximum = annotationHistory.Entries.Count - 1;
            imageSlider.Value = imageSlider.Maximum;
            imageSlider.ToolTip = "";

            // リストビュー幅を変化させないように一旦initで代入
            annotationGrid.ItemsSource = null;
            annotationGrid.ItemsSource = filteredCollection; // ソートも反映される

            // The title combines the design-time title captured in Loaded with the image file name
            // without its extension. The bounds check skips this when SelectedIndex is past the
            // end of the list.
            if (this.InputParameter.Header.SelectedIndex < this.InputParameter.Entries.Count)
            {
                this.Title = string.Format("{0} - {1}", (string)valuesAtDesign["WindowTitle"],
                    Path.GetFileNameWithoutExtension(this.InputParameter.Entries[this.InputParameter.Header.SelectedIndex].ImagePath));
            }

            // Fit sets the zoom for the whole image, and pin sizes depend on that zoom, so
            // RefreshPinSize must run after Fit.
            zoomEffector.Fit();
            RefreshPinSize(pinCollection);
            UpdateCommandUI();
        }

        private void InitializeBackgroundImage()
        {
            try
            {
                string imageFile = Path.Combine(InputParameter.Header.BaseFolder, InputParameter.Entries[InputParameter.Header.SelectedIndex].ImagePath);
                var bitmap = new BitmapImage();

                bitmap.BeginInit();
                // With OnLoad, the whole file is read during EndInit, so the file is not held open
                // once loading finishes.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(imageFile);
                bitmap.EndInit();

                bgImage.Source = bitmap;
                // Both canvases take the bitmap's pixel size, so annotation coordinates are image
                // pixels on the main canvas and on the piece canvas.
                imageCanvas.Width = bitmap.PixelWidth;
                imageCanvas.Height = bitmap.PixelHeight;

                pieceBgImage.Source = bitmap;
                pieceCanvas.Width = bitmap.PixelWidth;
                pieceCanvas.Height = bitmap.PixelHeight;
            }
            catch (Exception exception)
            {
                // Any failure, such as a missing file or a bad path, is logged and a bundled white
                // board image is shown instead. The window still opens, and annotations can still
                // be placed on it.
                Logger.Instance.Error(exception.Message, exception);
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new Uri("pack://application:,,,/Resources/WhiteBoard.jpg");
                bitmap.EndInit();

                bgImage.Source = bitmap;
                imageCanvas.Width = bitmap.PixelWidth;
                imageCanvas.Height = bitmap.PixelHeight;

                pieceBgImage.Source = bitmap;
                pieceCanvas.Width = bitmap.PixelWidth;
                pieceCanvas.Height = bitmap.PixelHeight;
            }
        }

        private void InitializeAnnotation()
        {
            // On success, LoadAnnotationFile has already replaced annotationHistory and appended a
            // working entry, and that entry's list is the annotationCollection returned here.
            if (LoadAnnotationFile(out annotationCollection))
            {
                UpdatePinColorInAnnotation();

                // リストビュー幅を変化させないように一旦initで代入
                filteredCollection.Clear();
                foreach (Annotation annotation in annotationCollection)
                {
                    filteredCollection.Add(annotation);
                }

                CreatePinFrom(annotationCollection);

                // 塗り替わったかどうかをフラグに
                for (int i = 1; i < annotationHistory.Entries.Count - 1; ++i)
                {
                    // Compares each stored entry with the entry before it. Entry 0 has no
                    // predecessor, and the last entry is the working copy added on load, so i runs
                    // from 1 to Count - 2. With 4 entries, it compares entry 1 against 0 and entry
                    // 2 against 1.
                    MarkAnnotationsDirty(annotationHistory.Entries[i].Annotations, annotationHistory.Entries[i - 1].Annotations);
                }
            }
            else
            {
                // When no annotation file can be read, the window starts from a fresh history with
                // one entry, the empty working list. The slider then has a single position and
                // editing is allowed.
                annotationCollection = new List<Annotation>();
                filteredCollection.Clear();
                annotationHistory = new AnnotationHistory();
                AnnotationHistory.Entry entry = new AnnotationHistory.Entry();
                entry.Annotations = annotationCollection;
                annotationHistory.Entries.Add(entry);
                annotationHistoryIndex = annotationHistory.Entries.Count - 1;
            }

        }

        /// <summary>
        /// 判定名のローカライズが変更されたため、
        /// アノテーションに保存された判定名のローカライズに関わるピン色情報を
        /// 現在の言語に最も近い設定に更新する
        /// </summary>
        private void UpdatePinColorInAnnotation()
        {
            // Looks up each annotation's Judgement in the current organ's list and stores the
            // helper's result as its PinColor. The annotation's current colour is also passed to
            // the helper.
            LoadAnnotationRevisedFile();
            CellNameDataList cellNameList = Globals.GetOrganToCellNameList(Globals.OrganName);
            foreach (Annotation annotation in annotationCollection)
            {
                annotation.PinColor = CellNameDataListHelper.CellColorInEnglish(cellNameList, annotation.Judgement, annotation.PinColor);
            }
        }

        private void MarkAnnotationsDirty(List<Annotation> newAnnotations, List<Annotation> oldAnnotations)
        {
            // アノテーション比較用の個別ディープコピー
            List<Annotation> oldAnnotationsCopy = new List<Annotation>(oldAnnotations);

            // 新しいアノテーションの編集済みフラグ付
            foreach (Annotation newAnnotation in newAnnotations)
            {
                // Matching is one-to-one, and removing a match from the copy leaves the stored old
                // list untouched. For example, take old [A, B] and new [A, A2, C], where A2 is
                // equivalent to A. The first A matches and is removed, so A2 finds only B and C
                // finds nothing, and both A2 and C are marked dirty.
                int index = oldAnnotationsCopy.FindIndex(x => x.IsEquivalentTo(newAnnotation));
                if (index >= 0)
                {
                    oldAnnotationsCopy.RemoveAt(index);
                }
                else
                {
                    // Only new annotations are flagged. An old annotation that has no match is not
                    // marked anywhere.
                    newAnnotation.IsDirty = true;
                }
            }
        }

        private void SaveWindowPlacement()
        {
            // When the window is maximized, RestoreBounds is stored, so the next start restores
            // the normal size and position and then maximizes using the flag.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                Properties.Settings.Default.CytoImageViewer_Top = this.RestoreBounds.Top;
                Properties.Settings.Default.CytoImageViewer_Left = this.RestoreBounds.Left;
                Properties.Settings.Default.CytoImageViewer_Height = this.RestoreBounds.Height;
                Properties.Settings.Default.CytoImageViewer_Width = this.RestoreBounds.Width;
                Properties.Settings.Default.CytoImageViewer_Maximized = true;
            }
            else
            {
                Properties.Settings.Default.CytoImageViewer_Top = this.Top;
                Properties.Settings.Default.CytoImageViewer_Left = this.Left;
                Properties.Settings.Default.CytoImageViewer_Height = this.Height;
                Properties.Settings.Default.CytoImageViewer_Width = this.Width;
                Properties.Settings.Default.CytoImageViewer_Maximized = false;
            }
        }

        private void RestoreWindowPlacement()
        {
            // A stored height of -1 means no placement has been saved yet, and then the window is
            // centred on screen.
            if (Properties.Settings.Default.CytoImageViewer_Height != -1.0)
            {
                this.Top = Properties.Settings.Default.CytoImageViewer_Top;
                this.Left = Properties.Settings.Default.CytoImageViewer_Left;
                this.Height = Properties.Settings.Default.CytoImageViewer_Height;
                this.Width = Properties.Settings.Default.CytoImageViewer_Width;
                if (Properties.Settings.Default.CytoImageViewer_Maximized)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                }
            }
            else
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
        }

        private void SaveUserSettings()
        {
            // The pad counts as shown whenever its width is non-zero. ShowCytoPad uses 0 for
            // hidden and NaN (automatic size) for shown.
            Properties.Settings.Default.ShowCytoPad = (cytoPadPane.Width != 0.0);
            Properties.Settings.Default.ShowPin = showPinEnabled;
            Properties.Settings.Default.ShowCytoName = showCytoNameEnabled;
            Properties.Settings.Default.CytoEncoding = (int)Globals.CytoEncoding;
            Properties.Settings.Default.ShowCrossHair = showCrossHairEnabled;
        }

        private void RestoreUserSettings()
        {
            ShowCytoPad(Properties.Settings.Default.ShowCytoPad);
            showPinEnabled = Properties.Settings.Default.ShowPin;
            showCytoNameEnabled = Properties.Settings.Default.ShowCytoName;
            // The stored int is cast back to the enum, the reverse of the int cast in
            // SaveUserSettings.
            Globals.CytoEncoding = (Annotation.CytoEncoding)Properties.Settings.Default.CytoEncoding;
            showCrossHairEnabled = Properties.Settings.Default.ShowCrossHair;
        }

        private void cytoImageViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // valuesAtDesign
            valuesAtDesign.Add("WindowTitle", Title);
            // These design-time values are captured before anything overwrites them.
            // InitializeData builds the title from WindowTitle, UpdateFilterButton formats the
            // caption and restores the background, and UpdateHistoryCounter restores its
            // background. Dictionary.Add throws on a repeated key, so this handler must run only
            // once per window.
            valuesAtDesign.Add("PinFilterButtonCaption", pinFilterButton.Content);
            valuesAtDesign.Add("PinFilterButtonBackground", pinFilterButton.Background);
            valuesAtDesign.Add("HistoryCounterBackground", historyCounter.Background);

            // pad and view
            RestoreUserSettings();

            // data
            InitializeGlobal();
            // OrganName must be set before InitializeControl, which builds the pad from that
            // organ's list. RestoreUserSettings has already run, so the pad labels use the
            // restored encoding.
            Globals.OrganName = InputParameter.Entries[InputParameter.Header.SelectedIndex].OrganName;
            InitializeControl();
            InitializeData();
        }

        private void cytoImageViewer_ContentRendered(object sender, EventArgs e)
        {

        }

        private void imageViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void cytoImageViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Answering No to the discard question cancels the close. After a successful accept,
            // saveIsDone runs before Close, so the question is not asked then.
            if (ConfirmDiscardChanges() == false)
            {
                e.Cancel = true;
                return;
            }

            SaveUserSettings();
            SaveWindowPlacement();
        }

        private void annotationGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataGrid grid = (DataGrid)sender;

            // Ignored while UpdateGridSelection rewrites the grid selection. Otherwise the grid's
            // selected rows become the pin selection in SelectedItems order, and the first row's
            // pin becomes primary.
            if (updatingAnnotationGrid == false)
            {
                List<Pin> pins = new List<Pin>();
                foreach (Annotation item in grid.SelectedItems)
                {
                    int index = pinCollection.FindIndex(x => x.Annotation == item);
                    if (index != -1)
                    {
                        pins.Add(pinCollection[index]);
                    }
                }
                SelectPin(pins);

                if (pins.Count > 0)
                {
                    // The status bar then shows the first selected pin's coordinates, as if the
                    // mouse were over that pin.
                    mousePosition = new Point(pins[0].Annotation.X, pins[0].Annotation.Y);
                    UpdateStatusBar();
                }
                UpdateCommandUI();
            }
        }

        private void annotationGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row edits all selected pins through the edit menu item's handler,
            // which does nothing while history is being browsed.
            editPinMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }

        private void annotationGrid_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // The grid handles these keys itself, so Ctrl+A, Ctrl+C and Delete are forwarded to
            // the same menu items that the canvas shortcuts use.
            if (e.Key == Key.A)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    selectAllMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if (e.Key == Key.C)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    copyMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if (e.Key == Key.Delete)
            {
                deletePinMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            }
        }

        private void pinFilterDialog_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Lets live changes in the filter dialog update the pins and the grid while the dialog
            // is still open.
            UpdateCommandUI();
        }

        private void imageSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, so only whole positions select an entry. When the index changes,
            // LookBackHistory rebuilds the pins for that entry, and setting ItemsSource to null
            // and back makes the grid rebind to the refilled filteredCollection.
            int index = (int)imageSlider.Value;
            if (index != annotationHistoryIndex)
            {
                annotationHistoryIndex = index;
                LookBackHistory(annotationHistoryIndex);
                var itemsSource = annotationGrid.ItemsSource;
                annotationGrid.ItemsSource = null;
                annotationGrid.ItemsSource = itemsSource;
                UpdateCommandUI();
            }
        }
        private void imageSlider_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // Shows the 1-based position over the total, so index 2 of 5 entries shows 3/5.
            imageSlider.ToolTip = string.Format("{0}/{1}", annotationHistoryIndex + 1, annotationHistory.Entries.Count);
        }

        private void editorMenu_Click(object sender, RoutedEventArgs e)
        {
            CytoEditorDialog dialog = new CytoEditorDialog();
            dialog.Owner = this;
            dialog.Editor = GetEditorName();
            SetDialogPosition(dialog, (MenuItem)e.Source);

            if (dialog.ShowDialog() == true)
            {
                // An empty name makes GetEditorName fall back to the operating-system user name.
                Properties.Settings.Default.CytoEditor = dialog.Editor;
            }
        }

        private void showPinMenu_Click(object sender, RoutedEventArgs e)
        {
            showPinEnabled = true;
            UpdateCommandUI();
        }

        private void hidePinMenu_Click(object sender, RoutedEventArgs e)
        {
            showPinEnabled = false;
            UpdateCommandUI();
        }

        private void showCytoInMixedMenu_Click(object sender, RoutedEventArgs e)
        {
            showCytoNameEnabled = true; // 機能上は不要だが、判定名表示の明示的なイベントとして残しておく
            Globals.CytoEncoding = Annotation.CytoEncoding.Mixed;

            // ピンの前面/背面の状態を保持する
            Pin previousPin = null;
            if (pinSelection.Count > 0)
            {
                previousPin = pinSelection[0];
            }

            // These three calls re-label the pins, the pad buttons and the grid rows in the newly
            // chosen encoding.
            RefreshAllPins();
            RefreshCytoPad();
            RefreshGridItems();

            // ピンの前面/背面の状態を復元する
            if (previousPin != null)
            {
                // Select(Pin) keeps only this pin, so a multi-selection shrinks to its former
                // primary pin.
                pinSelection.Select(previousPin);
            }
            UpdateCommandUI();
        }

        private void showCytoInEnglishMenu_Click(object sender, RoutedEventArgs e)
        {
            showCytoNameEnabled = true; // 機能上は不要だが、判定名表示の明示的なイベントとして残しておく
            // Same steps as the mixed-encoding handler, showing English names.
            Globals.CytoEncoding = Annotation.CytoEncoding.English;

            // ピンの前面/背面の状態を保持する
            Pin previousPin = null;
            if (pinSelection.Count > 0)
            {
                previousPin = pinSelection[0];
            }

            RefreshAllPins();
            RefreshCytoPad();
            RefreshGridItems();

            // ピンの前面/背面の状態を復元する
            if (previousPin != null)
            {
                pinSelection.Select(previousPin);
            }
            UpdateCommandUI();
        }

        private void showCytoInJapaneseMenu_Click(object sender, RoutedEventArgs e)
        {
            showCytoNameEnabled = true; // 機能上は不要だが、判定名表示の明示的なイベントとして残しておく
            // Same steps as the mixed-encoding handler, showing Japanese names.
            Globals.CytoEncoding = Annotation.CytoEncoding.Japanese;

            // ピンの前面/背面の状態を保持する
            Pin previousPin = null;
            if (pinSelection.Count > 0)
            {
                previousPin = pinSelection[0];
            }

            RefreshAllPins();
            RefreshCytoPad();
            RefreshGridItems();

            // ピンの前面/背面の状態を復元する
            if (previousPin != null)
            {
                pinSelection.Select(previousPin);
            }
            UpdateCommandUI();
        }

        private void showCytoInAbbreviationMenu_Click(object sender, RoutedEventArgs e)
        {
            showCytoNameEnabled = true; // 機能上は不要だが、判定名表示の明示的なイベントとして残しておく
            // Same steps as the mixed-encoding handler, showing abbreviations.
            Globals.CytoEncoding = Annotation.CytoEncoding.Abbreviation;

            // ピンの前面/背面の状態を保持する
            Pin previousPin = null;
            if (pinSelection.Count > 0)
            {
                previousPin = pinSelection[0];
            }

            RefreshAllPins();
            RefreshCytoPad();
            RefreshGridItems();

            // ピンの前面/背面の状態を復元する
            if (previousPin != null)
            {
                pinSelection.Select(previousPin);
            }
            UpdateCommandUI();
        }

        private void hideCytoMenu_Click(object sender, RoutedEventArgs e)
        {
            showCytoNameEnabled = false;
            UpdateCommandUI();
            RefreshAllPins(); // 判定名の表示/非表示は言語に依存せずすべてのピンを更新する
        }

        private void showCrossHairMenu_Click(object sender, RoutedEventArgs e)
        {
            showCrossHairEnabled = true;
            // Only the crosshair is redrawn here, without UpdateCommandUI. A visible primary pin
            // keeps its crosshair whatever this setting is.
            UpdateLocationCrossHair();
        }

        private void hideCrossHairMenu_Click(object sender, RoutedEventArgs e)
        {
            showCrossHairEnabled = false;
            UpdateLocationCrossHair();
        }

        private void undoMenu_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing while history is being browsed or when the stack has nothing to undo.
            // The selection is cleared before undoing and is rebuilt afterwards from the stack's
            // most recent command.
            if (IsHistoryBrowsing() == false)
            {
                if (commandStack.canUndo())
                {
                    pinSelection.DeselectAll();
                    commandStack.undo();

                    // The pins listed in this command's result are reselected, and the view
                    // scrolls to the primary one if it is off screen.
                    Command command = commandStack.getMostRecentCommand();
                    if (command != null)
                    {
                        List<object> result = command.getResult<object>();
                        if (result != null && result.Count > 0)
                        {
                            Pin lastSelectedPin = null;
                            // Walking the result backwards and inserting each pin at index 0 keeps
                            // the result's order. For [a, b, c] the selection becomes [c], then
                            // [b, c], then [a, b, c], so a is primary and is also lastSelectedPin.
                            foreach (var cell in result.Reverse<object>())
                            {
                                // Entries in the result that are not pins are skipped.
                                if (cell is Pin)
                                {
                                    Pin pin = (Pin)cell;
                                    pinSelection.SelectExtended(pin);
                                    lastSelectedPin = pin;
                                }
                            }

                            // view scroll
                            if (lastSelectedPin != null && IsPinWithinView(lastSelectedPin) == false)
                            {
                                PanViewOnPin(lastSelectedPin);
                            }
                        }

                        RefreshGridItems();
                        UpdateCommandUI();
                    }
                }
            }
        }
        private void redoMenu_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors undoMenu_Click: it reselects the pins in the redone command's result and
            // scrolls to the primary one.
            if (IsHistoryBrowsing() == false)
            {
                if (commandStack.canRedo())
                {
                    pinSelection.DeselectAll();
                    commandStack.redo();

                    Command command = commandStack.getMostRecentCommand();
                    if (command != null)
                    {
                        List<object> result = command.getResult<object>();
                        if (result != null && result.Count > 0)
                        {
                            Pin lastSelectedPin = null;
                            foreach (var cell in result.Reverse<object>())
                            {
                                if (cell is Pin)
                                {
                                    Pin pin = (Pin)cell;
                                    pinSelection.SelectExtended(pin);
                                    lastSelectedPin = pin;
                                }
                            }

                            // view scroll
                            if (lastSelectedPin != null && IsPinWithinView(lastSelectedPin) == false)
                            {
                                PanViewOnPin(lastSelectedPin);
                            }
                        }

                        RefreshGridItems();
                        UpdateCommandUI();
                    }
                }
            }
        }

        private void cutMenu_Click(object sender, RoutedEventArgs e)
        {
            // Copies first, then deletes. While history is being browsed the delete handler does
            // nothing, so cut then only copies.
            copyMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            deletePinMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }

        private void copyMenu_Click(object sender, RoutedEventArgs e)
        {
            CopyPinToClipboard();
        }

        private void pasteMenu_Click(object sender, RoutedEventArgs e)
        {
            if (IsHistoryBrowsing() == false)
            {
                // The context menu pastes at the right-click point. Ctrl+V works out its own
                // position in imageCanvas_KeyDown.
                PastePinFromClipboard(rightClickedPosition);
            }
        }

        private void editPinMenu_Click(object sender, RoutedEventArgs e)
        {
            if (IsHistoryBrowsing() == false)
            {
                if (pinSelection.Count > 0)
                {
                    // Edits every selected pin in one dialog, which is filled from the primary
                    // pin's values.
                    EditPins(pinSelection);
                }
            }
        }

        private void newPinMenu_Click(object sender, RoutedEventArgs e)
        {
            if (IsHistoryBrowsing() == false)
            {
                // The right-click point also becomes the clicked point, so the crosshair and the
                // piece view move there before the dialog opens.
                leftClickedPosition = rightClickedPosition;
                UpdateCommandUI();

                CreatePin(leftClickedPosition);
            }
        }

        private void deletePinMenu_Click(object sender, RoutedEventArgs e)
        {
            if (IsHistoryBrowsing() == false)
            {
                if (pinSelection.Count > 0)
                {
                    // The next pin is found before deleting, while the selection still shows where
                    // the user is. If nothing follows, the last pin in grid order after the
                    // deletion is chosen, so deleting the final row selects the new final row.
                    Pin nextPin = NextPin();
                    // A copy is passed because DeletePin deselects these pins, which would
                    // otherwise empty the very list being deleted.
                    DeletePin(new List<Pin>(pinSelection));
                    UpdateCommandUI();
                    if (nextPin == null)
                    {
                        // ピンを選択せず遷移してきた場合、ピンを削除して何も選択されていないときに手間が増えるため
                        List<Pin> pins = SortedPinCollection();
                        if (pins.Count > 0) // NextPin の遷移元
                        {
                            nextPin = pins[pins.Count - 1];
                        }
                    }
                    if (nextPin != null)
                    {
                        SelectPin(nextPin);
                        UpdateCommandUI();
                    }
                }
            }
        }

        private void selectAllMenu_Click(object sender, RoutedEventArgs e)
        {
            // Selects the pins in pinCollection order. The first becomes primary, and the view
            // pans to it if it is off screen.
            SelectPin(pinCollection);
        }

        private void fitWithinViewMenu_Click(object sender, RoutedEventArgs e)
        {
            // Pins keep a fixed on-screen size, so their scale must be refreshed after every zoom
            // change.
            zoomEffector.Fit();
            RefreshPinSize(pinCollection);
            UpdateStatusBar();
        }

        private void settingsMenu_SubmenuOpened(object sender, RoutedEventArgs e)
        {

        }

        private void showMenu_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // The checkmarks are worked out from state each time the submenu opens. An encoding
            // item is checked only while names are shown and that encoding is active.
            showPinMenu.IsChecked = showPinEnabled;
            hidePinMenu.IsChecked = !showPinEnabled;
            showCytoInMixedMenu.IsChecked = showCytoNameEnabled && (Globals.CytoEncoding == Annotation.CytoEncoding.Mixed);        // グローバル設定に依存
            showCytoInEnglishMenu.IsChecked = showCytoNameEnabled && (Globals.CytoEncoding == Annotation.CytoEncoding.English);      // グローバル設定に依存
            showCytoInJapaneseMenu.IsChecked = showCytoNameEnabled && (Globals.CytoEncoding == Annotation.CytoEncoding.Japanese);    // グローバル設定に依存
            showCytoInAbbreviationMenu.IsChecked = showCytoNameEnabled && (Globals.CytoEncoding == Annotation.CytoEncoding.Abbreviation);    // グローバル設定に依存
            hideCytoMenu.IsChecked = !showCytoNameEnabled;   // グローバル設定に依存
            showCrossHairMenu.IsChecked = showCrossHairEnabled;
            hideCrossHairMenu.IsChecked = !showCrossHairEnabled;
        }

        private void imageCanvas_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Items that change data are disabled while history is being browsed. Copy and
            // select-all stay available because they do not change the entry. Paste also needs
            // data on the clipboard in the private annotation format.
            undoMenu.IsEnabled = commandStack.canUndo() && IsHistoryBrowsing() == false;
            redoMenu.IsEnabled = commandStack.canRedo() && IsHistoryBrowsing() == false;
            cutMenu.IsEnabled = pinSelection.Count > 0 && IsHistoryBrowsing() == false;
            copyMenu.IsEnabled = pinSelection.Count > 0;
            pasteMenu.IsEnabled = Clipboard.ContainsData(ANNOTATION_DATA_FORMAT) && IsHistoryBrowsing() == false;
            editPinMenu.IsEnabled = pinSelection.Count > 0 && IsHistoryBrowsing() == false;
            newPinMenu.IsEnabled = IsHistoryBrowsing() == false;
            deletePinMenu.IsEnabled = pinSelection.Count > 0 && IsHistoryBrowsing() == false;
            selectAllMenu.IsEnabled = pinCollection.Count > 0;
        }

        private void editButton_Click(object sender, RoutedEventArgs e)
        {
            // Checking the button enters the mode, unchecks the other two toggles and clears the
            // selection. Unchecking returns to normal mode. The canvas handlers also leave a mode
            // by unchecking the button in code and raising this click.
            if ((sender as ToggleButton).IsChecked == true)
            {
                editMode = EditMode.Edit;
                CheckEditGroup(0);
                imageCanvas.Cursor = Cursors.Pen;
                pinSelection.DeselectAll();
                UpdateCommandUI();
            }
            else
            {
                editMode = EditMode.None;
                imageCanvas.Cursor = Cursors.Arrow;
            }
        }

        private void newButton_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as editButton_Click, for placing new pins.
            if ((sender as ToggleButton).IsChecked == true)
            {
                editMode = EditMode.New;
                CheckEditGroup(1);
                imageCanvas.Cursor = Cursors.Pen;
                pinSelection.DeselectAll();
                UpdateCommandUI();
            }
            else
            {
                editMode = EditMode.None;
                imageCanvas.Cursor = Cursors.Arrow;
            }
        }

        private void deleteButton_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as editButton_Click, for removing pins by clicking them.
            if ((sender as ToggleButton).IsChecked == true)
            {
                editMode = EditMode.Delete;
                CheckEditGroup(2);
                imageCanvas.Cursor = Cursors.Pen;
                pinSelection.DeselectAll();
                UpdateCommandUI();
            }
            else
            {
                editMode = EditMode.None;
                imageCanvas.Cursor = Cursors.Arrow;
            }
        }

        private void CheckEditGroup(int indexChecked)
        {
            // 0, 1 and 2 check edit, new and delete respectively. Any other value unchecks all
            // three.
            editButton.IsChecked = (indexChecked == 0);
            newButton.IsChecked = (indexChecked == 1);
            deleteButton.IsChecked = (indexChecked == 2);
        }

        private void prevCytoButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectPin ignores null, so at the first pin in grid order nothing changes.
            SelectPin(PrevPin());
            UpdateCommandUI();
        }

        private void nextCytoButton_Click(object sender, RoutedEventArgs e)
        {
            SelectPin(NextPin());
            UpdateCommandUI();
        }

        private void prevImageButton_Click(object sender, RoutedEventArgs e)
        {
            // The user must agree to discard unsaved changes before the image switches. Going
            // below zero wraps to the last entry, and then the organ, the pad and all data are
            // rebuilt for the new entry.
            if (ConfirmDiscardChanges())
            {
                InputParameter.Header.SelectedIndex--;
                if (InputParameter.Header.SelectedIndex < 0)
                {
                    InputParameter.Header.SelectedIndex = InputParameter.Entries.Count - 1;
                }
                Globals.OrganName = InputParameter.Entries[InputParameter.Header.SelectedIndex].OrganName;
                InitializeControl();
                InitializeData();
            }
        }

        private void nextImageButton_Click(object sender, RoutedEventArgs e)
        {
            if (ConfirmDiscardChanges())
            {
                // Going past the end wraps to 0, the mirror of prevImageButton_Click.
                InputParameter.Header.SelectedIndex++;
                if (InputParameter.Header.SelectedIndex >= InputParameter.Entries.Count)
                {
                    InputParameter.Header.SelectedIndex = 0;
                }
                Globals.OrganName = InputParameter.Entries[InputParameter.Header.SelectedIndex].OrganName;
                InitializeControl();
                InitializeData();
            }
        }

        private void pinFilterButton_Click(object sender, RoutedEventArgs e)
        {
            pinSelection.DeselectAll();

            PinFilterDialog dialog = new PinFilterDialog();
            dialog.Owner = this;
            SetDialogPosition(dialog, pinFilterButton);

            // The filter is built from the current annotations only when none exists. Reopening
            // the dialog therefore keeps the earlier choices until the dialog is cancelled.
            if (pinFilter == null)
            {
                pinFilter = new PinFilter();
                pinFilter.CreateCheckedListItems(annotationCollection);
            }

            dialog.Filter = pinFilter;
            dialog.PropertyChanged += pinFilterDialog_PropertyChanged;
            dialog.ShowDialog();
            dialog.PropertyChanged -= pinFilterDialog_PropertyChanged;

            // Closing the dialog any way other than OK drops the filter, and every pin shows
            // again.
            if (dialog.DialogResult != true)
            {
                pinFilter = null;
            }

            UpdateCommandUI();
        }

        private void cytoPadExpander_Click(object sender, RoutedEventArgs e)
        {
            ShowCytoPad(cytoPadPane.Width == 0.0);
        }

        private void ShowCytoPad(bool shows)
        {
            if (shows)
            {
                // NaN lets the pane size itself to its content, while 0 hides it. Content and Tag
                // are switched together with the state.
                cytoPadPane.Width = double.NaN;
                cytoPadExpander.Content = "t";
                cytoPadExpander.Tag = "collapse";
            }
            else
            {
                cytoPadPane.Width = 0.0;
                cytoPadExpander.Content = "u";
                cytoPadExpander.Tag = "expand";
            }
        }

        private void judgeCytoButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            // The skip-over button judges nothing and behaves like the next-pin button.
            if (String.Equals((string)button.Tag, CYTO_PAD_SKIP_OVER_NAME, StringComparison.OrdinalIgnoreCase) == false)
            {
                // NextPin is taken before the judgement command, so it uses the selection and grid
                // order from before the change. After the command, the selection moves to that
                // pin.
                Pin nextPin = NextPin();
                // The command gets the live selection list, the English name from the button's
                // Tag, and the current editor name.
                commandStack.execute(new ChangeCytoNamesCommand(pinSelection, (string)button.Tag, GetEditorName()));
                RefreshGridItems();
                UpdateCommandUI();
                if (nextPin != null)
                {
                    SelectPin(nextPin);
                    UpdateCommandUI();
                }
            }
            else
            {
                nextCytoButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void judgeCytoKeyButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            foreach (Button item in this.judgeCytoStack.Children)
            {
                // Tag is typed as object here, so == compares references. The match works because
                // AddJudgeCytoPad gives both buttons the same string instance.
                if (item.Tag == button.Tag)
                {
                    item.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    break;
                }
            }
        }

        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // Unless the header flag is set, the agreement dialog runs on every accept, and only
            // agree-all or agree-individual allows saving. If the dialog is cancelled, the
            // previous choice stays.
            if (InputParameter.Header.EditAgree_f == false)
            {
                AgreeUseInfoDialog dialog = new AgreeUseInfoDialog();
                if (dialog.ShowDialog().Value)
                {
                    valuesEditAgree = dialog.GetResult();
                }
            }

            if (InputParameter.Header.EditAgree_f == true || valuesEditAgree == AgreeUseInfoDialog.AGREE_ALL || valuesEditAgree == AgreeUseInfoDialog.AGREE_IND)
            {
                // A failed write keeps the window open with its edits.
                if (!SaveAnnotationFile(annotationCollection))
                {
                    MessageBox.Show(this, "アノテーションファイルを保存できませんでした", Properties.Resources.TITLE_ERROR, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                SaveCountFile(annotationCollection);
                SaveAnnotationRevisedFile();
                // Marking the stack as saved before Close makes isSaveNeeded false, so
                // ConfirmDiscardChanges in the closing handler does not ask.
                commandStack.saveIsDone();
                Close();
            }
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Close goes through cytoImageViewer_Closing, which asks before discarding unsaved
            // changes.
            Close();
        }

        private void imageCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A plain left press on the canvas ends Edit or Delete mode by unchecking the toggle
            // and raising its click, which sets editMode to None. The rest of this handler then
            // treats the same press as a normal-mode press. New mode is not ended here because its
            // clicks place pins.
            if (editMode == EditMode.Edit || editMode == EditMode.Delete)
            {
                if (Keyboard.Modifiers == ModifierKeys.None && sender is Canvas)
                {
                    if (editMode == EditMode.Edit)
                    {
                        editButton.IsChecked = false;
                        editButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    }
                    else if (editMode == EditMode.Delete)
                    {
                        deleteButton.IsChecked = false;
                        deleteButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    }
                }
            }

            if (editMode == EditMode.None)
            {
                if (Keyboard.Modifiers != ModifierKeys.Alt)
                {
                    // NewPin attaches this handler to each pin as well, so sender tells whether a
                    // pin or the canvas was pressed.
                    if (sender is Pin)
                    {
                        Pin pin = sender as Pin;
                        if (e.ClickCount == 1)
                        {
                            if (IsHistoryBrowsing() == false)
                            {
                                // A single press on a pin starts tracking a possible drag. The
                                // move is recorded on release in imageCanvas_MouseLeftButtonUp.
                                moveTracker = new MoveTracker(imageCanvas, pin);
                                moveTracker.OnMouseButtonDown(e);
                            }
                        }
                        else if (e.ClickCount == 2)
                        {
                            if (IsHistoryBrowsing() == false)
                            {
                                EditPins(pinSelection);
                                e.Handled = true;
                            }
                        }
                    }
                    else if (sender is Canvas)
                    {
                        Canvas canvas = sender as Canvas;
                        if (e.ClickCount == 1)
                        {
                            // When the same press also reaches the canvas handler after a pin has
                            // created moveTracker, this check keeps the press from starting a pan
                            // as well.
                            if (moveTracker == null)
                            {
                                panEffector = new PanEffector(imageViewer, canvas);
                                panEffector.OnMouseButtonDown(e);
                                e.Handled = true;
                            }
                        }
                        else if (e.ClickCount == 2)
                        {
                            if (IsHistoryBrowsing() == false)
                            {
                                // Double-clicking empty canvas opens the new-pin dialog for that
                                // point.
                                leftClickedPosition = e.GetPosition(imageCanvas);
                                UpdateCommandUI();

                                CreatePin(leftClickedPosition);
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            else if (editMode == EditMode.Edit)
            {
                // In the edit modes, a press on a pin is only marked handled, and the action
                // happens on release. A press on the canvas still pans.
                if (Keyboard.Modifiers != ModifierKeys.Alt)
                {
                    if (sender is Pin)
                    {
                        e.Handled = true;
                    }
                    else if (sender is Canvas)
                    {
                        Canvas canvas = sender as Canvas;
                        panEffector = new PanEffector(imageViewer, canvas);
                        panEffector.OnMouseButtonDown(e);
                        e.Handled = true;
                    }
                }
            }
            else if (editMode == EditMode.New)
            {
                if (Keyboard.Modifiers != ModifierKeys.Alt)
                {
                    if (sender is Pin)
                    {
                        e.Handled = true;
                    }
                    else if (sender is Canvas)
                    {
                        Canvas canvas = sender as Canvas;
                        panEffector = new PanEffector(imageViewer, canvas);
                        panEffector.OnMouseButtonDown(e);
                        e.Handled = true;
                    }
                }
            }
            else if (editMode == EditMode.Delete)
            {
                if (Keyboard.Modifiers != ModifierKeys.Alt)
                {
                    if (sender is Pin)
                    {
                        e.Handled = true;
                    }
                    else if (sender is Canvas)
                    {
                        Canvas canvas = sender as Canvas;
                        panEffector = new PanEffector(imageViewer, canvas);
                        panEffector.OnMouseButtonDown(e);
                        e.Handled = true;
                    }
                }
            }
        }

        private void imageCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is always tracked for the status bar. A pin drag takes priority over a
            // pan.
            mousePosition = e.GetPosition(imageCanvas);
            if (moveTracker != null)
            {
                moveTracker.OnMouseMove(e);
                e.Handled = true;
            }
            else if (panEffector != null)
            {
                panEffector.OnMouseMove(e);
                e.Handled = true;
            }
            UpdateStatusBar();
        }

        private void imageCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (moveTracker != null)
            {
                moveTracker.OnMouseButtonUp(e);
                // A MovePinCommand is recorded only when the tracker reports Handled. The last
                // editor is changed before the command, and its previous value is passed along, so
                // the command has both old and new positions and editors.
                if (moveTracker.Handled)
                {
                    Pin pin = moveTracker.Target;
                    string oldLastPerson = pin.Annotation.LastPerson;
                    pin.Annotation.LastPerson = GetEditorName();
                    commandStack.execute(new MovePinCommand(pin, moveTracker.NewPosition, moveTracker.OldPosition, pin.Annotation.LastPerson, oldLastPerson));
                }
                e.Handled = moveTracker.Handled;
                // Cleared on every release so that the next press starts fresh.
                moveTracker = null;
            }

            // inPan holds panEffector.Handled for this release. When it is true, the plain-click
            // deselect and the New-mode pin creation below are skipped.
            bool inPan = false;
            if (panEffector != null)
            {
                panEffector.OnMouseButtonUp(e);
                inPan = panEffector.Handled;
                e.Handled = panEffector.Handled;
                panEffector = null;
            }

            if (e.Handled == false)
            {
                // The clicked point moves only when neither the tracker nor the pan handled the
                // release.
                leftClickedPosition = e.GetPosition(imageCanvas);
            }

            if (editMode == EditMode.None)
            {
                if (sender is Pin)
                {
                    Pin pin = sender as Pin;
                    // Shift toggles the pin in the selection, Ctrl makes it primary, Alt adds a
                    // new pin at the point, and no modifier selects only this pin.
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        pinSelection.SelectExtended(pin);
                        e.Handled = true;
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        pinSelection.SelectFocus(pin);
                        e.Handled = true;
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Alt)
                    {
                        if (IsHistoryBrowsing() == false)
                        {
                            Point position = e.GetPosition(imageCanvas);
                            CreatePin(position);
                            e.Handled = true;
                        }
                    }
                    else // NONE
                    {
                        SelectPin(pin);
                        e.Handled = true;
                    }
                }
                else if (sender is Canvas)
                {
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Alt)
                    {
                        if (IsHistoryBrowsing() == false)
                        {
                            Point position = e.GetPosition(imageCanvas);
                            CreatePin(position);
                            e.Handled = true;
                        }
                    }
                    else // NONE
                    {
                        // A plain click on empty canvas clears the selection, unless the release
                        // ended a pan.
                        if (inPan == false)
                        {
                            pinSelection.DeselectAll();
                            e.Handled = true;
                        }
                    }
                }
            }
            else
            {
                if (sender is Pin)
                {
                    var pin = sender as Pin;
                    switch (editMode)
                    {
                        // In Edit mode, clicking a pin selects it and opens the single-pin edit
                        // dialog.
                        case EditMode.Edit:
                            SelectPin(pin);
                            UpdateCommandUI();
                            EditPin(pin);
                            e.Handled = true;
                            break;
                        case EditMode.New:
                            // A release that ended a pan adds no pin.
                            if (inPan == false)
                            {
                                Point position = e.GetPosition(imageCanvas);
                                CreatePin(position);
                                e.Handled = true;
                            }
                            break;
                        case EditMode.Delete:
                            // Delete mode removes the clicked pin at once, through an undoable
                            // command and without a dialog.
                            DeletePin(pin);
                            e.Handled = true;
                            break;
                        default:
                            break;
                    }
                }
                else if (sender is Canvas)
                {
                    switch (editMode)
                    {
                        // In New mode on empty canvas, the click point becomes
                        // leftClickedPosition, so the crosshair shows there while the dialog is
                        // open.
                        case EditMode.New:
                            if (inPan == false)
                            {
                                leftClickedPosition = e.GetPosition(imageCanvas);
                                UpdateCommandUI();

                                CreatePin(leftClickedPosition);
                                e.Handled = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            UpdateCommandUI();
        }

        private void imageCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A right press with no modifiers leaves any edit mode by unchecking its toggle and
            // raising the click, as the left-button handler does.
            if (editMode != EditMode.None)
            {
                if (Keyboard.Modifiers == ModifierKeys.None)
                {
                    if (editMode == EditMode.Edit)
                    {
                        editButton.IsChecked = false;
                        editButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    }
                    else if (editMode == EditMode.New)
                    {
                        newButton.IsChecked = false;
                        newButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    }
                    else if (editMode == EditMode.Delete)
                    {
                        deleteButton.IsChecked = false;
                        deleteButton.RaiseEvent(new RoutedEventArgs(ToggleButton.ClickEvent));
                    }
                }
            }
        }

        private void imageCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Recorded on every right release, so the context menu's paste and new-pin items later
            // use this point.
            rightClickedPosition = e.GetPosition(imageCanvas);

            if (editMode == EditMode.None)
            {
                if (sender is Pin)
                {
                    Pin pin = sender as Pin;
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                    {
                        pinSelection.SelectExtended(pin);
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        pinSelection.SelectFocus(pin);
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Alt)
                    {
                        // Alt+right-click deletes the pin without a dialog, except while history
                        // is being browsed.
                        if (IsHistoryBrowsing() == false)
                        {
                            DeletePin(pin);
                            e.Handled = true;
                        }
                    }
                    else // NONE
                    {
                        SelectPin(pin);
                    }
                }
            }
            UpdateCommandUI();
        }

        private void imageCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Pins are resized after each zoom step so they keep their on-screen size.
            zoomEffector.OnMouseWheel(e);
            RefreshPinSize(pinCollection);
            UpdateStatusBar();
        }

        private void cytoImageViewer_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Left and Right arrows step through pins only while something is selected.
            if (e.Key == Key.Left)
            {
                if (pinSelection.Count > 0)
                {
                    prevCytoButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
            else if (e.Key == Key.Right)
            {
                if (pinSelection.Count > 0)
                {
                    nextCytoButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
            }
        }

        private void imageCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            // The constructor hooks this to the window's KeyDown, so these shortcuts fire
            // whichever control has focus, as long as the key reaches the window. Each key maps to
            // the same menu item or pad button as the mouse path.
            if (e.Key == Key.A)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    selectAllMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if (e.Key == Key.C)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    copyMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if (e.Key == Key.V)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    if (IsHistoryBrowsing() == false)
                    {
                        Point position;
                        // With a selection, pasting goes 10 pixels right and down of the primary
                        // pin. Otherwise it uses the last left click, which may be NaN; in that
                        // case each pasted pin keeps its own coordinates plus 10.
                        if (pinSelection.Count > 0)
                        {
                            position = pinSelection[0].Position;
                            position = position + new Vector(10.0, 10.0);
                        }
                        else
                        {
                            position = leftClickedPosition;
                        }
                        PastePinFromClipboard(position);
                    }
                }
            }
            else if (e.Key == Key.X)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    cutMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if (e.Key == Key.Y)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    redoMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if (e.Key == Key.Z)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    undoMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
                }
            }
            else if ((e.Key == Key.NumPad0 || e.Key == Key.D0) && Keyboard.Modifiers == ModifierKeys.Control)
            {
                // Ctrl with either zero key fits the view. This is checked before the pad keys, so
                // Ctrl+0 never judges a pin as 0.
                fitWithinViewMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            }
            else if (e.Key == Key.Delete)
            {
                deletePinMenu.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
            }
            else if (IsHistoryBrowsing() == false &&
                (RaiseJudgeCytoButton(e.Key, Key.NumPad1, "1") || RaiseJudgeCytoButton(e.Key, Key.NumPad2, "2") || RaiseJudgeCytoButton(e.Key, Key.NumPad3, "3") ||
                RaiseJudgeCytoButton(e.Key, Key.NumPad4, "4") || RaiseJudgeCytoButton(e.Key, Key.NumPad5, "5") || RaiseJudgeCytoButton(e.Key, Key.NumPad6, "6") ||
                RaiseJudgeCytoButton(e.Key, Key.NumPad7, "7") || RaiseJudgeCytoButton(e.Key, Key.NumPad8, "8") || RaiseJudgeCytoButton(e.Key, Key.NumPad9, "9") ||
                RaiseJudgeCytoButton(e.Key, Key.NumPad0, "0") || RaiseJudgeCytoButton(e.Key, Key.Add, "+") || RaiseJudgeCytoButton(e.Key, Key.Subtract, "-") ||
                RaiseJudgeCytoButton(e.Key, Key.Decimal, ".") || RaiseJudgeCytoButton(e.Key, Key.D1, "1") || RaiseJudgeCytoButton(e.Key, Key.D2, "2") ||
                RaiseJudgeCytoButton(e.Key, Key.D3, "3") || RaiseJudgeCytoButton(e.Key, Key.D4, "4") || RaiseJudgeCytoButton(e.Key, Key.D5, "5") ||
                RaiseJudgeCytoButton(e.Key, Key.D6, "6") || RaiseJudgeCytoButton(e.Key, Key.D7, "7") || RaiseJudgeCytoButton(e.Key, Key.D8, "8") ||
                RaiseJudgeCytoButton(e.Key, Key.D9, "9") || RaiseJudgeCytoButton(e.Key, Key.D0, "0") || RaiseJudgeCytoButton(e.Key, Key.OemPeriod, ".")))
            {
                // ショートカットは通常ピンであればピンの選択が有無にかかわらず可能
            }
            UpdateCommandUI();
        }

        private bool RaiseJudgeCytoButton(Key key, Key keyOnButton, string keyString)
        {
            // Looks for the key button whose text equals keyString. It returns true once a match
            // is found, even if that button is disabled, and that stops the || chain in
            // imageCanvas_KeyDown. False means no button carries that key text.
            if (key == keyOnButton)
            {
                foreach (Button button in this.judgeCytoKeyStack.Children)
                {
                    if ((string)button.Content == keyString) // 日本語はIME有/無で小文字が入力されることも
                    {
                        if (button.IsEnabled)
                        {
                            button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        // Pin

        private void SelectPin(Pin pin)
        {
            // A null pin, as PrevPin or NextPin return at either end, is ignored. Otherwise the
            // pin becomes the clicked point, and the view scrolls to it if it lies outside the
            // viewport.
            if (pin != null)
            {
                pinSelection.Select(pin);
                leftClickedPosition = pin.Position;
                if (IsPinWithinView(pin) == false)
                {
                    PanViewOnPin(pin);
                    UpdateCommandUI();
                }
            }
        }

        private void SelectPin(List<Pin> pins)
        {
            // An empty list clears the selection. Otherwise the primary pin sets the clicked point
            // and drives scrolling.
            pinSelection.Select(pins);
            if (pinSelection.Count > 0)
            {
                Pin pin = pinSelection[0];
                leftClickedPosition = pin.Position;
                if (IsPinWithinView(pin) == false)
                {
                    PanViewOnPin(pin);
                    UpdateCommandUI();
                }
            }
        }

        private void DeselectPin(Pin pin)
        {
            pinSelection.Deselect(pin);
        }

        private void DeselectPin(List<Pin> pins)
        {
            pinSelection.Deselect(pins);
        }

        private Pin PrevPin()
        {
            // Works in grid order. With no selection, indices stays empty and the last pin is
            // chosen. Otherwise the loop walks down from the highest selected index and stops at
            // the first one whose predecessor is unselected; that predecessor is the result.
            List<Pin> pins = SortedPinCollection();
            if (pins.Count > 0)
            {
                List<int> indices = new List<int>();
                foreach (Pin pin in pinSelection)
                {
                    int index = pins.FindIndex(x => x == pin);
                    if (index != -1)
                    {
                        indices.Add(index);
                    }
                }

                // 選択されているすべてのcellの、次に出現する選択されていないセルにフォーカスを移動。存在しない場合は、最終は除く選択されているpinの末尾。
                indices.Sort();
                int targetIndex = pins.Count - 1;
                // Example with 6 pins and {1, 3, 4} selected: 4 - 1 = 3 is selected, so the loop
                // continues; 3 - 1 = 2 is not above 1, so the target is 2. With {0, 1} the target
                // becomes -1.
                for (int i = indices.Count - 1; i >= 0; --i)
                {
                    if (i > 0)
                    {
                        if (indices[i] - 1 <= indices[i - 1])
                        {
                            // 選択されているセルの前が、さらに選択されているセル
                            continue;
                        }
                        else
                        {
                            // 選択されているセルの間に選択されていないセル
                            targetIndex = indices[i] - 1;
                            break;
                        }
                    }
                    else
                    {
                        // 選択されているセルの前に選択されないセル
                        targetIndex = indices[i] - 1;
                        break;
                    }
                }

                // An out-of-range target, such as -1 when the selected run starts at the first
                // pin, gives null.
                if (targetIndex >= 0 && targetIndex < pins.Count)
                {
                    return pins[targetIndex];
                }
            }
            return null;
        }

        private Pin NextPin()
        {
            // Mirror of PrevPin. With no selection, targetIndex stays 0 and the first pin is
            // chosen. Otherwise the loop walks up from the lowest selected index and returns the
            // first unselected index after a selected one.
            List<Pin> pins = SortedPinCollection();
            if (pins.Count > 0)
            {
                List<int> indices = new List<int>();
                foreach (Pin pin in pinSelection)
                {
                    int index = pins.FindIndex(x => x == pin);
                    if (index != -1)
                    {
                        indices.Add(index);
                    }
                }

                // 選択されているすべてのpinの、次に出現する選択されていないpinにフォーカスを移動。存在しない場合は、最初は除く選択されているpinの先頭。
                indices.Sort();
                int targetIndex = 0;
                // Example with 6 pins and {1, 2, 4} selected: 1 + 1 >= 2 continues, and 2 + 1 < 4
                // gives 3. With {4, 5} the target is 6, which is out of range, so the result is
                // null.
                for (int i = 0; i < indices.Count; ++i)
                {
                    if (i < indices.Count - 1)
                    {
                        if (indices[i] + 1 >= indices[i + 1])
                        {
                            // 適切
                            continue;
                        }
                        else
                        {
                            // 選択されているセルの間に選択されていないセル
                            targetIndex = indices[i] + 1;
                            break;
                        }
                    }
                    else
                    {
                        // 選択されているセルの後に選択されないセル
                        targetIndex = indices[i] + 1;
                        break;
                    }
                }

                if (targetIndex >= 0 && targetIndex < pins.Count)
                {
                    return pins[targetIndex];
                }
            }
            return null;
        }

        private void EditPin(Pin pin)
        {
            PinEditDialog dialog = new PinEditDialog();
            dialog.Owner = this;
            dialog.Title = Properties.Resources.TITLE_EDIT_ANNOTATION_DIALOG;
            // The dialog edits a fresh Annotation holding only the judgement, probability, colour
            // and current editor, so cancelling leaves the pin untouched. Probability and person
            // are read-only in the dialog.
            dialog.Annotation = new Annotation()
            {
                Judgement = pin.Annotation.Judgement,
                Probability = pin.Annotation.Probability,
                PinColor = pin.Annotation.PinColor,
                LastPerson = GetEditorName()
            };
            dialog.IsProbabilityReadOnly = true;
            dialog.IsPersonReadOnly = true;
            SetDialogPosition(dialog, pin, pin.Position);
            if (dialog.ShowDialog() == true)
            {
                // Taken before the change, as in judgeCytoButton_Click, so the selection moves on
                // to it afterwards.
                Pin nextPin = NextPin();
                commandStack.execute(new ModifyPinCommand(pin, dialog.Annotation));

                // A name that is not in the list is added to the organ's name file and gets a pad
                // button whose key is empty.
                if (dialog.IsNewCytoName)
                {
                    CellNameData nameData = AddToCytoNameList(dialog.Annotation.DisplayJudgement);
                    AddJudgeCytoPad(nameData, Globals.GetOrganToCellNameList(Globals.OrganName));
                }

                pin.Refresh();
                RefreshGridItems();
                UpdateCommandUI();

                if (nextPin != null)
                {
                    SelectPin(nextPin);
                    UpdateCommandUI();
                }
            }
        }

        private void EditPins(List<Pin> pins)
        {
            if (pins.Count > 0)
            {
                // 複数選択時に判定色がいろいろになることはChangeInfo時に考えられているのでEditPinsは含まない
                PinEditDialog dialog = new PinEditDialog();
                dialog.Owner = this;
                dialog.Title = Properties.Resources.TITLE_EDIT_ANNOTATION_DIALOG;
                // Filled from the primary pin's values only. ModifyPinsCommand applies the
                // dialog's result to every pin in the list.
                dialog.Annotation = new Annotation()
                {
                    Judgement = pins[0].Annotation.Judgement,
                    Probability = pins[0].Annotation.Probability,
                    PinColor = pins[0].Annotation.PinColor,
                    LastPerson = GetEditorName()
                };
                dialog.IsProbabilityReadOnly = true;
                dialog.IsPersonReadOnly = true;
                SetDialogPosition(dialog, pins[0], pins[0].Position);
                if (dialog.ShowDialog() == true)
                {
                    Pin nextPin = NextPin();
                    commandStack.execute(new ModifyPinsCommand(pins, dialog.Annotation));

                    if (dialog.IsNewCytoName)
                    {
                        CellNameData nameData = AddToCytoNameList(dialog.Annotation.DisplayJudgement);
                        AddJudgeCytoPad(nameData, Globals.GetOrganToCellNameList(Globals.OrganName));
                    }

                    RefreshPins(pins);
                    RefreshGridItems();
                    UpdateCommandUI();

                    if (nextPin != null)
                    {
                        SelectPin(nextPin);
                        UpdateCommandUI();
                    }
                }
            }
        }

        private Pin CreatePin(Point position)
        {
            PinEditDialog dialog = new PinEditDialog();
            dialog.Owner = this;
            dialog.Title = Properties.Resources.TITLE_NEW_ANNOTATION_DIALOG;

            // The defaults come from the first name in the organ's list, shown in the current
            // encoding, together with that name's pin colour. With an empty list the judgement is
            // empty and the colour stays green.
            string displayJudgement = "";
            Color pinColor = Colors.Green;
            CellNameDataList nameDataList = Globals.GetOrganToCellNameList(Globals.OrganName);
            if (nameDataList != null && nameDataList.Count > 0)
            {
                displayJudgement = CellNameDataListHelper.CellNameInEncoding(nameDataList, Globals.CytoEncoding, nameDataList[0].English); // 第一候補を表示言語で
            }
            if (nameDataList.Count > 0)
            {
                pinColor = CellNameDataListHelper.CellColorInEnglish(nameDataList, nameDataList[0].English, pinColor);                     // 第一候補を英語→ピン色で
            }

            // The number is provisional: with 20 annotations the new one gets 21. X and Y are
            // truncated to whole pixels, so 12.7 becomes 12.
            Annotation newAnnotation = new Annotation()
            {
                Number = annotationCollection.Count + 1,  // 仮番号
                X = (int)position.X,
                Y = (int)position.Y,
                DisplayJudgement = displayJudgement,
                Probability = 100.0,
                PinColor = pinColor,
                LastPerson = GetEditorName()
            };
            dialog.Annotation = newAnnotation;
            SetDialogPosition(dialog, null, position);

            // Cancelling returns null and adds nothing. On OK the pin is added through
            // AddPinCommand, which receives all three collections.
            if (dialog.ShowDialog() == true)
            {
                Pin newPin = NewPin();
                newPin.Annotation = newAnnotation;
                newPin.Position = position;
                commandStack.execute(new AddPinCommand(newPin, pinCollection, annotationCollection, filteredCollection));

                if (dialog.IsNewCytoName)
                {
                    CellNameData nameData = AddToCytoNameList(dialog.Annotation.DisplayJudgement);
                    AddJudgeCytoPad(nameData, Globals.GetOrganToCellNameList(Globals.OrganName));
                }

                SelectPin(newPin);
                // The new pin is sized for the current zoom, the same as loaded pins.
                RefreshPinSize(newPin);
                RefreshGridItems();
                UpdateCommandUI();
                return newPin;
            }
            return null;
        }

        private void CreatePinFrom(List<Annotation> annotations)
        {
            // Used for loading and for history browsing. Pins go straight onto the canvas and into
            // pinCollection without commands, so creating them cannot be undone.
            foreach (Annotation annotation in annotations)
            {
                Pin pin = NewPin();
                pin.Annotation = annotation;
                pin.Position = new Point(annotation.X, annotation.Y);
                pin.AddToContainer();
                pinCollection.Add(pin);
            }
            UpdateCommandUI();
        }

        private void DeletePin(Pin pin)
        {
            // The pin is deselected first so that it does not stay in pinSelection after removal.
            DeselectPin(pin);
            commandStack.execute(new RemovePinCommand(pin, pinCollection, annotationCollection, filteredCollection));
            RefreshGridItems();
            UpdateCommandUI();
        }

        private void DeletePin(List<Pin> pins)
        {
            DeselectPin(pins);
            commandStack.execute(new RemovePinsCommand(pins, pinCollection, annotationCollection, filteredCollection));
            RefreshGridItems();
            UpdateCommandUI();
        }

        private void CopyPinToClipboard()
        {
            if (pinSelection.Count > 0)
            {
                try
                {
                    // シリアライズされたアノテーションはxmlのみ出力されるため、xmlをまとめてクリップボードにコピーします。
                    AnnotationSerializer serializer = new AnnotationSerializer();
                    // The selected annotations, in selection order, are wrapped in a one-entry
                    // history, so the same serializer saves them here and loads them back in
                    // PastePinFromClipboard.
                    List<Annotation> selectedCollection = pinSelection.ConvertAll(pin => pin.Annotation);
                    AnnotationHistory.Entry entry = new AnnotationHistory.Entry();
                    entry.Annotations.AddRange(selectedCollection);
                    serializer.AnnotationHistory.Entries.Add(entry);
                    string data;
                    if (serializer.SaveToText(out data))
                    {
                        // The text is stored under the private format, which paste checks for, and
                        // also as plain text for other programs.
                        DataObject bundle = new DataObject();
                        bundle.SetData(ANNOTATION_DATA_FORMAT, data);
                        bundle.SetData(DataFormats.Text, data);
                        Clipboard.SetDataObject(bundle);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Instance.Error(exception.Message, exception);
                }
            }
        }

        private List<Pin> PastePinFromClipboard(Point position)
        {
            if (Clipboard.ContainsData(ANNOTATION_DATA_FORMAT))
            {
                List<Pin> pins = new List<Pin>();
                try
                {
                    // Inside the try, so a clipboard held open by another program is logged.
                    string data = (string)Clipboard.GetData(ANNOTATION_DATA_FORMAT);
                    AnnotationSerializer serializer = new AnnotationSerializer();
                    // Uses the latest entry of the pasted history. Each pin gets probability 100,
                    // the current editor and a provisional number, and is sized for the current
                    // zoom before AddPinsCommand adds them all in one command.
                    if (serializer.LoadFromText(data))
                    {
                        foreach (Annotation annotation in serializer.AnnotationHistory.Latest.Annotations)
                        {
                            Pin pin = NewPin();
                            pin.Annotation = annotation;
                            pin.Annotation.Number = annotationCollection.Count + 1; // 仮番号
                            pin.Annotation.Probability = 100.0;
                            pin.Annotation.LastPerson = GetEditorName();

                            // With a valid point, pins are placed from it in 10-pixel diagonal
                            // steps, so from (100, 100) three pins land at (100, 100), (110, 110)
                            // and (120, 120). A NaN point instead offsets each pin 10 pixels from
                            // its own coordinates. position is a copy of the struct, so the
                            // caller's point does not change.
                            if (double.IsNaN(position.X) == false && double.IsNaN(position.Y) == false)
                            {
                                pin.Position = position;
                                position.X += 10.0;
                                position.Y += 10.0;
                            }
                            else
                            {
                                pin.Position = new Point(pin.Annotation.X + 10, pin.Annotation.Y + 10);
                            }
                            RefreshPinSize(pin);

                            pins.Add(pin);
                        }
                    }

                    commandStack.execute(new AddPinsCommand(pins, pinCollection, annotationCollection, filteredCollection));
                    SelectPin(pins);
                    UpdateCommandUI();
                    return pins;
                }
                catch (Exception exception)
                {
                    Logger.Instance.Error(exception.Message, exception);
                }
            }
            return null;
        }

        private bool IsPinWithinView(Pin pin)
        {
            if (pin != null)
            {
                // The viewport's corners are translated into canvas coordinates, so the test
                // accounts for both the zoom and the scroll offset.
                Rect viewRect = new Rect(imageViewer.TranslatePoint(new Point(0.0, 0.0), imageCanvas),
                                         imageViewer.TranslatePoint(new Point(imageViewer.ViewportWidth, imageViewer.ViewportHeight), imageCanvas));
                return viewRect.Contains(pin.Position);
            }
            return false;
        }

        private void PanViewOnPin(Pin pin)
        {
            if (pin != null)
            {
                const double zoom = 1.0;
                Point destination = pin.Position;
                // Scales canvas coordinates to extent coordinates and then centres the pin. For
                // example, a canvas 1000 wide with an extent of 2000, a viewport of 800 and a pin
                // at X 300 gives 300 × 2 − 400 = 200 as the horizontal offset.
                double xscale = imageViewer.ExtentWidth / imageCanvas.Width;
                double yscale = imageViewer.ExtentHeight / imageCanvas.Height;
                imageViewer.ScrollToHorizontalOffset((destination.X * xscale * zoom) - (imageViewer.ViewportWidth / 2.0));
                imageViewer.ScrollToVerticalOffset((destination.Y * yscale * zoom) - (imageViewer.ViewportHeight / 2.0));
            }
        }

        private void DrawLocationCrossHair(Pin pin)
        {
            DrawLocationCrossHair(pin.Position);
        }

        private void DrawLocationCrossHair(Point position)
        {
            ClearLocationCrossHair();
            // Removes the old lines first, then draws red 2-pixel lines through the point across
            // the full canvas width and height. The lines are not hit-test visible, so clicks
            // still reach the pins and the canvas.
            horizontalLocationCross = DrawHorizontalLine(imageCanvas, 0.0, imageCanvas.Width, position.Y, Brushes.Red, 2.0);
            verticalLocationCross = DrawVerticalLine(imageCanvas, position.X, 0.0, imageCanvas.Height, Brushes.Red, 2.0);
        }

        private void ClearLocationCrossHair()
        {
            horizontalLocationCross = ClearLine(imageCanvas, horizontalLocationCross);
            verticalLocationCross = ClearLine(imageCanvas, verticalLocationCross);
        }

        private void DrawLocationCrossHairOnPiece(Pin pin)
        {
            DrawLocationCrossHairOnPiece(pin.Position);
        }

        private void DrawLocationCrossHairOnPiece(Point position)
        {
            ClearLocationCrossHairOnPiece();
            // A small cross reaching 10 pixels to each side of the point, drawn on the piece
            // canvas.
            horizontalLocationCrossOnPiece = DrawHorizontalLine(pieceCanvas, position.X - 10.0, position.X + 10.0, position.Y, Brushes.Red, 2.0);
            verticalLocationCrossOnPiece = DrawVerticalLine(pieceCanvas, position.X, position.Y - 10.0, position.Y + 10.0, Brushes.Red, 2.0);
        }

        private void ClearLocationCrossHairOnPiece()
        {
            horizontalLocationCrossOnPiece = ClearLine(pieceCanvas, horizontalLocationCrossOnPiece);
            verticalLocationCrossOnPiece = ClearLine(pieceCanvas, verticalLocationCrossOnPiece);
        }

        private Line DrawHorizontalLine(Canvas canvas, double x1, double x2, double y, Brush brush, double thickness)
        {
            Line line = new Line();
            line.Stroke = brush;
            line.StrokeThickness = thickness;
            line.IsHitTestVisible = false;
            line.X1 = x1;
            line.Y1 = y;
            line.X2 = x2;
            line.Y2 = y;
            canvas.Children.Add(line);

            return line;
        }

        private Line DrawVerticalLine(Canvas canvas, double x, double y1, double y2, Brush brush, double thickness)
        {
            Line line = new Line();
            line.Stroke = brush;
            line.StrokeThickness = thickness;
            line.IsHitTestVisible = false;
            line.X1 = x;
            line.Y1 = y1;
            line.X2 = x;
            line.Y2 = y2;
            canvas.Children.Add(line);

            return line;
        }

        private Line ClearLine(Canvas canvas, Line line)
        {
            // Returns null so callers can clear their field in the same assignment. A null line is
            // ignored.
            if (line != null)
            {
                canvas.Children.Remove(line);
            }
            return null;
        }

        private void UpdateStatusBar()
        {
            // Shows whole-number coordinates and the zoom as a percentage, so a zoom of 1.5 shows
            // 150%.
            guidance.Text = string.Format("X: {0} Y: {1}  倍率: {2}%", mousePosition.X.ToString("F0"), mousePosition.Y.ToString("F0"), (zoomEffector.Zoom * 100.0).ToString("F0"));
        }

        private void UpdateCommandUI()
        {
            // The central refresh, called after nearly every action, which works out all UI state
            // from the data fields. The edit and delete modes need at least one pin, and nothing
            // that changes data is enabled while history is being browsed.
            bool historyBrowsing = IsHistoryBrowsing();
            editButton.IsEnabled = pinCollection.Count > 0 && historyBrowsing == false;
            newButton.IsEnabled = historyBrowsing == false;
            deleteButton.IsEnabled = pinCollection.Count > 0 && historyBrowsing == false;
            // A toggle that has just been disabled is also unchecked, so a disabled mode never
            // stays checked.
            if (editButton.IsEnabled == false)
            {
                editButton.IsChecked = false;
            }
            if (newButton.IsEnabled == false)
            {
                newButton.IsChecked = false;
            }
            if (deleteButton.IsEnabled == false)
            {
                deleteButton.IsChecked = false;
            }
            // While browsing, no mode is left set, as when a toggle is unchecked by hand.
            if (historyBrowsing)
            {
                editMode = EditMode.None;
                imageCanvas.Cursor = Cursors.Arrow;
            }

            // Previous needs an entry before the current one, and next needs an entry after it. A
            // single-entry list enables neither.
            prevImageButton.IsEnabled = InputParameter.Entries != null && InputParameter.Entries.Count > 1 && InputParameter.Header.SelectedIndex > 0;
            nextImageButton.IsEnabled = InputParameter.Entries != null && InputParameter.Entries.Count > 1 && InputParameter.Header.SelectedIndex < InputParameter.Entries.Count - 1;

            // The pad buttons need a selection, because a judgement applies to the selected pins.
            foreach (Button button in this.judgeCytoStack.Children)
            {
                button.IsEnabled = (pinSelection.Count > 0) && (historyBrowsing == false);
            }
            foreach (Button button in this.judgeCytoKeyStack.Children)
            {
                button.IsEnabled = (pinSelection.Count > 0) && (historyBrowsing == false);
            }

            // Accept is enabled only while the command stack reports unsaved changes.
            acceptButton.IsEnabled = commandStack.isSaveNeeded();
            // The order matters. Visibility and the filtered list are updated before the grid
            // selection and prev/next, which read the grid. UpdateCytoNameLabel clears pieceCanvas
            // before UpdateLocationCrossHair draws the piece cross on it.
            UpdatePinVisibility();
            UpdateFilteredCollection();
            UpdateFilterButton();
            UpdateGridSelection();
            prevCytoButton.IsEnabled = PrevPin() != null;
            nextCytoButton.IsEnabled = NextPin() != null;
            UpdatePieceImage();
            UpdateCytoNameLabel();
            UpdateHistoryCounter();
            UpdateLocationCrossHair();
        }

        private void UpdatePinVisibility()
        {
            foreach (var pin in pinCollection)
            {
                // A pin is shown only when its toggle is on and the filter, if any, passes it. Its
                // label follows the same rule with the name toggle.
                pin.Show(showPinEnabled && (pinFilter == null || pinFilter.Filters(pin)));
                pin.ShowLabel(showCytoNameEnabled && (pinFilter == null || pinFilter.Filters(pin)));
            }
        }

        private void UpdateFilteredCollection()
        {
            // Updates filteredCollection in place, keeping it sorted by Number. For example, with
            // numbers 1, 3 and 5 shown, adding 4 inserts it before 5. When no larger number
            // exists, the loop ends with index equal to Count and the annotation is appended.
            foreach (var annotation in annotationCollection)
            {
                if (pinFilter == null || pinFilter.Filters(annotation))
                {
                    if (filteredCollection.Contains(annotation) == false)
                    {
                        int index = 0;
                        for (; index < filteredCollection.Count; ++index)
                        {
                            if (filteredCollection[index].Number > annotation.Number)
                            {
                                filteredCollection.Insert(index, annotation);
                                break;
                            }
                        }
                        if (index >= filteredCollection.Count)
                        {
                            filteredCollection.Add(annotation);
                        }
                    }
                }
                else
                {
                    if (filteredCollection.Contains(annotation) == true)
                    {
                        filteredCollection.Remove(annotation);
                    }
                }
            }
        }

        private void UpdateFilterButton()
        {
            // The design-time caption is used as a format string that receives the shown/total
            // count, such as (12/20). The button turns orange and stops taking focus while the
            // filter hides any annotation.
            pinFilterButton.Content = string.Format((string)valuesAtDesign["PinFilterButtonCaption"], string.Format("({0}/{1})", filteredCollection.Count, annotationCollection.Count));
            if (filteredCollection.Count == annotationCollection.Count)
            {
                pinFilterButton.Background = (Brush)valuesAtDesign["PinFilterButtonBackground"];
                pinFilterButton.Focusable = true;
            }
            else
            {
                pinFilterButton.Background = Brushes.Orange;
                pinFilterButton.Focusable = false;
            }
        }

        private void UpdateGridSelection()
        {
            List<Pin> gridPins = new List<Pin>();
            foreach (Annotation annotation in annotationGrid.SelectedItems)
            {
                Pin pin = pinCollection.Find(x => x.Annotation == annotation);
                if (pin != null)
                {
                    gridPins.Add(pin);
                }
            }

            // The grid is rewritten only when its selected pins differ from pinSelection in either
            // direction. For example, grid {a} and selection {a, b} differ by b.
            IEnumerable<Pin> deselectPins = gridPins.Except(pinSelection);
            IEnumerable<Pin> selectPins = pinSelection.Except(gridPins);
            if (deselectPins.Count() > 0 || selectPins.Count() > 0)
            {
                if (pinSelection.Count > 0)
                {
                    // Every row except the last is added while updatingAnnotationGrid is set, so
                    // their SelectionChanged events are ignored. The flag is cleared before the
                    // last add, so that one event runs the normal handler once with the full grid
                    // selection.
                    updatingAnnotationGrid = true;
                    annotationGrid.SelectedItems.Clear();
                    int i = 0;
                    for (; i < pinSelection.Count - 1; ++i)
                    {
                        annotationGrid.SelectedItems.Add(pinSelection[i].Annotation);
                    }
                    updatingAnnotationGrid = false;
                    annotationGrid.SelectedItems.Add(pinSelection[i].Annotation);
                }
                else
                {
                    annotationGrid.SelectedItems.Clear();
                }
            }

            if (pinSelection.Count > 0)
            {
                // Keeps the primary pin's row in view.
                annotationGrid.ScrollIntoView(pinSelection[0].Annotation);
            }
        }

        private void UpdatePieceImage()
        {
            Point destination;
            // 先頭のPinに合わせるのが変化量が量が抑えられていて見やすい
            if (pinSelection.Count > 0)
            {
                destination = pinSelection[0].Position;
            }
            else
            {
                destination = leftClickedPosition;
            }

            if (double.IsNaN(destination.X) == false && double.IsNaN(destination.Y) == false)
            {
                // Centres the point in the piece viewport, clamped so the image edge never moves
                // inside it. Example with a 200×200 viewport, a 1000×800 canvas and the point (50,
                // 700): X gives 100 − 50 = 50, clamped to 0; Y gives 100 − 700 = −600, which is
                // exactly the limit 200 − 800.
                var offset = new Point(pieceViewer.ViewportWidth / 2.0 - destination.X, pieceViewer.ViewportHeight / 2.0 - destination.Y);
                offset.X = Math.Max(Math.Min(0.0, offset.X), pieceViewer.ViewportWidth - pieceCanvas.Width);
                offset.Y = Math.Max(Math.Min(0.0, offset.Y), pieceViewer.ViewportHeight - pieceCanvas.Height);
                pieceTranslateTransform.X = offset.X;
                pieceTranslateTransform.Y = offset.Y;
            }
        }

        private void UpdateCytoNameLabel()
        {
            string cytoName = "";
            if (pinSelection.Count > 0)
            {
                cytoName = CellNameDataListHelper.CellNameInEncoding(Globals.GetOrganToCellNameList(Globals.OrganName), Globals.CytoEncoding, pinSelection[0].Annotation.Judgement);
            }
            cytoNameLabel.Text = string.Format("［{0}］", cytoName);

            if (pinSelection.Count > 0)
            {
                Point destination = pinSelection[0].Position;
                // This is the negation of the piece offset worked out in UpdatePieceImage, so a
                // label drawn at this translation appears at the top-left of the visible piece.
                double translationX = destination.X - pieceViewer.ViewportWidth / 2.0;
                double translationY = destination.Y - pieceViewer.ViewportHeight / 2.0;
                translationX = Math.Min(Math.Max(0.0, translationX), pieceCanvas.Width - pieceViewer.ViewportWidth);
                translationY = Math.Min(Math.Max(0.0, translationY), pieceCanvas.Height - pieceViewer.ViewportHeight);

                TextBlock label = new TextBlock();
                label.FontSize = 20.0;
                label.Text = string.Format("［{0}］", cytoName);

                // 選択を解除したときに表示されている判定名の位置が変わらないよういcytoNameLabelと"同じ＋画像移動分"の位置をCanvasに書き込みます。
                label.RenderTransform = new TranslateTransform(translationX, translationY);
                DropShadowEffect effect = new DropShadowEffect();
                effect.ShadowDepth = 4.0;
                effect.Direction = 330.0;
                effect.Color = Colors.Snow;
                effect.Opacity = 0.75;
                effect.BlurRadius = 4.0;
                label.Effect = effect;

                // Clearing pieceCanvas also removes the piece crosshair lines.
                // UpdateLocationCrossHair redraws them afterwards within UpdateCommandUI.
                pieceCanvas.Children.Clear();
                pieceCanvas.Children.Add(label);
            }
            else
            {
                pieceCanvas.Children.Clear();
            }
        }

        private void UpdateHistoryCounter()
        {
            historyCounter.Text = string.Format("[ {0}/{1} ]", annotationHistoryIndex + 1, annotationHistory.Entries.Count);
            // Shows the 1-based position, such as [ 2/4 ]. The counter is orange while an older
            // entry is shown and has its design-time background on the last entry.
            historyCounter.Background = annotationHistoryIndex + 1 == annotationHistory.Entries.Count ? (Brush)valuesAtDesign["HistoryCounterBackground"] : Brushes.Orange;
        }

        private void UpdateLocationCrossHair()
        {
            // A visible primary pin always gets the crosshair, even with the setting off.
            // Otherwise the setting decides whether a crosshair is drawn at the last clicked
            // point.
            if (pinSelection.Count > 0 && pinSelection[0].IsVisible == true)
            {
                DrawLocationCrossHair(pinSelection[0]);
                DrawLocationCrossHairOnPiece(pinSelection[0]); // 切り出し表示
            }
            else if (showCrossHairEnabled)
            {
                if (double.IsNaN(leftClickedPosition.X) == false && double.IsNaN(leftClickedPosition.Y) == false) // 単にダブルクリックしたとき
                {
                    DrawLocationCrossHair(leftClickedPosition);
                    DrawLocationCrossHairOnPiece(leftClickedPosition);
                }
            }
            else // !showCrossHairEnabled
            {
                ClearLocationCrossHair();
                ClearLocationCrossHairOnPiece();
            }
        }

        private void RefreshAllPins()
        {
            RefreshPins(pinCollection);
        }

        private void RefreshPins(List<Pin> pins)
        {
            foreach (var pin in pins)
            {
                pin.Refresh();
            }
        }

        private void RefreshPinSize(Pin pin)
        {
            // Pins keep their screen size when zoomed in, so a zoom of 2 gives a scale of 0.5. At
            // a zoom of 1 or below the scale stays 1, so pins shrink along with the image.
            double scale = 1.0;
            // ピンアノテーションの親要素はZoomするが、ピン自体はZoomで見た目を変化させないように
            if (zoomEffector.Zoom > 1.0)
            {
                scale /= zoomEffector.Zoom;
            }
            pin.SetSize(scale);
        }

        private void RefreshPinSize(List<Pin> pins)
        {
            foreach (var pin in pins)
            {
                RefreshPinSize(pin);
            }
        }

        private void RefreshCytoPad()
        {
            foreach (Button button in this.judgeCytoStack.Children)
            {
                // Re-labels every name button except skip-over, using its English Tag and the
                // current encoding.
                if (!object.Equals(button.Tag, CYTO_PAD_SKIP_OVER_NAME))
                {
                    // "_" is shown as a space, as AddJudgeCytoPad does.
                    button.Content = CellNameDataListHelper.CellNameInEncoding(Globals.GetOrganToCellNameList(Globals.OrganName), Globals.CytoEncoding, (string)button.Tag).Replace('_', ' ');
                }
            }
        }

        private void RefreshGridItems()
        {
            // Refreshes both the items and the default collection view, so the grid's current sort
            // is applied again after annotation values change.
            annotationGrid.Items.Refresh();
            if (annotationGrid.ItemsSource != null)
            {
                CollectionViewSource.GetDefaultView(annotationGrid.ItemsSource).Refresh();
            }
        }

        private void LookBackHistory(int index)
        {
            // Rebuilds the canvas for one history entry and ignores out-of-range indices.
            // annotationCollection becomes that entry's own list rather than a copy, and the other
            // collections are refilled to match it. Clearing the canvas also removes the old pins
            // and crosshair lines.
            if (index >= 0 && index < annotationHistory.Entries.Count)
            {
                imageCanvas.Children.Clear();
                pinCollection.Clear();
                pinSelection.Clear();

                annotationCollection = annotationHistory.Entries[index].Annotations;
                filteredCollection.Clear();
                foreach (Annotation annotation in annotationCollection)
                {
                    filteredCollection.Add(annotation);
                }

                CreatePinFrom(annotationCollection);
                RefreshPinSize(pinCollection);
            }
        }

        private bool IsHistoryBrowsing()
        {
            // True whenever the shown entry is not the last one, the working entry. With a single
            // entry it is always false.
            return (annotationHistoryIndex != annotationHistory.Entries.Count - 1);
        }

        private void SetDialogPosition(Window dialog, Pin pin, Point pinPosition)
        {
            Point dialogInImageCanvas = pinPosition + DIALOG_DELTA_PIN;
            Point dialogInScrollViewer = imageCanvas.TranslatePoint(dialogInImageCanvas, imageViewer);
            Point topLeftOfScrollViewInMonitor = imageViewer.PointToScreen(new Point(0.0, 0.0));
            // Left is capped so the dialog's right edge stays within the work area's width. Top
            // puts the dialog's bottom edge at the offset point, but never above the top of the
            // screen.
            dialog.Left = Math.Min(topLeftOfScrollViewInMonitor.X + dialogInScrollViewer.X, SystemParameters.WorkArea.Width - dialog.Width);
            dialog.Top = Math.Max(topLeftOfScrollViewInMonitor.Y + dialogInScrollViewer.Y - dialog.Height, 0.0);
        }

        private void SetDialogPosition(Window dialog, MenuItem menuItem)
        {
            Point topLeftOfControlInMonitor = menuItem.PointToScreen(new Point(0.0, 0.0));
            dialog.Left = topLeftOfControlInMonitor.X + DIALOG_DELTA_MENU.X;
            dialog.Top = topLeftOfControlInMonitor.Y + DIALOG_DELTA_MENU.Y;
        }

        private void SetDialogPosition(Window dialog, Control control)
        {
            // Lines up the dialog's right edge with the control's right edge and puts its bottom 4
            // pixels above the control's top, clamped so it does not go past the screen's left or
            // top edge.
            Point rightTopOfControlInMonitor = control.PointToScreen(new Point(control.ActualWidth, 0.0));
            dialog.Left = Math.Max(rightTopOfControlInMonitor.X - dialog.Width + DIALOG_DELTA_CONTROL.X, 0.0);
            dialog.Top = Math.Max(rightTopOfControlInMonitor.Y - dialog.Height + DIALOG_DELTA_CONTROL.Y, 0.0);
        }

        private bool ConfirmDiscardChanges()
        {
            // Returns true to go ahead. It asks only when there are unsaved changes, and only a No
            // answer returns false.
            if (commandStack.isSaveNeeded() && MessageBox.Show(this, Properties.Resources.QUESTION_DISCARD_CHANGES, this.Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判定名リストファイルに言語文字列を追加する
        /// 追加されたCellNameDataは引数をすべての言語で等しい値に変更したもの
        /// </summary>
        /// <param name="cytoName">追加するcytoName</param>
        private CellNameData AddToCytoNameList(string cytoName)
        {
            // 追加する名簿はすべての言語で判定名を等しくする
            CellNameData newCytoNameData = new CellNameData()
            {
                CheckEn = true,
                CheckJp = false,
                CheckAb = false,
                English = cytoName,
                Japanese = cytoName,
                Abbreviation = cytoName,
                NumericText = "",
            };
            // The entry is appended to the organ's shared list, and the whole list is written to
            // that organ's .txt file in the cell-name folder. The name therefore stays available
            // for later images of that organ. NumericText is empty, so the entry's key button has
            // no text and no key shortcut matches it.
            CellNameDataList cellNameList = Globals.GetOrganToCellNameList(Globals.OrganName);
            cellNameList.Add(newCytoNameData);

            // ファイルに現在の内容を保存
            CellNameSerializer serializer = new CellNameSerializer();
            string fileName = Path.Combine(Globals.AppCellNameFolder, Globals.OrganName + ".txt");
            serializer.cellNameDataList = cellNameList;
            serializer.Save(fileName);

            return newCytoNameData;
        }

        private Pin NewPin()
        {
            // Each pin forwards its mouse events to the canvas handlers, which tell pins from the
            // canvas by sender.
            Pin pin = new Pin(imageCanvas);
            pin.MouseLeftButtonDown += new MouseButtonEventHandler(imageCanvas_MouseLeftButtonDown);
            pin.MouseMove += new MouseEventHandler(imageCanvas_MouseMove);
            pin.MouseLeftButtonUp += new MouseButtonEventHandler(imageCanvas_MouseLeftButtonUp);
            pin.MouseRightButtonUp += new MouseButtonEventHandler(imageCanvas_MouseRightButtonUp);
            return pin;
        }

        // グリッドで確認する順にPin一覧を整形
        private List<Pin> SortedPinCollection()
        {
            // Follows the grid's default collection view, so prev/next navigation uses the user's
            // current sort and includes only annotations that pass the filter. Annotations without
            // a pin are skipped.
            List<Pin> pins = new List<Pin>();
            if (annotationGrid.ItemsSource != null)
            {
                System.Collections.IEnumerator enumerator = CollectionViewSource.GetDefaultView(annotationGrid.ItemsSource).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    Annotation annotation = (Annotation)enumerator.Current;
                    Pin pin = pinCollection.Find(x => x.Annotation == annotation);
                    if (pin != null)
                    {
                        pins.Add(pin);
                    }
                }
            }
            return pins;
        }

        private string GetEditorName()
        {
            // An empty or missing editor setting falls back to the operating-system user name.
            if (string.IsNullOrEmpty(Properties.Settings.Default.CytoEditor))
            {
                return Environment.UserName;
            }
            return Properties.Settings.Default.CytoEditor;
        }

        private bool LoadAnnotationFile(out List<Annotation> annotations)
        {
            annotations = null;
            try
            {
                // The path is the selected entry's annotation path under BaseFolder. On success,
                // the file's history replaces annotationHistory, and a copy of its latest entry is
                // appended as the editable working entry with the index set to it, so 3 stored
                // entries become 4 with index 3. Any exception is logged and the method returns
                // false, leaving annotations null.
                string inputFile = Path.Combine(InputParameter.Header.BaseFolder, InputParameter.Entries[InputParameter.Header.SelectedIndex].AnnotationPath);
                var serializer = new AnnotationSerializer();
                if (serializer.LoadFromFile(inputFile))
                {
                    annotationHistory = serializer.AnnotationHistory;
                    annotations = Annotation.CopyCollection(annotationHistory.Latest.Annotations);
                    AnnotationHistory.Entry entry = new AnnotationHistory.Entry();
                    entry.Annotations = annotations;
                    annotationHistory.Entries.Add(entry);
                    annotationHistoryIndex = annotationHistory.Entries.Count - 1;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error(exception.Message, exception);
                return false;
            }
            return true;
        }

        private bool SaveAnnotationFile(List<Annotation> annotations)
        {
            try
            {
                AnnotationSerializer serializer = new AnnotationSerializer();
                serializer.AnnotationHistory = annotationHistory;
                string outputFile = Path.Combine(InputParameter.Header.BaseFolder, InputParameter.Entries[InputParameter.Header.SelectedIndex].AnnotationPath);

                // After a successful write, CreateFile is called with the same path plus _new. A
                // copy of the latest entry is then appended as a new working entry, the same as on
                // load.
                if (serializer.SaveToFile(outputFile))
                {
                    serializer.CreateFile(outputFile + "_new");
                    annotations = Annotation.CopyCollection(annotationHistory.Latest.Annotations);
                    AnnotationHistory.Entry entry = new AnnotationHistory.Entry();
                    entry.Annotations = annotations;
                    annotationHistory.Entries.Add(entry);
                    annotationHistoryIndex = annotationHistory.Entries.Count - 1;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error(exception.Message, exception);
                return false;
            }
            return true;
        }

        private bool SaveCountFile(List<Annotation> annotations)
        {
            try
            {
                // ファイル書き込み
                Dictionary<string, CountData> countInfo = new Dictionary<string, CountData>();
                // Counts annotations per Judgement. An empty list passes an empty map to the
                // serializer and never reaches the division below.
                foreach (Annotation annotation in annotations)
                {
                    string name = annotation.Judgement;
                    if (countInfo.ContainsKey(name))
                    {
                        countInfo[name].Number++;
                    }
                    else
                    {
                        CountData data = new CountData();
                        data.Name = name;
                        data.Number = 1;
                        countInfo.Add(name, data);
                    }
                }

                foreach (string key in countInfo.Keys)
                {
                    // Percentage rounded to two decimal places: 3 of 7 gives 300 / 7 = 42.857…,
                    // stored as 42.86. The cast to double makes this a floating-point division.
                    double ratioData = Math.Round((double)(countInfo[key].Number * 100) / annotations.Count, 2);
                    countInfo[key].Ratio = ratioData.ToString();
                }

                // The count data goes to the folder that holds the annotation file.
                string dir = Path.GetDirectoryName(Path.Combine(InputParameter.Header.BaseFolder, InputParameter.Entries[InputParameter.Header.SelectedIndex].AnnotationPath));

                var serializer = new CountInfoSerializer();
                serializer.Save(dir, countInfo);
            }
            catch (Exception exception)
            {
                Logger.Instance.Error(exception.Message, exception);
                return false;
            }
            return true;
        }

        private bool SaveAnnotationRevisedFile()
        {
            string fileName = Path.Combine(InputParameter.Header.BaseFolder, InputParameter.Entries[InputParameter.Header.SelectedIndex].AnnotationPath + ".revised");
            try
            {
                // Appends one line per accept and creates the file the first time.
                // FileShare.ReadWrite lets others open the file for reading or writing while it is
                // being appended to.
                using (FileStream fs = new FileStream(fileName, File.Exists(fileName) ? FileMode.Append : FileMode.Create,
                    FileAccess.Write, FileShare.ReadWrite))
                using (var sw = new StreamWriter(fs, Encoding.GetEncoding("Shift-JIS")))
                {
                    // Each line holds a local timestamp, a tab and the editor name, written in
                    // Shift-JIS.
                    string dateStr = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    sw.WriteLine(string.Format("{0}\t{1}", dateStr, GetEditorName()));
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error(exception.Message, exception);
                return false;
            }
            return true;
        }

        private string LoadAnnotationRevisedFile()
        {
            string line = string.Empty;

            string fileName = Path.Combine(InputParameter.Header.BaseFolder, InputParameter.Entries[InputParameter.Header.SelectedIndex].AnnotationPath + ".revised");
            // A missing log is recorded as information and gives an empty string.
            if (File.Exists(fileName) == false)
            {
                Logger.Instance.Info("アノテーションファイルが存在しません。");
                return string.Empty;
            }

            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open))
                using (StreamReader sr = new StreamReader(fs, Encoding.GetEncoding("Shift-JIS")))
                {
                    // Reads to the end and keeps only the last line, then returns the part before
                    // its first tab, which is the timestamp of the latest accept. A file with no
                    // lines gives an empty string.
                    string readLine = sr.ReadLine();
                    while (readLine != null)
                    {
                        line = readLine;
                        readLine = sr.ReadLine();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.Error(exception.Message, exception);
                return string.Empty;
            }
            return line.Split('\t')[0];
        }

        /// <summary>
        /// 「編集に関する同意の有無」チェックボックスがある場合に使用
        /// </summary>
        /// <returns></returns>
        public int GetResult()
        {
            // Returns the agreement choice. It stays NON_AGREE unless the dialog shown on accept
            // returned a result.
            return valuesEditAgree;
        }
    }
}
