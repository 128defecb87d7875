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
            // Measured on the target, which moves as the view scrolls, so the start point is not
            // updated between moves. Handled resets on each press.
            startPosition = e.GetPosition(target);
            target.Cursor = Cursors.Hand;
            Handled = false;
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            bool prevHandled = Handled;

            // Start minus current, so the content follows the cursor: dragging right lowers the
            // horizontal offset.
            Vector diff = startPosition - e.GetPosition(target);

            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + diff.X);
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + diff.Y);

            if (diff.X != 0 || diff.Y != 0)
            {
                Handled |= prevHandled | true;
            }
        }

        public void OnMouseButtonUp(MouseButtonEventArgs e)
        {
            target.Cursor = Cursors.Arrow;
        }
    }
}
