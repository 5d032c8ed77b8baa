using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Privivan.Collections;

#if WINDOWS_FORM
using System.Windows.Forms;
#endif

namespace Privivan.Resource
{
    public static class ResourceUtility
    {
        #region methods

        public static Stream GetAssemblyResourceStream(Assembly objAssembly, string strResourceName)
        {
            return  objAssembly.GetManifestResourceStream( strResourceName );
        }

        public static string[] GetResourceNames(Assembly objAssembly, bool bSorted)
        {
            string[] arrResources = objAssembly.GetManifestResourceNames();

            if (bSorted)
            {
                List<string> objList = new StringList( arrResources );

                objList.Sort();

                return objList.ToArray();
            }
            else
            {
                return arrResources;
            }
        }

        public static bool IsValidResourceName(Assembly objAssembly, string strResourceName)
        {
            string[] arrResources = GetResourceNames( objAssembly, bSorted: false );

            //case sensitive compare
            foreach (string strResource in arrResources)
            {
                if (string.Equals( strResource, strResourceName, StringComparison.Ordinal ))
                {
                    return true;
                }
            }

            return false;
        }

        [System.Diagnostics.Conditional( "DEBUG" )]
        public static void ValidateResource(Assembly objAssembly, string strResourceName)
        {
            if (!IsValidResourceName( objAssembly, strResourceName ))
            {
                string[] arrResources = GetResourceNames( objAssembly, bSorted: true );

                string strResources = string.Join( ",\n\n", arrResources );

                throw new ArgumentException(
                        string.Format(
                            "The resource '{0}' does not exist in the assembly '{1}'!\n\nAvailable resources:\n{2}",
                            strResourceName,
                            objAssembly.FullName,
                            strResources
                        ),
                        nameof( strResourceName )
                    );
            }
        }
        #endregion methods
    }
}
