/*
 * Tests the designer converter for globalized strings. The converter finds the culture manager
 * through the edited instance, which serves it as an IServiceProvider. Converting text from a
 * string returns a new globalized string with the text set for the current culture and the other
 * cultures kept. The instance's own value is left untouched. Without a culture manager the
 * converter neither converts from nor shows text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Privivan.Globalization;
using Privivan.Globalization.Design;
using Xunit;

namespace ImagePrint.Tests
{
    public class GlobalizedStringConverterTests
    {
        // The edited objects give the services, the culture manager among them.
        public class Holder : IServiceProvider
        {
            /// <summary>
            /// May be null, in which case GetService gives the converter no culture manager.
            /// </summary>
            private readonly ICultureManager m_objManager;
            public Holder(ICultureManager objManager) { m_objManager = objManager; }
            public GlobalizedString Title { get; set; }
            public object GetService(Type objServiceType) { return objServiceType == typeof(ICultureManager) ? m_objManager : null; }
        }

        /// <summary>
        /// A minimal descriptor context that exposes the edited instance and the named property,
        /// and provides no services of its own.
        /// </summary>
        private sealed class Context : ITypeDescriptorContext
        {
            public Context(object objInstance, string strProperty)
            {
                Instance = objInstance;
                // The property is looked up by name on the instance; an unknown name gives a null
                // descriptor.
                PropertyDescriptor = TypeDescriptor.GetProperties(objInstance)[strProperty];
            }
            public IContainer Container { get { return null; } }
            public object Instance { get; private set; }
            public PropertyDescriptor PropertyDescriptor { get; private set; }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            public object GetService(Type objServiceType) { return null; }
        }

        /// <summary>
        /// Supports English and German, with English as the neutral culture.
        /// </summary>
        private static CultureManager CreateCultureManager()
        {
            var objManager = new CultureManager();
            objManager.SupportedCultures.Add(CultureInfo.GetCultureInfo("en-US"));
            objManager.SupportedCultures.Add(CultureInfo.GetCultureInfo("de-DE"));
            objManager.NeutralCulture = CultureInfo.GetCultureInfo("en-US");
            return objManager;
        }

        [Fact]
        public void TextSetsTheCurrentLanguageOfACopyAndKeepsTheOthers()
        {
            using (CultureManager objManager = CreateCultureManager())
            {
                var objHolder = new Holder(objManager) { Title = new GlobalizedString() };
                // "Hello" is stored before the switch to German; the test later reads it back
                // under en-US.
                objHolder.Title.SetValue(objManager, "Hello");
                objManager.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
                var objContext = new Context(objHolder, "Title");
                var objConverter = new GlobalizedStringConverter();

                // With German current, the text goes into the German value of a new globalized
                // string.
                var objNew = (GlobalizedString)objConverter.ConvertFrom(objContext, CultureInfo.InvariantCulture, "Hallo");

                Assert.Equal("Hallo", objConverter.ConvertTo(objContext, CultureInfo.InvariantCulture, objNew, typeof(string)));
                // ConvertTo shows the current culture's text, while the English text is copied
                // into the new value.
                Assert.Equal("Hello", objNew.GetValue(CultureInfo.GetCultureInfo("en-US"), null));
                // The held string is not changed: the converter returns a new value to be set.
                Assert.Equal("Hello", objHolder.Title.GetValue(objManager));
            }
        }

        [Fact]
        public void WithoutACultureManagerNothingConverts()
        {
            var objConverter = new GlobalizedStringConverter();
            // The instance serves no culture manager, so every call below returns its empty
            // result.
            var objContext = new Context(new Holder(null), "Title");

            // With no context there is no instance to ask for a culture manager, so string input
            // is not accepted.
            Assert.False(objConverter.CanConvertFrom(null, typeof(string)));
            Assert.Null(objConverter.ConvertFrom(objContext, CultureInfo.InvariantCulture, "x"));
            Assert.Equal(string.Empty, objConverter.ConvertTo(objContext, CultureInfo.InvariantCulture, new GlobalizedString(), typeof(string)));
        }
    }
}
