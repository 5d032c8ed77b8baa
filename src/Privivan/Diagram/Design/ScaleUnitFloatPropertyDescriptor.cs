using System;
using System.ComponentModel;

namespace Privivan.Diagram.Design
{
    /// <summary>
    /// Wraps one member property of a size or point so the property grid shows and parses it
    /// through ScaleUnitFloatConverter, keeping the service provider the converter needs for the unit
    /// lookup.
    /// </summary>
    public class ScaleUnitFloatPropertyDescriptor : PropertyDescriptor, IServiceProvider
    {
        /// <summary>
        /// Shared by every instance; the attributes replace the target's own, so the target's type
        /// converter and default value are not carried over.
        /// </summary>
        private static readonly Attribute[] DefaultAttributes = new Attribute[]
        {
            // A default of null, which no float equals, so every value shows as set.
            new DefaultValueAttribute((object)null),
            new System.ComponentModel.TypeConverterAttribute(typeof(ScaleUnitFloatConverter)),
        };

        public ScaleUnitFloatPropertyDescriptor(PropertyDescriptor objTargetProperty, IServiceProvider objServiceProvider)
            : base(objTargetProperty, DefaultAttributes)
        {
            this.TargetProperty = objTargetProperty;
            this.ServiceProvider = objServiceProvider;
        }

        public PropertyDescriptor TargetProperty { get; private set; }
        public IServiceProvider ServiceProvider { get; private set; }

        public object GetService(Type objServiceType)
        {
            return ServiceProvider.GetService(objServiceType);
        }
        public override object GetValue(object objComponent)
        {
            return TargetProperty.GetValue(objComponent);
        }
        /// <summary>
        /// Raises ValueChanged after the write so the grid refreshes the parent value built from
        /// this member.
        /// </summary>
        public override void SetValue(object objComponent, object value)
        {
            TargetProperty.SetValue(objComponent, value);
            OnValueChanged(objComponent, EventArgs.Empty);
        }
        public override bool CanResetValue(object objComponent)
        {
            return TargetProperty.CanResetValue(objComponent);
        }
        public override void ResetValue(object objComponent)
        {
            TargetProperty.ResetValue(objComponent);
        }
        public override bool ShouldSerializeValue(object objComponent)
        {
            return TargetProperty.ShouldSerializeValue(objComponent);
        }
        public override System.Type PropertyType
        {
            get { return TargetProperty.PropertyType; }
        }
        public override bool IsReadOnly
        {
            get { return TargetProperty.IsReadOnly; }
        }
        public override System.Type ComponentType
        {
            get { return TargetProperty.ComponentType; }
        }
    }
}
