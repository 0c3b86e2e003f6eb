/*
 * Covers an adorned element with a half-transparent black mask and lays one extra element over it
 * at the element's rendered size.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace 录音转文字.Models
{
    public class OverlayAdorner : Adorner
    {
        private UIElement _overlayContent;

        public OverlayAdorner(UIElement adornedElement, UIElement overlayContent) : base(adornedElement)
        {
            _overlayContent = overlayContent;
            // Registering the content as both visual and logical child makes it render and join
            // the element tree.
            AddVisualChild(_overlayContent);
            AddLogicalChild(_overlayContent);
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The index is ignored, since the adorner always reports exactly one child.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _overlayContent;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _overlayContent.Arrange(new Rect(new Point(0, 0), AdornedElement.RenderSize));
            return finalSize;
        }

        /// <summary>
        /// Alpha 128 of 255 gives about half opacity; WPF draws a visual's children over its
        /// OnRender content, so the mask sits beneath the overlay element.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // 绘制半透明蒙版
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)), null, new Rect(RenderSize));
        }
    }
}
