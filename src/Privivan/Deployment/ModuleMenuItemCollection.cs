/*
 * List of module menu items that turns off the base list's AllowNull and turns on DisposeItems.
 */
using Privivan.Collections;

namespace Privivan.Deployment;

public class ModuleMenuItemCollection : ListBase<ModuleMenuItem>
{
    protected override bool AllowNull => false;

    protected override bool DisposeItems => true;

    public ModuleMenuItemCollection()
    {
    }
}
