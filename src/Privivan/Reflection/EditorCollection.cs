/*
 * Collects pairs of an editor type and the editor base type it serves, built from Type objects,
 * from type names, or from the editor attributes found on a type. AddFromType reads attributes
 * through TypeDescriptor and hands them to AddFromAttributes. That method sends each editor
 * attribute through the string overload of Add, which turns the names into Type objects.
 * EditorBasePair stores one such pairing and creates an instance of its editor type on demand.
 */
using System;
using System.Collections.Generic;
using Privivan.ComponentModel;
using System.ComponentModel;
using System.Drawing.Design;

namespace Privivan.Reflection
{
    public class EditorBasePair
    {
        public EditorBasePair(Type objEditorType, Type objEditorBaseType)
        {
            this.EditorType = objEditorType;
            this.EditorBaseType = objEditorBaseType;
        }

        public Type EditorType
        {
            get;
            private set;
        }
        public Type EditorBaseType
        {
            get;
            private set;
        }

        public object CreateEditorInstance()
        {
            // The created instance is returned as is, whatever editor base type it was registered for.
            return ObjectFactory.CreateInstance(this.EditorType, System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public);
        }
    }
    public class EditorCollection
    : List<EditorBasePair>
    {
        public EditorCollection()
        {
        }
        public EditorCollection(EditorCollection colSource)
            : base(colSource)
        {
        }
        public void Add(Type objEditorType, Type objEditorBaseType)
        {
            EditorBasePair objEditorPair = new EditorBasePair(objEditorType, objEditorBaseType);
            this.Add(objEditorPair);
        }
        /// <summary>
        /// When no base type is given, the editor is registered for UITypeEditor.
        /// </summary>
        public void Add(Type objEditorType)
        {
            this.Add(objEditorType, typeof(System.Drawing.Design.UITypeEditor));
        }
        /// <summary>
        /// Uses TypeDescriptor, so attributes supplied by registered type description providers are
        /// included along with those declared on the type.
        /// </summary>
        public void AddFromType(Type tType)
        {
            AttributeCollection objAttributes = TypeDescriptor.GetAttributes(tType);
            this.AddFromAttributes(objAttributes);
        }
        public void AddFromAttributes(AttributeCollection objAttributes)
        {
            // Records whether the loop met any editor attribute. The fallback lookup below runs
            // only when it met none.
            bool bExplicitEdit = false;
            // Every EditorAttribute and EditorExAttribute is added in collection order, so a type
            // with editors for several base types yields one pair for each.
            for (int intIndex = 0; intIndex < objAttributes.Count; intIndex++)
            {
                Attribute objAttr = objAttributes[intIndex];
                if (objAttr is EditorAttribute)
                {
                    EditorAttribute objEditorAttr = (EditorAttribute)objAttr;
                    this.Add(objEditorAttr.EditorTypeName, objEditorAttr.EditorBaseTypeName);
                    bExplicitEdit = true;
                }
                else if (objAttr is EditorExAttribute)
                {
                    EditorExAttribute objEditorAttr = (EditorExAttribute)objAttr;
                    this.Add(objEditorAttr.EditorTypeName, objEditorAttr.EditorBaseTypeName);
                    bExplicitEdit = true;
                }
            }
            // The typed indexer of AttributeCollection can return a default attribute instead of
            // null. IsDefaultAttribute filters that case out, so no default editor entry is added.
            if (bExplicitEdit == false)
            {
                EditorAttribute objEditorAttr = (EditorAttribute)objAttributes[typeof(EditorAttribute)];
                if (objEditorAttr != null && objEditorAttr.IsDefaultAttribute() == false)
                {
                    this.Add(objEditorAttr.EditorTypeName, objEditorAttr.EditorBaseTypeName);
                }
                EditorExAttribute objEditorAttrEx = (EditorExAttribute)objAttributes[typeof(EditorExAttribute)];
                if (objEditorAttrEx != null && objEditorAttrEx.IsDefaultAttribute() == false)
                {
                    this.Add(objEditorAttrEx.EditorTypeName, objEditorAttrEx.EditorBaseTypeName);
                }
            }
        }
        public void Add(string strEditorTypeName, string strEditorBaseTypeName)
        {
            // The base type name is resolved leniently, so a name that cannot be resolved leaves
            // EditorBaseType null. The editor type name must resolve, or Type.GetType throws. Both
            // lookups ignore case.
            Type tEditorBaseType = Type.GetType(strEditorBaseTypeName, false, true);
            Type tEditorType = Type.GetType(strEditorTypeName, true, true);
            this.Add(tEditorType, tEditorBaseType);
        }
    }
}
