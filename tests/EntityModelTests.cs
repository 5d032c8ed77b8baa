/*
 * Checks how references compare. References by id are equal by value, references by name compare
 * and hash ignoring case, and the two kinds never equal each other even with the same text.
 */
using Privivan.Ui.EntityModel;
using Xunit;

namespace ImagePrint.Tests
{
    public class EntityModelTests
    {
        [Fact]
        public void ReferencesMatchByValueIdAndByNameIgnoringCase()
        {
            Assert.Equal(new ReferenceById(5), new ReferenceById(5));
            Assert.NotEqual(new ReferenceById(5), new ReferenceById(6));
            Assert.Equal(new ReferenceByName("Order"), new ReferenceByName("ORDER"));
            Assert.Equal(new ReferenceByName("Order").GetHashCode(), new ReferenceByName("order").GetHashCode());
            // ReferenceById also accepts a string, yet "Order" by id still differs from "Order" by
            // name. The type argument makes both sides compare as Reference.
            Assert.NotEqual<Reference>(new ReferenceById("Order"), new ReferenceByName("Order"));
        }
    }
}
