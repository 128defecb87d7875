using CytoDetectViewer.ui.control;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytoDetectViewer.ui.viewer
{
    public class PanEffector
    {
        private ScrollViewer scrollViewer;

        private FrameworkElement target;

        public bool Handled { get; private set; }

        public PanEffector(ScrollViewer scrollViewer, FrameworkElement target)
        {
            this.target = target;
            this.scrollViewer = scrollViewer;
        }

        private Point startPosition;

        public void OnMouseButtonDown(MouseButtonEventArgs e)
        {
            // Measured on the scroll viewer, in the zoomed pixels of its offsets. Handled resets
            // on each press.
            startPosition = e.GetPosition(scrollViewer);
            target.Cursor = Cursors.Hand;
            Handled = false;
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            // Last point minus current, so the content follows the cursor: dragging right lowers
            // the horizontal offset. The start point moves with each step.
            Point position = e.GetPosition(scrollViewer);
            Vector diff = startPosition - position;
            startPosition = position;

            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + diff.X);
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + diff.Y);

            if (diff.X != 0 || diff.Y != 0)
            {
                Handled = true;
            }
        }

        public void OnMouseButtonUp(MouseButtonEventArgs e)
        {
            target.Cursor = Cursors.Arrow;
        }
    }
}
