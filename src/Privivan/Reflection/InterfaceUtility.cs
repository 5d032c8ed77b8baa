using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Privivan.Reflection
{
    /// <summary>
    /// Describes interface types, whose descriptors otherwise leave out what they inherit.
    /// </summary>
    public static class InterfaceUtility
    {
        /// <summary>
        /// The properties of the interface and of every interface it extends; a name met again in
        /// a base interface is kept from the first interface that declares it.
        /// </summary>
        public static PropertyDescriptorCollection GetProperties(Type objInterfaceType, Attribute[] arrAttributes)
        {
            List<PropertyDescriptor> objProperties = new List<PropertyDescriptor>();
            HashSet<string> objNames = new HashSet<string>();
            List<Type> objTypes = new List<Type>();

            objTypes.Add(objInterfaceType);
            objTypes.AddRange(objInterfaceType.GetInterfaces());

            foreach (Type objType in objTypes)
            {
                foreach (PropertyDescriptor objProperty in TypeDescriptor.GetProperties(objType, arrAttributes))
                {
                    if (objNames.Add(objProperty.Name))
                        objProperties.Add(objProperty);
                }
            }

            return new PropertyDescriptorCollection(objProperties.ToArray());
        }
    }
}
