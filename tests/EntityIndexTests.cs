/*
 * Checks unique key indexes over entity lists and tables: an index follows the list's later adds
 * and removes, a key another entity already holds is refused with an ApplicationException, and a
 * refused key change leaves both the row and the primary key index as they were.
 */
using System;
using Privivan.Collections;
using Privivan.Ui.EntityModel;
using Xunit;

namespace ImagePrint.Tests
{
    public class EntityIndexTests
    {
        /// <summary>
        /// Plain int property of the Normal type, used as a unique key that is not a primary key.
        /// </summary>
        private sealed class KeyProperty : EntityProperty
        {
            public KeyProperty() : base("Key", "Key", typeof(int)) { }

            public override EEntityPropertyType EntityPropertyType
            {
                get { return EEntityPropertyType.Normal; }
            }
        }

        /// <summary>
        /// The property is added before its value is set, since values belong to the properties an
        /// entity holds.
        /// </summary>
        private static Entity NewEntity(EntityProperty objKey, int intKey)
        {
            var objEntity = new Entity();
            objEntity.Properties.Add(objKey);
            objKey.SetValue(objEntity, intKey);
            return objEntity;
        }

        [Fact]
        public void UniqueIndexFollowsTheListAndRejectsAKeyOfAnotherEntity()
        {
            var objKey = new KeyProperty();
            var objList = new ListBaseImpl<Entity>(false);
            var objFirst = NewEntity(objKey, 1);
            objList.Add(objFirst);

            // The index is made after the first entity is already in the list, yet it also sees
            // the second entity added later inside the block.
            using (var objIndex = new EntityPropertyUniqueIndex(objList, objKey))
            {
                var objSecond = NewEntity(objKey, 2);
                objList.Add(objSecond);
                Assert.True(objIndex.TryGetUnique(2, out Entity objFound));
                Assert.Same(objSecond, objFound);

                objList.Remove(objFirst);
                Assert.False(objIndex.ContainsUnique(1));

                // Adding a second entity with key 2 makes the list's own Add throw.
                Assert.Throws<ApplicationException>(() => objList.Add(NewEntity(objKey, 2)));
            }
        }

        [Fact]
        public void AKeyAnotherRowHoldsIsRefusedAndTheRowKeepsItsOwn()
        {
            var objKey = new EntityPrimaryKeyProperty();
            using (var objTable = new EntityTable("Row", null, null, null, EEntityTableProxyMode.None, new[] { objKey }, EEntityPermission.None, null))
            {
                var objFirst = NewEntity(objKey, 1);
                var objSecond = NewEntity(objKey, 2);
                objTable.Items.Add(objFirst);
                objTable.Items.Add(objSecond);

                // After the refused change, key 2 still maps to the second row and key 1 to the
                // first.
                Assert.Throws<ApplicationException>(() => objKey.SetValue(objSecond, 1));

                Assert.Equal(2, objKey.GetValue(objSecond));
                Assert.True(objTable.PrimKeyIndex.TryGetUnique(2, out Entity objFound));
                Assert.Same(objSecond, objFound);
                Assert.True(objTable.PrimKeyIndex.TryGetUnique(1, out objFound));
                Assert.Same(objFirst, objFound);
            }
        }

        [Fact]
        public void ValuesBelongToThePropertiesTheEntityHolds()
        {
            var objKey = new KeyProperty();
            var objEntity = NewEntity(objKey, 5);

            Assert.Equal(5, objKey.GetValue(objEntity));
            // A property the entity does not hold has no value there.
            Assert.Throws<ArgumentException>(() => new KeyProperty().GetValue(objEntity));
        }
    }
}
