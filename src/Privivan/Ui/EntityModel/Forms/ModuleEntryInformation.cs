/*
 * Locates and creates a module's entry object by reflection. A ModuleEntryDescriptor pairs an
 * assembly name with an application ID, loads that assembly, and scans its types for a
 * ModuleEntryAttribute whose ID matches. It then instantiates that type as a ModuleEntryBase,
 * whose ShowMainForm receives the UI service and the post-operation list through
 * ModuleEntryMainFormArgs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Privivan.Ui.EntityModel.Forms
{
    public class ModuleEntryMainFormArgs
    {
        /// <summary>
        /// Both values are stored as given, so the caller and the module share the same list
        /// instance, and nothing here rejects null.
        /// </summary>
        public ModuleEntryMainFormArgs ( UiService             objUiService,
                                         List<MethodInvoker> objPostOperations )
        {
            UiService      = objUiService;
            PostOperations = objPostOperations;
        }

        public UiService UiService { get; private set; }
        public List<MethodInvoker> PostOperations { get; private set; }
    }

    public abstract class ModuleEntryBase
    {
        protected ModuleEntryBase()
        {
        }

        public abstract void ShowMainForm(ModuleEntryMainFormArgs objArgs);
    }

    public class ModuleEntryDescriptor
    {
        public ModuleEntryDescriptor(AssemblyName objAssemblyName, string strApplicationId)
        {
            AssemblyName  = objAssemblyName;
            ApplicationId = strApplicationId;
        }

        public AssemblyName AssemblyName { get; set; }
        public string       ApplicationId { get; set; }

        public ModuleEntryBase GetModuleEntry()
        {
            Type     objMainType = null;
            Assembly objAssembly = null;

            // Get the module
            try
            {
                objAssembly = Assembly.Load(AssemblyName);
            }
            catch (FileNotFoundException objException)
            {
                // Only a missing file is wrapped here; every other load failure propagates
                // unchanged.
                throw new ApplicationException($"Unable to find the assembly '{AssemblyName}'!", objException);
            }

            if (objAssembly == null)
            {
                throw new ApplicationException($"Unable to load the assembly '{AssemblyName}'!");
            }

            // Find the main type by application ID
            foreach (var objType in objAssembly.GetTypes())
            {
                // Get all entry points for the current type
                object[]           objAttributes = objType.GetCustomAttributes(typeof(ModuleEntryAttribute), false);
                // Only the first attribute is read, and inherited attributes are skipped because
                // false is passed to GetCustomAttributes.
                if (objAttributes != null &&
                    objAttributes.Length      > 0)
                {
                    var objEntryPoint = (ModuleEntryAttribute)objAttributes[ 0 ];
                    // IDs match case-insensitively, and the first matching type in GetTypes order
                    // wins; for example, "Orders" matches an attribute declared as "ORDERS".
                    if (string.Equals(objEntryPoint.ApplicationId, ApplicationId, StringComparison.OrdinalIgnoreCase ))
                    {
                        objMainType = objType;
                        break;
                    }
                }
            }

            if (objMainType == null)
            {
                throw new ApplicationException($"Unable to find module entry point '{ApplicationId}' in assembly '{objAssembly.FullName}'!");
            }

            // A matched type that does not derive from ModuleEntryBase fails this cast with
            // InvalidCastException rather than a descriptive error.
            return (ModuleEntryBase) Privivan.Reflection.ObjectFactory.CreateInstance(objMainType, BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
