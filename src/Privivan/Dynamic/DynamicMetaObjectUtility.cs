/*
 * Builds an array that holds each meta object's Expression wrapped in a conversion to object, in
 * the same order as the arguments. An empty argument list gives an empty array.
 */
using System.Linq.Expressions;
using System.Dynamic;

namespace Privivan.Dynamic
{
    public static class DynamicMetaObjectUtility
    {
        public static Expression[] GetExpressions(
            params DynamicMetaObject[] arrArguments)
        {
            var arrExpressions = new Expression[arrArguments.Length];
            for (int i = 0; i < arrArguments.Length; i++)
            {
                var objExpression = arrArguments[i].Expression;
                arrExpressions[i] =
                    Expression.Convert(objExpression, typeof(object));
            }
            return arrExpressions;
        }
    }
}
