/*
 * Extends the drop-down text editor with a completion menu for format keywords. Initialize runs
 * before the drop-down opens. It asks the keyword resolver for the edited instance for its
 * keywords, wraps each one as an item shown as the name in braces, sorts the items and attaches
 * the menu to the text box. AutoCompleteMenu_SearchTextNeeded strips a leading brace from the
 * menu's search text, but each item's Compare still sees the typed text with its brace. Finalize
 * runs after the drop-down closes; it detaches the handler and drops the menu reference.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Collections.Generic;
using Privivan.Ui.Forms;
using Privivan.Resource;
using Privivan.Text;

namespace Privivan.ComponentModel.Design
{
    public class AutoCompleteMultilineStringEditor : MultilineStringEditor
    {
        /// <summary>
        /// Completion entry for one keyword. Text holds the bare name and Value holds the name
        /// wrapped in braces.
        /// </summary>
        private class FormatAutoCompleteItem : AutoCompleteItem
        {
            private string m_strValue;
            private int m_intImageIndex;

            public FormatAutoCompleteItem(string strText, int intImageIndex) : base(strText)
            {
                this.m_strValue = "{" + strText + "}";
                this.m_intImageIndex = intImageIndex;
            }

            /// <summary>
            /// A typed fragment that is a prefix of the braced value, ignoring case, selects the
            /// item: "{user" against UserName is a prefix of "{UserName". A fragment that starts
            /// with a brace and whose remainder appears later in the name only shows the item:
            /// "name" is found at index 4 of UserName. A match at index 0 is already covered by the
            /// first test, and empty input hides every item.
            /// </summary>
            public override EAutoCompleteCompareResult Compare(string strText, AutoCompleteTextRange objFragment, EAutoCompleteCompareType intCompareType)
            {
                if (!string.IsNullOrEmpty(strText))
                {
                    if (this.Value.StartsWith(strText, StringComparison.OrdinalIgnoreCase))
                        return EAutoCompleteCompareResult.VisibleAndSelected;

                    if (strText.StartsWith("{") && this.Text.IndexOf(strText.Substring(1), StringComparison.OrdinalIgnoreCase) > 0)
                        return EAutoCompleteCompareResult.Visible;
                }

                return EAutoCompleteCompareResult.Hidden;
            }

            public override string Value
            {
                get
                {
                    return m_strValue;
                }
            }

            public override int ImageIndex
            {
                get
                {
                    return m_intImageIndex;
                }
            }
        }

        private AutoCompleteMenu m_objAutoCompleteMenu;

        public AutoCompleteMultilineStringEditor()
        {
        }

        protected override string CueText
        {
            get
            {
                return base.CueText + "\r\n\r\nPress { to specify expressions";
            }
        }

        protected override void Initialize(ITypeDescriptorContext objContext, Container objContainer, TextBox objTextBox)
        {
            base.Initialize(objContext, objContainer, objTextBox);

            FormatKeywordResolver objResolver = FormatKeywordResolverProviderUtility.GetFormatKeywordResolverProvider(objContext.Instance).GetKeywordResolver();

            // The image list and the menu are both given the container that EditValue disposes
            // after the drop-down closes.
            ImageList objImageList = new ImageList(objContainer)
            {
                ImageSize = new Size(16, 16),
                TransparentColor = Color.Transparent,
            };
            // Index 0 of this list is the icon that every keyword item uses.
            objImageList.Images.Add(UIResourceManager.GetImage<AutoCompleteMultilineStringEditor>("PropertiesHS"));

            // The search pattern lets word characters, dots and braces form a fragment, so a typed
            // "{" starts one, and a single character is enough to search.
            m_objAutoCompleteMenu = new AutoCompleteMenu(objContainer)
            {
                AppearInterval = 1,
                AllowsTabKey = true,
                MatchWholeText = false,
                MinimumFragmentLength = 1,
                SearchPattern = @"[\w\.{}]",
                ImageList = objImageList,
            };

            m_objAutoCompleteMenu.SearchTextNeeded += new AutoCompleteSearchTextNeededEventHandler(AutoCompleteMenu_SearchTextNeeded);

            List<FormatAutoCompleteItem> objItemList = new List<FormatAutoCompleteItem>();

            foreach (FormatKeyword objKeyword in objResolver.GetKeywords())
            {
                objItemList.Add(new FormatAutoCompleteItem(objKeyword.Name, 0));
            }

            objItemList.Sort();

            m_objAutoCompleteMenu.AutoCompleteSource = new AutoCompleteListSource(objItemList);
            m_objAutoCompleteMenu.SetUseAutoCompleteMenu(objTextBox, true);
        }

        void AutoCompleteMenu_SearchTextNeeded(object sender, AutoCompleteSearchTextNeededEventArgs e)
        {
            string strText = e.SearchText;

            // Strips the brace so the menu searches with the plain name: "{use" becomes "use".
            if (!string.IsNullOrEmpty(strText) && strText.StartsWith("{", StringComparison.OrdinalIgnoreCase))
            {
                e.SearchText = strText.Substring(1);
            }
        }

        protected override void Finalize(ITypeDescriptorContext objContext, Container objContainer, TextBox objTextBox)
        {
            base.Finalize(objContext, objContainer, objTextBox);

            // The menu is null only when Initialize never ran. Unsubscribing with a new delegate
            // for the same method removes the one added earlier.
            if (m_objAutoCompleteMenu != null)
            {
                m_objAutoCompleteMenu.SearchTextNeeded -= new AutoCompleteSearchTextNeededEventHandler(AutoCompleteMenu_SearchTextNeeded);
                m_objAutoCompleteMenu = null;
            }
        }
    }
}
