/*
 * Lets an object hand out a FormatKeywordResolver through one method.
 */
namespace Privivan.Text
{
    public interface IFormatKeywordResolverProvider
    {
        FormatKeywordResolver GetKeywordResolver();
    }
}
