using System;
using System.Runtime.Serialization;

namespace Privivan
{
    /// <summary>
    /// Thrown when an operation would make an item its own parent or ancestor.
    /// </summary>
    [Serializable]
    public class CircularReferenceException : InvalidOperationException
    {
        private const string DEFAULT_MESSAGE = "The item can not be added here: it would become its own parent (circular reference)!";

        public CircularReferenceException()
            : base(DEFAULT_MESSAGE)
        {
        }

        protected CircularReferenceException(SerializationInfo objInfo, StreamingContext objContext)
            : base(objInfo, objContext)
        {
        }
    }
}
