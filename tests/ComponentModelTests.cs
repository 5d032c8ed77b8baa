/*
 * Covers the component-model helpers: the property comparer's ordering and null handling, comparer
 * direction, and how a descriptor context finds a UI service provider among the objects it
 * describes. It also covers the null, zero and default-value helpers. The property tests read
 * descriptors of the private Sample class through TypeDescriptor, so its attributes decide the
 * expected order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Privivan;
using Privivan.Collections;
using Privivan.ComponentModel;
using Privivan.Reflection;
using Xunit;

namespace ImagePrint.Tests
{
    public class ComponentModelTests
    {
        #region Comparers

        /// <summary>
        /// Properties are declared in the reverse of the expected order, so only the sort can
        /// produce Alpha, Beta, Zulu.
        /// </summary>
        private class Sample
        {
            [Category("B")] [DisplayName("Zulu")] public int Z { get; set; }
            [Category("A")] [DisplayName("Beta")] public int Y { get; set; }
            [Category("A")] [DisplayName("Alpha")] public int X { get; set; }
        }

        [Fact]
        public void PropertyDescriptorComparerOrdersByCategoryThenDisplayName()
        {
            var objProperties = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor objProperty in TypeDescriptor.GetProperties(typeof(Sample)))
                objProperties.Add(objProperty);

            objProperties.Sort(PropertyDescriptorComparer.Default);

            // Category A sorts before B, and inside A the display name Alpha comes before Beta,
            // even though the property names run Z, Y, X.
            Assert.Equal(new[] { "Alpha", "Beta", "Zulu" }, objProperties.ConvertAll(p => p.DisplayName).ToArray());
        }

        [Fact]
        public void PropertyDescriptorComparerPutsNullFirst()
        {
            PropertyDescriptor objProperty = TypeDescriptor.GetProperties(typeof(Sample))["X"];

            Assert.True(PropertyDescriptorComparer.Default.Compare(null, objProperty) < 0);
            Assert.True(PropertyDescriptorComparer.Default.Compare(objProperty, null) > 0);
            Assert.Equal(0, PropertyDescriptorComparer.Default.Compare(objProperty, objProperty));
        }

        [Fact]
        public void ComparerDirectionTurnsTheAscendingResultRound()
        {
            var objDescending = new DelegateComparer<int>((x, y) => CompareUtility.Compare(x, y), ListSortDirection.Descending);
            var objList = new List<int> { 2, 3, 1 };

            objList.Sort(objDescending);

            Assert.Equal(new[] { 3, 2, 1 }, objList.ToArray());
            // CompareResult reports the outcome after the direction is applied: ascending 1 before
            // 2 turns into the second value being the smallest.
            Assert.Equal(ECompareResult.Smallest2, objDescending.CompareResult(1, 2));
        }

        #endregion Comparers
        #region Type descriptor contexts

        private class Provider : IServiceProvider
        {
            public object Service;
            /// <summary>
            /// Returns the stored object only when it is an instance of the requested type, so
            /// asking for string yields the stored string and other types get null.
            /// </summary>
            public object GetService(Type objServiceType) { return objServiceType.IsInstanceOfType(Service) ? Service : null; }
        }

        [Fact]
        public void UIServiceProviderOfAContextIsTheDescribedObject()
        {
            var objProvider = new Provider { Service = "the service" };
            var objProperty = TypeDescriptor.GetProperties(typeof(Sample))["X"];

            // Several objects described at once: the first one that provides services answers.
            var objContext = new DynamicTypeDescriptorContext(new object[] { new object(), objProvider }, objProperty);

            // The plain object first in the array offers no services, so the provider in second
            // place is the one returned.
            Assert.Same(objProvider, objContext.GetRequiredUIServiceProvider());
            Assert.Equal("the service", objContext.GetUIService(typeof(string)));
        }

        [Fact]
        public void ContextOfAnObjectWithoutServicesHasNoUIServiceProvider()
        {
            // Sample doesn't implement IServiceProvider, so no provider is found: the Try form
            // returns false, GetUIService returns null, and the required form throws.
            var objContext = new DynamicTypeDescriptorContext(new Sample(), null);

            Assert.False(objContext.TryGetUIServiceProvider(out IServiceProvider objProvider));
            Assert.Null(objContext.GetUIService(typeof(string)));
            Assert.Throws<InvalidOperationException>(() => objContext.GetRequiredUIServiceProvider());
        }

        #endregion Type descriptor contexts
        #region Nullable and default values

        [Fact]
        public void BlankInputClearsOnlyTypesThatHoldNull()
        {
            Assert.True(NullableUtility.IsNullable(typeof(string)));
            Assert.True(NullableUtility.IsNullable(typeof(int?)));
            Assert.False(NullableUtility.IsNullable(typeof(int)));

            // GetZero returns the zero of the underlying type of a nullable, here 0m for decimal?.
            Assert.Equal(0m, NullableUtility.GetZero(typeof(decimal?)));
            Assert.True(NullableUtility.IsNullOrZero(0.0));
            // The string "0" is not treated as zero, while the double 0.0 is.
            Assert.False(NullableUtility.IsNullOrZero("0"));
            Assert.Equal(0, ReflectionUtility.GetDefaultValueFromType(typeof(int)));
            Assert.Null(ReflectionUtility.GetDefaultValueFromType(typeof(int?)));
        }

        [Fact]
        public void UniqueIdsAreStablePerObjectAndDistinct()
        {
            object objFirst = new object(), objSecond = new object();

            // The same object must give the same id on a second call, and another object must get
            // a different one.
            long lngFirst = ObjectFactory.GetUniqueId(objFirst);

            Assert.Equal(lngFirst, ObjectFactory.GetUniqueId(objFirst));
            Assert.NotEqual(lngFirst, ObjectFactory.GetUniqueId(objSecond));
        }

        #endregion Nullable and default values
    }
}
