/*
 * Entity document for the child side of a one-to-many relation. It keeps the relation manager it
 * was built with, next to the table handed to EntityDocument, and it creates a children collection
 * that points back to this document.
 */
namespace Privivan.Ui.EntityModel
{
    public class EntityOneToManyRelationDocument : EntityDocument
    {
        private EntityOneToManyRelationManager m_objRelationManager;

        public EntityOneToManyRelationDocument(EntityTable objEntityTable, EntityOneToManyRelationManager objRelationManager)
            : base(objEntityTable)
        {
            m_objRelationManager = objRelationManager;
        }

        [System.ComponentModel.Browsable(false)]
        public EntityOneToManyRelationManager RelationManager
        {
            get
            {
                return m_objRelationManager;
            }
        }

        protected override UIElementChildCollection CreateChildrenInstance()
        {
            return new EntityOneToManyRelationDocumentChildCollection(this);
        }

        /// <summary>
        /// The manager reference is dropped only on a disposing call made while the document is not
        /// yet disposed; the base Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool bIsDisposing)
        {
            if (!this.IsDisposed)
            {
                if (bIsDisposing)
                {
                    m_objRelationManager = null;
                }
            }
            base.Dispose(bIsDisposing);
        }
    }
}
