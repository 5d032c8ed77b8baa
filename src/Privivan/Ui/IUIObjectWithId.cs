using System.Diagnostics.CodeAnalysis;


namespace Privivan.Ui
{
    /// <summary>
    /// Defines Id property
    /// </summary>
    public interface IUIObjectWithId<TId> : IUIObject where TId : struct
    {
        /// <summary>
        /// TId is constrained to struct, so Id is never null.
        /// </summary>
        TId Id { get; set; }
    }
}
