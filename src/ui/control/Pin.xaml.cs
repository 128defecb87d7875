/*
 * Draws an annotation as a coloured pin image plus a separate judgement label, both children of a
 * caller-supplied panel and placed with Canvas coordinates. A normal and a selected bitmap for
 * each colour name are loaded once into a static cache shared by every Pin. Position anchors the
 * pin's bottom-left corner at the annotation point and writes the point back into the Annotation.
 * Refresh matches the image, label style and label text to the annotation's colour, selection and
 * judgement, and SetSize rescales from the initial size and reapplies the position.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using CytoDetectViewer.core.model;


namespace CytoDetectViewer.ui.control
{
    /// <summary>
    /// Pin.xaml の相互作用ロジック
    /// </summary>
    public partial class Pin : UserControl
    {
        private Panel container;
        private TextBlock pinLabel;
        private Brush pinLabelOldForeground;
        private FontWeight pinLabelOLdFontWeight;

        /// <summary>
        /// Maps a colour name to its (normal, selected) bitmaps; it is static, so the first Pin
        /// constructed fills it and all later ones reuse it.
        /// </summary>
        private static Dictionary<string, Tuple<BitmapImage, BitmapImage>> pinImages;
        private BitmapImage bitmap;
        private BitmapImage bitmapSelected;
        /// <summary>
        /// Colour whose bitmaps are currently held in bitmap and bitmapSelected; lets Refresh skip
        /// the lookup when the colour is unchanged.
        /// </summary>
        private Color pinColor;

        /// <summary>
        /// Pixel size of the green bitmap at construction; SetSize scales from these values, not
        /// from the current size, so repeated calls don't compound.
        /// </summary>
        private double iniWidth;
        private double iniHeight;
        private Point iniPoint;

        public Annotation Annotation { get; set; }

        public Point Position
        {
            get
            {
                return new Point(Annotation.X, Annotation.Y);
            }
            set
            {
                // Coordinates are truncated to int and stored on the Annotation itself.
                Annotation.X = (int)value.X;
                Annotation.Y = (int)value.Y;
                // Places the control so its HotSpot lands on the point: point (100, 50) with
                // Height 32 puts the top-left corner at (100, 18); the label sits 4 units to the
                // right, with its top at the point.
                Canvas.SetLeft(this, Annotation.X - this.HotSpot.X);
                Canvas.SetTop(this, Annotation.Y - this.HotSpot.Y);
                Canvas.SetLeft(this.pinLabel, Annotation.X + 4);
                Canvas.SetTop(this.pinLabel, Annotation.Y);
                // Remembered so SetSize can re-place the pin after its height changes.
                iniPoint = new Point(Annotation.X, Annotation.Y);   
            }
        }

        /// <summary>
        /// 選択状態
        /// </summary>
        public bool Selected { get; set; }

        public Point HotSpot
        {
            get
            {
                // Bottom-left corner of the control; it follows Height after SetSize.
                return new Point(0, this.Height);
            }
        }

        public Pin(Panel container)
        {
            InitializeComponent();
            this.container = container;
            InitializeData();
        }

        private void InitializeData()
        {
            if (pinImages == null ) 
            {
                pinImages = new Dictionary<string, Tuple<BitmapImage, BitmapImage>>();
                List<string> colorNames = PinColorConverter.ColorNames;
                for(int i = 0; i < colorNames.Count; i++)
                {
                    AddPinImage(pinImages, colorNames[i]);
                }
            }
            // Starts with the green image to take the pin's natural size; Refresh later picks the
            // source from the annotation colour.
            BitmapImage b = pinImages["green"].Item1;
            this.image.Source = b;
            this.Width = b.PixelWidth;
            this.Height = b.PixelHeight;
            iniWidth = this.Width;
            iniHeight = this.Height;

            CreatePinLabel();

            Selected = false;
        }

        /// <summary>
        /// ピン画像を登録
        /// </summary>
        private void AddPinImage(Dictionary<string, Tuple<BitmapImage, BitmapImage>> dic, string colorName)
        {
            string BASE_PATH = "pack://application:,,,/Resources/Pin{0}{1}.png";
            // Each colour needs two resources, Pin<name>.png and Pin<name>-S.png, where the -S
            // image is the selected variant.
            BitmapImage nomal = new BitmapImage(new Uri( String.Format(BASE_PATH, colorName, "")));
            BitmapImage selected = new BitmapImage(new Uri( String.Format(BASE_PATH, colorName, "-S")));
            dic.Add(colorName, new Tuple<BitmapImage, BitmapImage>(nomal, selected));
        }

        #region 判定ラベル

        private void CreatePinLabel()
        {
            this.pinLabel = new TextBlock();
            this.pinLabel.FontSize = 24;
            // Lets clicks fall through the label to whatever lies beneath it.
            this.pinLabel.IsHitTestVisible = false;
            DropShadowEffect effect = new DropShadowEffect();
            effect.ShadowDepth = 4;
            effect.Direction = 330;
            effect.Color = Colors.Snow;
            effect.Opacity = 0.75;
            effect.BlurRadius = 4;
            this.pinLabel.Effect = effect;
            // Default foreground and weight are captured so Refresh can restore them after
            // deselection.
            pinLabelOldForeground = this.pinLabel.Foreground;
            pinLabelOLdFontWeight = this.pinLabel.FontWeight;
        }

        #endregion 判定ラベル

        #region 表示制御メソッドイベント

        private void pin_Loaded(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void pin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        private void pin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        public void AddToContainer()
        {
            // The label is added after the pin, so at equal ZIndex it draws on top of the pin.
            container.Children.Add(this);
            container.Children.Add(this.pinLabel);
        }

        public void RemoveFromContainer()
        {
            container.Children.Remove(this);
            container.Children.Remove(this.pinLabel);
        }

        public void Select(bool enabled)
        {
            Selected = enabled;
            Refresh();
        }

        public void Show(bool enabled)
        {
            if( enabled )
            {
                if( this.Visibility != Visibility.Visible )
                {
                    this.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Uses Hidden rather than Collapsed; this affects only the pin, because the label
                // is controlled by ShowLabel.
                if( this.Visibility != Visibility.Hidden)
                {
                    this.Visibility = Visibility.Hidden;
                }
            }
        }

        public void ShowLabel(bool enabled)
        {
            if (enabled)
            {
                if (this.pinLabel.Visibility != Visibility.Visible)
                {
                    this.pinLabel.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (this.pinLabel.Visibility != Visibility.Hidden)
                {
                    this.pinLabel.Visibility = Visibility.Hidden;
                }
            }
        }

        public void Refresh()
        {
            // Bitmaps are looked up only when the annotation colour has changed; any failure, such
            // as a colour with no cached images, is swallowed and the previous bitmaps stay.
            if (Annotation != null && Annotation.PinColor != pinColor )
            {
                try
                {
                    Tuple<BitmapImage, BitmapImage> b = pinImages[PinColorConverter.ToName(Annotation.PinColor)];
                    bitmap = b.Item1;
                    bitmapSelected = b.Item2;

                    pinColor = Annotation.PinColor;
                }
                catch (Exception)
                {
                }
            }

            // Until a colour has been resolved, the bitmap fields are null, so the unselected
            // branch clears the image source.
            if (Selected)
            {
                if(this.image.Source != bitmapSelected)
                {
                    this.image.Source = bitmapSelected;
                }
                this.pinLabel.Foreground = Brushes.Red;
                this.pinLabel.FontWeight = FontWeights.UltraBold;
            }
            else
            {
                if (this.image.Source != bitmap)
                {
                    this.image.Source = bitmap;
                }
                this.pinLabel.Foreground = pinLabelOldForeground;
                this.pinLabel.FontWeight = pinLabelOLdFontWeight;
            }

            if (Annotation != null)
            {
                if (!String.Equals(this.pinLabel.Text, Annotation.DisplayJudgement))
                {
                    this.pinLabel.Text = Annotation.DisplayJudgement;
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(this.pinLabel.Text))
                {
                    this.pinLabel.Text = "";
                }
            }
        }

        public void SetSize(double scale)
        {
            // Scale 0.5 on a 32-pixel-high pin gives Height 16 and font size 12; reapplying
            // Position then moves the top so the bottom-left corner still meets the point.
            this.Width = iniWidth * scale;
            this.Height = iniHeight * scale;
            this.pinLabel.FontSize = 24 * scale;
            this.Position = iniPoint;
        }
        #endregion 表示制御メソッドイベント
    }
}
