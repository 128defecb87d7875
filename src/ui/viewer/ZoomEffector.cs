/*
 * Zooms a scaled element inside a scroll viewer on wheel input while keeping the point under the
 * cursor in place. OnMouseWheel records that point and changes the element's ScaleTransform in 0.2
 * steps between a fit-to-viewport minimum and 16. The layout change alters the scroll extent, and
 * the ScrollChanged handler then shifts the offsets so the recorded point returns under the
 * cursor. When no cursor point is pending, it keeps the last recorded viewport centre instead. Fit
 * scales the whole element to the viewport.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CytoDetectViewer.ui.viewer
{
    public class ZoomEffector
    {
        const double zoomDelta = 0.2;

        private ScrollViewer scrollViewer;

        private FrameworkElement target;

        /// <summary>
        /// Stays 0 until OnMouseWheel or Fit first runs.
        /// </summary>
        public double Zoom { get; private set; }

        public ZoomEffector(ScrollViewer scrollViewer, FrameworkElement target)
        {
            this.scrollViewer = scrollViewer;
            this.target = target;

            scrollViewer.ScrollChanged += OnScrollViewerScrollChanged;
        }

        private Point? lastCenterPositionOnTarget;

        private Point? lastMousePositionOnTarget;

        double minZoom = 0.2;

        double maxZoom = 16;

        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only extent changes, such as those from a scale change, are handled; plain scrolling
            // passes through.
            if (e.ExtentHeightChange != 0 || e.ExtentWidthChange != 0)
            {
                Point? targetBefore = null;
                Point? targetNow = null;

                if (!lastMousePositionOnTarget.HasValue)
                {
                    if (lastCenterPositionOnTarget.HasValue)
                    {
                        var centerOfViewport = new Point(scrollViewer.ViewportWidth / 2,
                                                        scrollViewer.ViewportHeight / 2);
                        Point centerOfTargetNow =
                              scrollViewer.TranslatePoint(centerOfViewport, target);

                        targetBefore = lastCenterPositionOnTarget;
                        targetNow = centerOfTargetNow;
                    }
                }
                else
                {
                    targetBefore = lastMousePositionOnTarget;
                    targetNow = Mouse.GetPosition(target);

                    // The cursor anchor is used once; later extent changes fall back to the
                    // recorded centre.
                    lastMousePositionOnTarget = null;
                }

                if (targetBefore.HasValue)
                {
                    double dXInTargetPixels = targetNow.Value.X - targetBefore.Value.X;
                    double dYInTargetPixels = targetNow.Value.Y - targetBefore.Value.Y;

                    // Converts unscaled element pixels into scroll pixels. Example: an extent 2000
                    // wide over an element 1000 wide gives 2, so a drift of 5 element pixels
                    // shifts the offset by 10.
                    double multiplicatorX = e.ExtentWidth / target.Width;
                    double multiplicatorY = e.ExtentHeight / target.Height;

                    double newOffsetX = scrollViewer.HorizontalOffset -
                                        dXInTargetPixels * multiplicatorX;
                    double newOffsetY = scrollViewer.VerticalOffset -
                                        dYInTargetPixels * multiplicatorY;

                    // NaN arises, for instance, when the element's Width or Height is unset, which
                    // is NaN in WPF; the offsets are then left alone.
                    if (double.IsNaN(newOffsetX) || double.IsNaN(newOffsetY))
                    {
                        return;
                    }

                    scrollViewer.ScrollToHorizontalOffset(newOffsetX);
                    scrollViewer.ScrollToVerticalOffset(newOffsetY);
                }
            }
        }

        public void OnMouseWheel(MouseWheelEventArgs e)
        {
            e.Handled = true;

            // Recorded before the scale changes, so the ScrollChanged handler can compare it with
            // the cursor's position on the element after layout.
            lastMousePositionOnTarget = Mouse.GetPosition(target);

            ScaleTransform st = GetScaleTransform();

            if (e.Delta == 0)
            {
                return;
            }

            double zoomStep = e.Delta > 0 ? zoomDelta : -zoomDelta;

            double newZoom = st.ScaleX + zoomStep;

            // The floor is recomputed on every wheel turn, so zooming out stops at the scale that
            // fits the whole element in the current viewport.
            minZoom = GetFitScale();

            int z100 = (int)(newZoom * 100);
            int scaleStep = 20;
            // Rounds to the nearest multiple of 0.2 by integer division. Example: a scale of 0.55
            // plus 0.2 gives 0.75, z100 is 74 or 75 depending on floating-point rounding, and
            // (z100 + 10) / 20 * 20 / 100 yields 0.8 either way.
            newZoom = (z100+scaleStep/2) / scaleStep * scaleStep / (double)100;

            double t = Math.Min(Math.Max(newZoom, minZoom), maxZoom);
            st.ScaleX = t;
            st.ScaleY = t;

            Zoom = t;

            var centerOfViewport = new Point(scrollViewer.ViewportWidth / 2,
                                             scrollViewer.ViewportHeight / 2);
            lastCenterPositionOnTarget =
              scrollViewer.TranslatePoint(centerOfViewport, target);
        }

        public void Fit()
        {
            // Fit drops any mouse anchor a wheel turn left unused, so the next extent change keeps
            // the last recorded centre point in place, if there is one.
            lastMousePositionOnTarget = null;
            double newZoom = GetFitScale();

            ScaleTransform st = GetScaleTransform();
            st.ScaleX = newZoom;
            st.ScaleY = newZoom;

            Zoom = newZoom;
        }

        private Double GetFitScale()
        {
            // Fits the element into the viewport keeping its aspect, then takes the smaller axis
            // ratio rounded down to two decimals, so the fitted element never exceeds the
            // viewport. Example: 2000 x 1000 in an 800 x 600 viewport fits as 800 x 400, giving
            // 0.4 on both axes.
            Rect dest = ResizeRectWithAspect(new Rect(0, 0, target.Width, target.Height),
                                            new Rect(0, 0, scrollViewer.ViewportWidth, scrollViewer.ViewportHeight));

            return Math.Min((Math.Floor(dest.Width / target.Width * 100)) / 100, (Math.Floor(dest.Height / target.Height * 100)) / 100);
        }
        
        /// <summary>
        /// Source RectのAspectを維持してDest Rectの中に表示するRectを返す
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        Rect ResizeRectWithAspect(Rect source, Rect dest)
        {
            // Equal aspects skip both branches and return the whole dest. Otherwise the source is
            // centred with equal margins on the short axis, then moved to dest's origin.
            double aspect_source = source.Width / source.Height;
            double aspect_dest = dest.Width / dest.Height;

            Rect ret = new Rect(0.0, 0.0, dest.Width, dest.Height);

            if (aspect_source > aspect_dest)
            {
                //横長
                double height = dest.Width * source.Height / source.Width;
                double offset_h = (dest.Height - height) / 2;
                ret = new Rect(0, offset_h, dest.Width, height);
            }
            else if (aspect_dest > aspect_source)
            {
                //縦長
                double width = dest.Height * source.Width / source.Height;
                double offset_w = (dest.Width - width) / 2;
                ret = new Rect(offset_w, 0, width, dest.Height);
            }

            ret.Offset(dest.Left, dest.Top);

            return ret;
        }

        private ScaleTransform GetScaleTransform()
        {

            // Requires the element's LayoutTransform to be a TransformGroup containing a
            // ScaleTransform; otherwise the cast or First throws. A layout transform, unlike a
            // render transform, changes the element's layout size and so the scroll extent.
            return (ScaleTransform)((TransformGroup)target.LayoutTransform)
              .Children.First(tr => tr is ScaleTransform);
        }
    }
}
