/*
 * Checks an entity relation collection, relation validation and relation property loading. The
 * first test builds one-to-one relations by parent and child property id and shows which relation
 * GetProxyChildRelation picks, how relations are filtered by kind and how they are found by id.
 * The others check which field Validate reports first, how a full property name is built, and that
 * EnsureLoadedAsync still calls its completion callback.
 */
using System;
using Privivan.Ui.EntityModel;
using Xunit;

namespace ImagePrint.Tests
{
    public class EntityRelationTests
    {
        /// <summary>
        /// Builds a one-to-one relation from an id and a parent and child property id; a relation
        /// with the two property ids swapped leads back to the first.
        /// </summary>
        private static EntityOneToOneRelation OneToOne(int intId, int intParentPropertyId, int intChildPropertyId)
        {
            return new EntityOneToOneRelation { RelationId = intId, ParentEntityPropertyId = intParentPropertyId, ChildEntityPropertyId = intChildPropertyId };
        }

        [Fact]
        public void ProxyChildRelationIsTheOneToOneThatDoesNotLeadBack()
        {
            using (var colRelations = new EntityRelationCollection())
            {
                var objParent = OneToOne(1, 10, 20);
                var objBack = OneToOne(2, 20, 10);
                var objOn = OneToOne(3, 30, 40);
                colRelations.Add(objParent);
                colRelations.Add(objBack);
                colRelations.Add(objOn);
                colRelations.Add(new EntityOneToManyRelation { RelationId = 4, ParentEntityPropertyId = 50 });

                // The relation leading back is left out; the parent relation itself and the next one remain,
                // and more than one is refused.
                Assert.Throws<ApplicationException>(() => colRelations.GetProxyChildRelation(objParent));

                colRelations.Remove(objParent);
                Assert.Same(objOn, colRelations.GetProxyChildRelation(objParent));
                // Only the one relation of the one-to-many kind, id 4, comes back.
                Assert.Single(colRelations.GetRelations(EntityConstraintType.OneToMany));
                // Ids match by value.
                Assert.Same(objBack, colRelations.FindById(2));
                Assert.Null(colRelations.FindById(99));
            }
        }

        [Fact]
        public void ValidateNamesTheFirstMissingField()
        {
            var objRelation = new EntityOneToManyRelation { RelationId = 1 };

            // With only an id set, Validate throws for the relation property first, and the
            // exception's parameter name is that field's name.
            var objError = Assert.Throws<ArgumentNullException>(() => objRelation.Validate());
            Assert.Equal("m_objRelationProperty", objError.ParamName);
            // The full name brackets the entity name and the property name and joins them with a
            // dot.
            Assert.Equal("[Order].[Id]", new EntityOneToManyRelation { ParentEntityName = "Order", ParentEntityPropertyName = "Id" }.ParentEntityPropertyFullName);
        }

        [Fact]
        public void RelationPropertyLoadedForTheOtherKindOnlyStillCompletes()
        {
            bool bCompleted = false;

            // The flag is checked right after the call with no waiting, so the callback runs
            // before EnsureLoadedAsync returns, even with null arguments.
            new EntityOneToOneRelationProperty().EnsureLoadedAsync(null, null, Privivan.Ui.LoadableObjectPropertyEnsureLoadedOptions.List, () => bCompleted = true);

            Assert.True(bCompleted);

            bCompleted = false;
            new EntityOneToManyRelationProperty().EnsureLoadedAsync(null, null, Privivan.Ui.LoadableObjectPropertyEnsureLoadedOptions.Scalar, () => bCompleted = true);

            Assert.True(bCompleted);
        }
    }
}
