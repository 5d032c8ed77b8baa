using Privivan.Runtime.Serialization;

namespace Privivan.Ui
{
    public interface IUniqueNameProvider
    {
        /// <summary>
        /// Provide unique name for c#  method parameters.
        /// </summary>
        string CreateParameterName();

        /// <summary>
        /// The prefix starts the returned name, which must differ from earlier names.
        /// </summary>
        string CreateUniqueName(string strPrefix);
    }
}
