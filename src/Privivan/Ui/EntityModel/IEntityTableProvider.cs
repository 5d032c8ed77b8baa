/*
 * Contract for an object that exposes a read-only EntityTable.
 */
namespace Privivan.Ui.EntityModel
{
	public interface IEntityTableProvider
	{
		EntityTable EntityTable
		{
			get;
		}
	}
}
