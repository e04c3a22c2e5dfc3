/*
 * Tests two shared pieces: an event wrapper that keeps each handler at most once, and an
 * enum-keyed map rebuilt from two parallel serialized lists. The mapper test fills those lists
 * through a subclass, calls OnAfterDeserialize itself, then reads through the indexer.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using Xunit;

/// <summary>The common pieces: events without duplicates (009) and the enum mapper (011).</summary>
public class CommonTests
{
    [Fact]
    public void EventAddsAHandlerOnceRemovesAndRaises()
    {
        int calls = 0;
        Action handler = () => calls++;
        AllalorEvent evt = new AllalorEvent();
        evt += handler;
        // Adding the same delegate a second time does not register it again, so one Invoke raises
        // it once and calls is 1.
        evt += handler;
        evt.Invoke();
        Assert.Equal(1, calls);

        // After removal, Invoke reaches no handler and calls stays at 1.
        evt -= handler;
        evt.Invoke();
        Assert.Equal(1, calls);

        string received = null;
        AllalorEvent<string> typed = new AllalorEvent<string>();
        typed += s => received = s;
        typed.Invoke("raised");
        Assert.Equal("raised", received);
    }

    public enum Fruit { Apple, Banana, Cherry }

    public class FruitPrices : EnumMapper<Fruit, int>
    {
        /// <summary>
        /// Writes the two serialized lists directly; keys and values pair up by index, so Apple
        /// goes with 3, Cherry with 5 and 7 with 9.
        /// </summary>
        public void Store(List<Fruit> keys, List<int> values) { m_SerializedT = keys; m_SerializedU = values; }
    }

    [Fact]
    public void MapperLooksUpAfterDeserializeWithMissingKeysAtDefault()
    {
        FruitPrices prices = UnityEngine.ScriptableObject.CreateInstance<FruitPrices>();
        prices.Store(new List<Fruit> { Fruit.Apple, Fruit.Cherry, (Fruit)7 }, new List<int> { 3, 5, 9 });

        // The test calls this hook itself, because no serializer runs here to call it.
        prices.OnAfterDeserialize();

        Assert.Equal(3, prices[Fruit.Apple]);
        // Banana is a declared member with no stored entry and reads as the default 0. (Fruit)7 is
        // not a declared member, so it throws even though a value was stored for it.
        Assert.Equal(0, prices[Fruit.Banana]);
        Assert.Equal(5, prices[Fruit.Cherry]);
        Assert.Throws<KeyNotFoundException>(() => prices[(Fruit)7]);
    }
}
