using System;

namespace Privivan.Ui.Forms
{
    /// <summary>
    /// An auto-complete item with a text. It inserts its text, has no image and matches as
    /// <see cref="AutoCompleteUtility.Compare(string,string,EAutoCompleteCompareType)"/> does;
    /// derived items change any of that.
    /// </summary>
    public class AutoCompleteItem : IAutoCompleteItem, IComparable
    {
        public AutoCompleteItem(string strText)
        {
            Text = strText;
        }

        /// <summary>The text shown in the list.</summary>
        public string Text { get; private set; }

        /// <summary>The text inserted when the item is chosen; the item text unless overridden.</summary>
        public virtual string Value => Text;

        /// <summary>The index of the item's image; -1 (none) unless overridden.</summary>
        public virtual int ImageIndex => -1;

        public virtual EAutoCompleteCompareResult Compare(string strText, AutoCompleteTextRange objFragment, EAutoCompleteCompareType intCompareType)
        {
            return AutoCompleteUtility.Compare(Text, strText, intCompareType);
        }

        /// <summary>Items order by their text, ignoring case.</summary>
        public int CompareTo(object objOther)
        {
            return objOther == null ? 1 : string.Compare(Text, AutoCompleteUtility.GetItemText(objOther), StringComparison.CurrentCultureIgnoreCase);
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
