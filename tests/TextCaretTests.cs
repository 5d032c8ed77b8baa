/*
 * Checks that suspending updates on a text caret nests: after two suspends and one resume it still
 * reports suspended, and only the second resume clears the state.
 */
using Privivan.Drawing.RichText;
using Xunit;

namespace ImagePrint.Tests
{
    public class TextCaretTests
    {
        [Fact]
        public void SuspendedUpdatesNestUntilEachIsResumed()
        {
            using (var objCaret = new TextCaret(null, null))
            {
                objCaret.SuspendUpdate();
                objCaret.SuspendUpdate();
                objCaret.ResumeUpdate();

                Assert.True(objCaret.IsUpdateSuspended);

                objCaret.ResumeUpdate();

                Assert.False(objCaret.IsUpdateSuspended);
            }
        }
    }
}
