/*
 * Drags a pin across a container with the mouse. The press records the cursor point and the pin's
 * position, and each move shifts the pin by the cursor's step since the previous event.
 * OnMouseButtonDown must come first, because the move handler builds on the points it sets.
 */
using CytoDetectViewer.ui.control;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytoDetectViewer.ui.viewer
{
    public class MoveTracker
    {
        private UIElement container;

        private Pin target;

        public Pin Target
        {
            get { return target; }
        }

        private Point targetPosition;

        /// <summary>
        /// Starts false and is only ever set to true, on a move with a non-zero step, so it stays
        /// true for the tracker's lifetime.
        /// </summary>
        public bool Handled { get; private set; }

        public Point NewPosition { get; private set; }
        public Point OldPosition { get; private set; }

        public MoveTracker(UIElement container, Pin target)
        {
            this.container = container;
            this.target = target;
            Handled = false;
        }

        private Point startPosition;

        public void OnMouseButtonDown(MouseButtonEventArgs e)
        {
            startPosition = e.GetPosition(container);
            OldPosition = target.Position;
            targetPosition = target.Position;
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            Point dragPosition = e.GetPosition(container);
            // Example: press at (10, 10), then move to (13, 8). The step is (3, -2), which is
            // added to the tracked position.
            Vector diff = dragPosition - startPosition;

            startPosition = dragPosition;

            if (diff.X != 0 || diff.Y != 0)
            {
                targetPosition += diff;
                target.Position = targetPosition;
                NewPosition = target.Position;
                Handled = true;
            }
        }

        public void OnMouseButtonUp(MouseButtonEventArgs e)
        {
        }
    }
}
