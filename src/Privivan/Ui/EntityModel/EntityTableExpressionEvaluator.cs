/*
 * Evaluates an expression over the items of an entity table, resolving each property reference in
 * the expression by id among the table's child properties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using Privivan.Text.Expression;
using Privivan.Reflection;

namespace Privivan.Ui.EntityModel
{
    public class EntityTableExpressionEvaluator : ExpressionEvaluator
    {
        public EntityTableExpressionEvaluator(CultureInfo objCulture, EntityTable objEntityTable, string strExpression, Type objType)
            : base(objCulture, objEntityTable.Items, strExpression, objType)
        {
        }

        /// <summary>
        /// Expects the list to be an EntityCollection; any other list type raises
        /// InvalidCastException.
        /// </summary>
        protected override PropertyDescriptor OnPropertyReferenceResolve(IList objList, object objPropertyReferenceId)
        {
            return ResolvePropertyReference(((EntityCollection)objList).EntityTable, objPropertyReferenceId);
        }

        public static PropertyDescriptor ResolvePropertyReference(EntityTable objEntityTable, object objPropertyReferenceId)
        {
            return objEntityTable.ChildProperties[new ReferenceById(objPropertyReferenceId)].GetPropertyDescriptor();
        }
    }
}
