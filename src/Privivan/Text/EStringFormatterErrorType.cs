/*
 * Serializable kinds of string formatter error, with None as the zero value.
 */
using System;

namespace Privivan.Text
{
    [Serializable()]
    public enum EStringFormatterErrorType
    {
        None = 0,

        MissingKeyword = 1,

        UnknownKeyword = 2
    }
}
