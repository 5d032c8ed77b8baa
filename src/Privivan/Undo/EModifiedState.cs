using System;
using System.Diagnostics.CodeAnalysis;

using Privivan.Collections;
using Privivan.ComponentModel;

namespace Privivan.Undo
{
    /// <summary>
    /// Describes the modification state of an object.
    /// </summary>
    [Serializable]
    public enum EModifiedState : byte
    {
        /// <summary>
        /// None is zero, so an unassigned field of this type reads as None. EndEdit marks the end
        /// of an edit session rather than a change to the object.
        /// </summary>
        None,

        /// <summary>
        /// Indicates that the object has been added.
        /// </summary>
        Added,

        /// <summary>
        /// Indicates that the object has been changed.
        /// </summary>
        Changed,

        /// <summary>
        /// Indicates that the object has been removed.
        /// </summary>
        Removed,

        /// <summary>
        /// Indicates the end of edit session.
        /// </summary>
        EndEdit
    }
}
