using System;

namespace Privivan.ComponentModel {
    /// <summary>
    /// Type names are stored as assembly-qualified strings so the attribute keeps no Type reference
    /// to the editor assemblies.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    [Serializable()]
    public class EditorExAttribute : System.Attribute {

        #region Fields ------------------------------------------------------

        private string m_strEditorTypeName;
        private string m_strEditorBaseTypeName;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorExAttribute" /> class.
        /// </summary>
        /// <param name="objEditorType">Type of the editor.</param>
        /// <param name="objEditorBaseType">Type of the editor base.</param>
        public EditorExAttribute(Type objEditorType, Type objEditorBaseType) {
            // Both types are required; a null argument throws here.
            m_strEditorTypeName = objEditorType.AssemblyQualifiedName;
            m_strEditorBaseTypeName = objEditorBaseType.AssemblyQualifiedName;

        }

        /// <summary>
        /// Gets the name of the editor type.
        /// </summary>
        /// <value>The name of the editor type.</value>
        public string EditorTypeName {
            get {
                return m_strEditorTypeName;
            }
        }

        /// <summary>
        /// Gets the name of the editor base type.
        /// </summary>
        /// <value>The name of the editor base type.</value>
        public string EditorBaseTypeName {
            get {
                return m_strEditorBaseTypeName;
            }
        }


    }
}
