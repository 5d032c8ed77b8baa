/*
 * Defines the abstract block node type and a collection whose AddParagraph creates a
 * TomParagraphBlock, initializes it with a UIManager and appends it.
 */
using Privivan.Ui;

namespace Privivan.Diagram
{
	public class TomBlockCollection : UIElementChildCollection<TomBlock>
	{
		public TomBlockCollection(TomObject objOwner)
			: base(objOwner)
		{
		}

		public TomParagraphBlock AddParagraph()
		{
            // The parameterless overload takes its manager from the collection itself.
            UIManager objUIManager = base.GetUIManager();
            return AddParagraph(objUIManager);
		}

        public TomParagraphBlock AddParagraph(UIManager objUIManager)
        {
            var paragraph = new TomParagraphBlock();
            // Initialization happens before Add, so the block is already set up with the manager
            // when it joins the collection.
            UISiteManagerUtility.InitializeObject(objUIManager, paragraph);
            base.Add(paragraph);
            return paragraph;
        }
    }

	public abstract class TomBlock : TomObject
	{
        protected TomBlock()
		{
		}
	}
}
