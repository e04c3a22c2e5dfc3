/*
 * Checks AMF3 serialization by sending values through AmfUtils.Serialize and straight back through
 * AmfUtils.Deserialize, then comparing what comes out. Each test wraps its inputs in one
 * List<object>, so a single round trip covers several values and can check references between
 * items. The constructor registers Booth with TypeRegistry before every test, so its RemoteClass
 * alias can be read back as the typed class. Score is read through its own readExternal, and an
 * unregistered type name comes back as an ASObject that keeps the name.
 */
using System;
using System.Collections.Generic;
using allalor.common.typeregistry;
using Snowstorm.Serialization.Amf;
using Snowstorm.Serialization.Amf.Amf3;
using Snowstorm.Serialization.Amf.Base;
using Snowstorm.Serialization.Amf.Exceptions;
using Xunit;

/// <summary>AMF3 (024): values and objects written by the Serializer and read back by Input/Deserializer.</summary>
public class AmfTests
{
    /// <summary>
    /// Holds one member of each kind the tests compare: text, integers, a double, a bool, a date,
    /// bytes, a list, a string-keyed dictionary, a Booth reference for shared and cyclic graphs,
    /// and a long property whose 5000000000 lies above the int range.
    /// </summary>
    [RemoteClass(alias = "test.amf.Booth")]
    public class Booth
    {
        public string name;
        public int level;
        public double price;
        public bool open;
        public DateTime built;
        public byte[] data;
        public List<int> ids;
        public Dictionary<string, int> tags;
        public Booth neighbour;
        public long Visitors { get; set; }
    }

    /// <summary>
    /// readExternal must consume exactly what writeExternal produced, in the same order. rank
    /// travels as one byte and is read back unsigned, so only 0 to 255 come back unchanged; 200
    /// fits.
    /// </summary>
    public class Score : IExternalizable
    {
        public string player;
        public int points;
        public short rank;

        public void writeExternal(IDataOutput output)
        {
            output.writeUTF(player);
            output.writeInt(points);
            output.writeByte((byte)rank);
        }

        public void readExternal(IDataInput input)
        {
            player = input.readUTF();
            points = input.readInt();
            rank = input.readUnsignedByte();
        }
    }

    public AmfTests()
    {
        TypeRegistry.RegisterType(typeof(Booth));
    }

    /// <summary>
    /// Serializes and deserializes in one go, so each test sees only what survives both halves.
    /// </summary>
    private static object RoundTrip(object aValue)
    {
        return AmfUtils.Deserialize(AmfUtils.Serialize(aValue));
    }

    [Fact]
    public void ValuesAndObjectsRoundTrip()
    {
        var shared = new Booth { name = "Comics" };
        var booth = new Booth
        {
            name = "Comics", level = 3, price = 12.5, open = true,
            built = new DateTime(2020, 5, 1, 10, 30, 0, DateTimeKind.Utc),
            data = new byte[] { 1, 2, 255 }, ids = new List<int> { 7, 8 },
            tags = new Dictionary<string, int> { { "floor", 2 } }, neighbour = shared, Visitors = 5000000000L
        };

        // shared appears both inside booth and as its own item, so the reader must resolve the
        // later occurrence to the instance it already built.
        var back = (List<object>)RoundTrip(new List<object> { booth, shared, "Comics", null, -5, 1e300, false });

        var b = (Booth)back[0];
        Assert.Equal("Comics", b.name);
        Assert.Equal(3, b.level);
        Assert.Equal(12.5, b.price);
        Assert.True(b.open);
        Assert.Equal(booth.built, b.built);
        Assert.Equal(new byte[] { 1, 2, 255 }, b.data);
        Assert.Equal(new List<int> { 7, 8 }, b.ids);
        Assert.Equal(2, b.tags["floor"]);
        Assert.Equal(5000000000L, b.Visitors);
        // Same, not Equal: the neighbour and the second list item must be one object.
        Assert.Same(back[1], b.neighbour);
        // The five plain values after the two objects must come back as the same .NET types, for
        // example -5 as an int and 1e300 as a double.
        Assert.Equal(new object[] { "Comics", null, -5, 1e300, false }, back.GetRange(2, 5));
    }

    [Fact]
    public void IntegersUseTheFourU29FormsAndLargerOnesBecomeNumbers()
    {
        // Each pair sits where the U29 form grows by a byte (127/128, 16383/16384,
        // 2097151/2097152); 268435455 and -268435456 are its largest and smallest values.
        var ints = new List<object> { 0, 127, 128, 16383, 16384, 2097151, 2097152, 268435455, -1, -268435456 };
        Assert.Equal(ints, (List<object>)RoundTrip(ints));

        // One past either end no longer fits 29 bits and comes back as a double, whether it went
        // in as an int or a long.
        Assert.Equal(new List<object> { 268435456.0, -268435457.0 }, (List<object>)RoundTrip(new List<object> { 268435456, -268435457L }));
    }

    [Fact]
    public void CyclesExternalizableAndUnknownClassesComeBack()
    {
        // A Booth that points at itself must be written as a back reference rather than followed
        // again, and read back as that same instance.
        var loop = new Booth { name = "loop" };
        loop.neighbour = loop;
        var score = new Score { player = "Ana", points = -70000, rank = 200 };
        var unknown = new ASObject("remote.Unknown") { { "x", 1 } };

        var back = (List<object>)RoundTrip(new List<object> { loop, score, unknown, new ASObject { { "y", "z" } } });

        var b = (Booth)back[0];
        Assert.Same(b, b.neighbour);
        var s = (Score)back[1];
        // The tuple compares all three members at once; -70000 needs the full int, and 200 needs
        // the unsigned byte read.
        Assert.Equal(("Ana", -70000, (short)200), (s.player, s.points, s.rank));
        var u = (ASObject)back[2];
        Assert.Equal("remote.Unknown", u.TypeName);
        Assert.Equal(1, u["x"]);
        Assert.Equal("z", ((ASObject)back[3])["y"]);
    }

    [Fact]
    public void UnsupportedTypeMarkerThrows()
    {
        // 0x07 is an XML document, which this reader does not handle.
        Assert.Throws<DeserializationException>(() => AmfUtils.Deserialize(new byte[] { 0x07, 0x01 }));
    }
}
