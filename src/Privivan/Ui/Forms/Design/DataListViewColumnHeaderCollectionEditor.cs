using System.ComponentModel.Design;
using System;

namespace Privivan.Ui.Forms.Design;

/// <summary>
/// Represents a type editor for items of <see cref="DataListViewColumnHeaderCollection"/> collection.
/// </summary>
[PublicAPI]
public class DataListViewColumnHeaderCollectionEditor : CollectionEditor
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DataListViewColumnHeaderCollectionEditor"/> class.
    /// </summary>
    /// <param name="objType">The type value.</param>
    public DataListViewColumnHeaderCollectionEditor(Type objType)
        : base(objType)
    {
    }

    /// <inheritdoc/>
    protected override object SetItems(object editValue, object[]? values)
    {
        // The designer calls this with the edited list; a null edit value is returned unchanged.
        if (editValue != null)
        {
            // Only this collection type is rebuilt, and any other value passes through untouched.
            if (editValue is DataListViewColumnHeaderCollection objColumns)
            {
                objColumns.Clear();
                // values is assumed non-null whenever editValue is the collection, and each
                // element must be a DataListViewColumnHeader or the cast throws.
                foreach (object value in values!)
                {
                    objColumns.Add((DataListViewColumnHeader)value);
                }
            }
        }

        return editValue;
    }

    #region Overrides

    /// <inheritdoc/>
    protected override string? HelpTopic => null;

    #endregion
}
