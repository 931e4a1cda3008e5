/*
 * Checks that Clone of a Bag or Shelf yields a container holding the same element references,
 * while DeepClone swaps DeepItem and Item elements for distinct copies (keeping type and Name) and
 * passes a plain object through unchanged.
 */
using System;
using Xunit;

namespace SyteVia.API.Common.Tests
{
    public class TypesTests
    {
        [Fact]
        public void CloneableListBase_CloneSharesItemsAndDeepCloneClonesThem()
        {
            DeepItem deep = new DeepItem();
            Item cloneable = new Item { Name = "a" };
            object plain = new object();
            Bag bag = new Bag { deep, cloneable, plain };

            Bag clone = (Bag)bag.Clone();
            Bag deepClone = (Bag)bag.DeepClone();

            // Compares element by element in order, so the shallow copy must keep all three
            // entries in their original sequence.
            Assert.Equal(new object[] { deep, cloneable, plain }, clone);
            Assert.IsType<DeepItem>(deepClone[0]);
            Assert.NotSame(deep, deepClone[0]);
            Assert.NotSame(cloneable, deepClone[1]);
            Assert.Equal("a", ((Item)deepClone[1]).Name);
            // An element with no cloning support is carried over by reference, not dropped.
            Assert.Same(plain, deepClone[2]);
        }

        [Fact]
        public void CloneableDictionaryBase_CloneSharesItemsAndDeepCloneClonesThem()
        {
            DeepItem deep = new DeepItem();
            Item cloneable = new Item { Name = "a" };
            object plain = new object();
            Shelf shelf = new Shelf { { "deep", deep }, { "cloneable", cloneable }, { "plain", plain } };

            Shelf clone = (Shelf)shelf.Clone();
            Shelf deepClone = (Shelf)shelf.DeepClone();

            Assert.Same(deep, clone["deep"]);
            Assert.Same(cloneable, clone["cloneable"]);
            Assert.IsType<DeepItem>(deepClone["deep"]);
            Assert.NotSame(deep, deepClone["deep"]);
            Assert.NotSame(cloneable, deepClone["cloneable"]);
            Assert.Equal("a", ((Item)deepClone["cloneable"]).Name);
            Assert.Same(plain, deepClone["plain"]);

            Shelf caseless = new Shelf(StringComparer.OrdinalIgnoreCase) { { "plain", plain } };
            // Looking up "PLAIN" succeeds only if each copy keeps the OrdinalIgnoreCase comparer
            // given at construction.
            Assert.Same(plain, ((Shelf)caseless.Clone())["PLAIN"]);
            Assert.Same(plain, ((Shelf)caseless.DeepClone())["PLAIN"]);
        }
    }
}
