/*
 * Marks a property whose grid item ExpandInitialProperties opens; a property carries at most one.
 */
using System;

namespace Privivan.Ui.Forms;

[Serializable]
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class PropertyGridExpandedPropertyAttribute : Attribute
{
    #region Constructor

    public PropertyGridExpandedPropertyAttribute(bool bInitialExpanded)
    {
        InitialExpanded = bInitialExpanded;
    }

    #endregion

    #region Properties

    public bool InitialExpanded { get; private set; }

    #endregion

    #region Static

    /// <summary>
    /// Returned by AttributeCollection for unmarked properties; its false keeps them closed.
    /// </summary>
    public static readonly PropertyGridExpandedPropertyAttribute Default = new(false);

    #endregion
}
