/*
 * Defines an abstract EntityStatement subtype that adds no state or behaviour of its own.
 */
namespace Privivan.Ui.EntityModel
{
    public abstract class EntityWhereStatement
        : EntityStatement
    {
        #region ctor

        /// <summary>
        /// Only subclasses can call this; both arguments go unchanged to the base constructor.
        /// </summary>
        protected EntityWhereStatement(IEntityService objEntityService, EntityStatement objParent)
            : base(objEntityService, objParent)
        {
        }

        #endregion ctor
    }
}
