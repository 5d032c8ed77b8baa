/*
 * Contract for a disposable UI service that owns the entity tables, the root entity, the file
 * manager and an async invoke pool. It loads table schemas and builds where and include
 * statements. It runs queries and standard-value lookups into entity collections. It applies
 * pending changes through an undo controller and returns an int.
 */
using System;
using System.Collections;
using Privivan.Runtime;
using Privivan.Undo;

namespace Privivan.Ui.EntityModel
{
	public interface IEntityService : IDisposable, IUIService
	{
		EntityTableCollection Tables { get; }

		void LoadTableSchema(UIManager objUIManager, Reference objEntity);

		EntityFileManager FileManager { get; }
		Entity Root { get; }
		AsyncInvokePool AsyncInvokePool { get; }

		IAsyncInvokeManager CreateInvokeManager();

		EntityWhereStatement CreateWhereInStatementInstance(EntityStatement objParent, Reference objProperty, IEnumerable objValues);
		EntityWhereStatement CreateWhereEqualStatementInstance(EntityStatement objParent, Reference objProperty, object objValue);
		EntityIncludeStatement CreateIncludeStatementInstance(EntityStatement objParent, Reference objEntity);

		int ApplyChanges(UIManager objUIManager, UndoController objUndoController, object objState);

		EntityIncludeStatement Query(Reference objEntity);
		EntityCollection Query(EntityQuery objStatement, UIManager objUIManager, bool bSingleItem, EntityTablePredicate objPredicate);
		EntityCollection QueryStandardValues(UIManager objUIManager, IStandardValuesQuery objQuery);

	}
}
