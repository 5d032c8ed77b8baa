/*
 * Typed child collection for inlines. AddText builds a TomTextInline with the given text,
 * initializes it with a UIManager and appends it.
 */
using Privivan.Ui;

namespace Privivan.Diagram
{
	public class TomInlineCollection : UIElementChildCollection<TomInline>
	{
		public TomInlineCollection(TomObject objOwner)
			: base(objOwner)
		{
		}

		public TomTextInline AddText(string strText)
		{
            // Uses the manager reached through the collection itself.
            UIManager objUIManager = base.GetUIManager();
            return AddText(objUIManager, strText);
		}

        public TomTextInline AddText(UIManager objUIManager, string strText)
        {
            var textInline = new TomTextInline
            {
                Text = strText
            };
            UISiteManagerUtility.InitializeObject(objUIManager, textInline);
            base.Add(textInline);
            return textInline;
        }
    }
}
