/*
 * Holds one zoom list entry: display text, numeric factor and auto-zoom kind, all set in the
 * constructor. ToString returns the text, so combo boxes display it and match against it.
 */
using Privivan.Drawing;

namespace Privivan.Diagram
{
    public class ZoomFactorItem
    {
        public ZoomFactorItem(string strText, float fltZoomFactor, EAutoZoomType intAutoZoomType)
        {
            this.Text = strText;
            this.ZoomFactor = fltZoomFactor;
            this.AutoZoomType = intAutoZoomType;
        }

        public string Text { get; private set; }
        public float ZoomFactor { get; private set; }
        public EAutoZoomType AutoZoomType { get; private set; }

        public override string ToString()
        {
            return this.Text;
        }
    }
}
