/*
 * Holds a step's caption and its placed position and size. Location and Size are read-only to
 * ordinary callers and settable only through IArrangableItem. Whatever arranges items through that
 * interface is therefore the only writer.
 */
using Privivan.Drawing;
using System.ComponentModel;
using System.Drawing;

namespace Privivan.Ui.Forms
{
    public class WizardProgressItem : IWizardProgressItem, IArrangableItem
    {
        public WizardProgressItem()
        {
        }
        /// <summary>
        /// Null or empty text gets no caption and adds no measured height.
        /// </summary>
        public string Text { get; set; }
        [TypeConverter(typeof(PointFConverter))]
        public PointF Location { get; private set; }
        public SizeF Size { get; private set; }
        [TypeConverter(typeof(PointFConverter))]
        PointF IArrangableItem.Location
        {
            get
            {
                return this.Location;
            }
            set
            {
                this.Location = value;
            }
        }
        SizeF IArrangableItem.Size
        {
            get
            {
                return this.Size;
            }
            set
            {
                this.Size = value;
            }
        }
    }
}
