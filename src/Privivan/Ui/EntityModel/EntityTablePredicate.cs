/*
 * Abstract entity-table filter: initialized with a table, it exposes a scan mode, a per-entity
 * test and an index-scan value.
 */
namespace Privivan.Ui.EntityModel
{
    public abstract class EntityTablePredicate
    {
        public abstract void Initialize(EntityTable objEntityTable);

        public abstract EEntityTableScanMode ScanMode
        {
            get;
        }

        public abstract bool FullScanEvaluate(Entity objItem);
        public abstract object GetIndexScanValue();
    }
}
