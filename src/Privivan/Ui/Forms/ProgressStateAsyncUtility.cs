/*
 * Extension methods that check for abortion through the Context of an IProgressStateAsync. When
 * set, the context must be an AsyncContext; with no context, the operation counts as not aborted.
 */
using Privivan.Runtime;

namespace Privivan.Ui.Forms
{
    public static class ProgressStateAsyncUtility
    {
        public static void ValidateNotAborted(this IProgressStateAsync objProgressStateAsync)
        {
            var ctx = objProgressStateAsync.Context;
            if (ctx != null) {
                ((AsyncContext)ctx).ValidateNotAborted();
            }
        }

        public static bool IsAborted(this IProgressStateAsync objProgressStateAsync)
        {
            var ctx = objProgressStateAsync.Context;
            return ctx != null && ((AsyncContext)ctx).IsAborted;
        }
    }
}
