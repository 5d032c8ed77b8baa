using System;

namespace Privivan.Text
{
    /// <summary>
    /// The value type is returned beside the value so a null result can still be serialized.
    /// </summary>
    public interface IKeywordResolver
    {
        /// <summary>
        /// Resolves the value for the given keyword.
        /// </summary>
        /// <param name="strKeywordName">
        /// Name of the keyword.
        /// </param>
        /// <param name="objOutValue">
        /// Value/result of resolving the keyword name.
        /// </param>
        /// <param name="objOutValueType">
        /// The value/result type of resolving the keyword name.
        /// Allows serialization of the value when needed.
        /// </param>
        /// <returns>
        /// True if successfully resolved keyword, otherwise false.
        /// If value is not found, so should return false.
        /// </returns>
        bool TryResolve(string strKeywordName, out object objOutValue, out Type objOutValueType);
    }
}
