/*
 * Collects a consent choice through four check boxes and maps it to one of three integer codes.
 * The Checked and Unchecked handlers keep the boxes consistent: a sub-option implies agreement,
 * and refusal clears everything else. Once OK closes the dialog with a true DialogResult,
 * GetResult can be read.
 */
using System.Windows;
using System.Windows.Controls;
using CytoDetectViewer.ui;
using CytoDetectViewer.ui.dialog;

namespace CytoDetectViewer.ui.dialog
{
    /// <summary>
    /// AgreeUseInfoDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AgreeUseInfoDialog : Window
    {

        /// <summary>
        /// Codes returned by GetResult: 0 for refusal or no sub-option, 1 for the individual
        /// choice, 2 for the all choice.
        /// </summary>
        public static int NON_AGREE = 0;
        public static int AGREE_IND = 1;
        public static int AGREE_ALL = 2;

        public AgreeUseInfoDialog()
        {
            InitializeComponent();
        }

        #region 

        private void AgreeCheck_Checked(object sender, RoutedEventArgs e)
        {

            // Agreeing and refusing exclude each other, so checking agreement clears refusal.
            NonAgreeCheck.IsChecked = false;
        }

        private void AgreeCheck_Unchecked(object sender, RoutedEventArgs e)
        {

            // Without agreement no sub-option may stay checked, which also makes GetResult fall
            // back to NON_AGREE.
            AllCheck.IsChecked = false;
            IndividualCheck.IsChecked = false;
        }
        private void AllCheck_Checked(object sender, RoutedEventArgs e)
        {

            if (AllCheck.IsChecked.Value)
            {
                // The all option implies agreement and excludes refusal and the individual option,
                // so at most one sub-option is checked.
                AgreeCheck.IsChecked = true;
                NonAgreeCheck.IsChecked = false;
                IndividualCheck.IsChecked = false;
            }
        }

        private void IndividualCheck_Checked(object sender, RoutedEventArgs e)
        {

            if (IndividualCheck.IsChecked.Value)
            {
                AgreeCheck.IsChecked = true;
                NonAgreeCheck.IsChecked = false;
                AllCheck.IsChecked = false;
            }
        }

        private void NonAgreeCheck_Checked(object sender, RoutedEventArgs e)
        {

            if (NonAgreeCheck.IsChecked.Value)
            {
                // Unchecking AgreeCheck here also raises its Unchecked handler when it was
                // checked.
                AgreeCheck.IsChecked = false;
                AllCheck.IsChecked = false;
                IndividualCheck.IsChecked = false;
            }
        }

        public int GetResult()
        {

            int res = NON_AGREE;
            // All wins over individual; with only AgreeCheck checked, the result is 0.
            if (AllCheck.IsChecked.Value )
            {
                res = AGREE_ALL;
            }
            else if ( IndividualCheck.IsChecked.Value)
            {
                res = AGREE_IND;
            }
            else
            {
                res = NON_AGREE;
            }
            return res;
        }
        #endregion

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult closes a window shown with ShowDialog, which then returns true.
            this.DialogResult = true;
        }


    }

}
