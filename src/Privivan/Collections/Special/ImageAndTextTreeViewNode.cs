/*
 * Adds a text label to the image node and exposes it as the INamedItem name. Setting Text to a
 * different value raises PropertyChanging before storing it and PropertyChanged after, while
 * setting an equal value raises neither.
 */
using System.ComponentModel;

namespace Privivan.Collections.Special
{
    //--------------------------------------------------------------------------------
    public abstract class ImageAndTextTreeViewNode : ImageTreeViewNode, INamedItem
    {
        private string m_strText;

        //--------------------------------------------------------------------------------
        public ImageAndTextTreeViewNode()
        {
        }

        //--------------------------------------------------------------------------------
        public virtual string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                // Uses string equality, so assigning an equal string, or null when the text is
                // already null, raises no events.
                if (value != m_strText)
                {
                    this.OnPropertyChanging(new PropertyChangingEventArgs("Text"));
                    m_strText = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("Text"));
                }
            }
        }

        //--------------------------------------------------------------------------------
        [Browsable(false)]
        string INamedItem.Name
        {
            // Explicit implementation, so this name is reached only through INamedItem and always
            // matches Text.
            get { return this.Text; }
        }

        //--------------------------------------------------------------------------------
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    // Clears the text directly, without raising change events.
                    m_strText = null;
                }
            }

            base.Dispose(bIsDisposing);
        }
    }
}
