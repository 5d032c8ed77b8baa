/*
 * Checks that a default child-collection view reports the item type its editor lists. For a
 * globalized string wrapper that type is the value-row wrapper, and for a plain UI element it is
 * the element interface. Each view is created from the object's Children in mode All and is
 * disposed together with its owner by the nested using blocks.
 */
using System;
using Privivan.Globalization;
using Privivan.Globalization.Design;
using Privivan.Ui;
using Privivan.Ui.Design;
using Xunit;

namespace ImagePrint.Tests
{
    public class CollectionEditorTests
    {
        /// <summary>
        /// Empty subclass, so the test has a concrete instance of the abstract-looking element base
        /// to build a view from.
        /// </summary>
        public class Element : UIElement
        {
        }

        [Fact]
        public void TheEditorsItemTypeIsTheOneItsViewLists()
        {
            using (var objWrapper = new GlobalizedStringWrapper(new GlobalizedString()))
            using (UIObject.IChildCollectionView objView = objWrapper.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.All))
            {
                // The globalized string's editor lists its value rows.
                Assert.True(objView.TryGetItemType(out Type objItemType));
                Assert.Equal("GlobalizedStringValueWrapper", objItemType.Name);
            }

            using (var objElement = new Element())
            using (UIObject.IChildCollectionView objView = objElement.Children.CreateDefaultView(UIObject.EChildCollectionViewMode.All))
            {
                Assert.True(objView.TryGetItemType(out Type objItemType));
                Assert.Equal(typeof(IUIElement), objItemType);
            }
        }
    }
}
