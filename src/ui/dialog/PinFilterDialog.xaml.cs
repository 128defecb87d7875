/*
 * Edits a PinFilter through data binding. Every property change from the filter and from its
 * Judgements, PinColorNames and Persons items is raised again through the dialog's own
 * PropertyChanged event. Filter must be set before the window loads, because Window_Loaded
 * subscribes to it and binds it as DataContext, and Window_Closing removes the same handlers. On
 * load the window resizes to its content while its right and bottom edges stay in place. The
 * probability rule checks the limit boxes, and their validation errors switch the OK button off or
 * on.
 */
using CytoDetectViewer.ui.control;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// 確率Validation
    /// </summary>
    public class PinFilterDialog_ProbabilityValidationRule : ValidationRule
    {
        public double Min { get; set; }
        public double Max { get; set; }

        public PinFilterDialog_ProbabilityValidationRule()
        {
            this.Min = 0.0;
            this.Max = 100.0;
        }

        /// <summary>
        /// Empty input fails with the required message, and unparsable text fails with the parse
        /// exception's message. A number outside Min..Max, bounds included, fails with the range
        /// message. With the defaults, 100 passes and 100.5 fails.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty((string)value))
            {
                return new ValidationResult(false, Properties.Resources.INVALID_REQUIRED);
            }

            try
            {
                var d = double.Parse((string)value);
                if (d < Min || d > Max)
                {
                    return new ValidationResult(false, string.Format(Properties.Resources.INVALID_RANGE, Min.ToString(), Max.ToString()));
                }
            }
            catch (Exception e)
            {
                return new ValidationResult(false, e.Message);
            }

            return ValidationResult.ValidResult;
        }
    }

    /// <summary>
    /// PinFilterDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PinFilterDialog : Window
    {
        /// <summary>サイズ調整のためにウィンドウを一時的に画面の外へずらす幅．</summary>
        const double ULTRA_SCREEN_WIDTH = 10000d;

        /// <summary>プロパティ値が変化した際に発生するイベントです．</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>フィルター設定に対応するビューモデルです．</summary>
        public PinFilter Filter { get; set; }
    
        /// <summary>コンストラクタです．</summary>
        public PinFilterDialog()
        {
            InitializeComponent();
        }

        /// <summary>取得したフィルター設定を基に，ダイアログを設定します．</summary>
        private void InitializeDialog()
        {
            // フィルター設定が変化した場合，
            // メッセージを発生させ，リストボックスの設定に反映させます．
            Filter.PropertyChanged += OnPropertyChanged;
            // Only items already in the collections are subscribed, so items added later are not
            // forwarded.
            foreach (var item in Filter.Judgements) item.PropertyChanged += OnPropertyChanged;
            foreach (var item in Filter.PinColorNames) item.PropertyChanged += OnPropertyChanged;
            foreach (var item in Filter.Persons) item.PropertyChanged += OnPropertyChanged;

            // コントロールをバインドします．
            DataContext = this.Filter;
        }

        /// <summary>
        /// 読み込みが完了したときのイベントハンドラです．
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // フィルター設定を取得します．
            InitializeDialog();

            // 一時的に左にずらしてサイズ調整を行なうので，
            // 現在の位置でのサイズ調整に不都合が生じます．
            // ここでは，一時的に左にずらす前のウィンドウのサイズを保存しておきます．
            double w = this.Width;
            double h = this.Height;

            //まずは画面の外へ移動します．
            Left = Left - ULTRA_SCREEN_WIDTH;

            //サイズ設定を変更してサイズ調整を行います．
            SizeToContent = SizeToContent.WidthAndHeight;

            //画面の外へ一時的に移動させたので，
            //サイズ調整の後に画面内に移動させます．
            Left = Math.Max(Left + w - this.Width, -ULTRA_SCREEN_WIDTH);
            // Take Left 100 and Width 300 before resizing, 400 after. Left goes from 100 to -9900,
            // then to max(-9900+300-400, -10000) = -10000, and finally back to 0, so the right
            // edge stays at 400. The clamps keep the final Left and Top from going below 0. Top
            // moves up by however much the height grew.
            Top = Math.Max(Top + h - this.Height, 0);

            //左の画面の外への移動を戻します．
            Left = Left + ULTRA_SCREEN_WIDTH;
        }

        /// <summary>
        /// ウィンドウが閉じられようとしたときのイベントハンドラです．
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // フィルター設定に対するイベントリスナーを消去します．
            Filter.PropertyChanged -= OnPropertyChanged;
            foreach (var item in Filter.Judgements) item.PropertyChanged -= OnPropertyChanged;
            foreach (var item in Filter.PinColorNames) item.PropertyChanged -= OnPropertyChanged;
            foreach (var item in Filter.Persons) item.PropertyChanged -= OnPropertyChanged;
        }

        /// <summary>検証エラーのイベントハンドラです．</summary>
        private void ValidationError(object sender, ValidationErrorEventArgs e)
        {
            // テキストボックスに入力ミスがあるので，OKボタンを禁止します．
            // 現在誤りのフィールドがあるがエラーがクリアされても，
            // 他のフィールドにエラーがあればOKボタンを禁止し続けます．
            EnableAcceptButton();
        }

        /// <summary>プロパティ値が変化した際に発生するイベントです．</summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Listeners receive the original sender, such as the changed filter item, not this
            // dialog.
            if (PropertyChanged != null) PropertyChanged(sender, e);
        }

        /// <summary>[OK]ボタンをクリックしたときのイベントハンドラです．</summary>
        private void acceptButton_Click(object sender, RoutedEventArgs e)
        {
            // ダイアログの返り値を true にします．
            DialogResult = true;
        }

        /// <summary>[Cancel]ボタンをクリックしたときのイベントハンドラです．</summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>必要に応じて[OK]ボタンを禁止します．</summary>
        private void EnableAcceptButton()
        {
            bool disableAccept = false;
            // Only the two probability limit boxes are checked, and an error on either one
            // disables OK.
            if (Validation.GetHasError(probabilityLowerLimit)) disableAccept = true;
            else if (Validation.GetHasError(probabilityUpperLimit)) disableAccept = true;
            acceptButton.IsEnabled = !disableAccept;
        }
    }
}
