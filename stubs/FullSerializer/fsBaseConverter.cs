// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    /// <summary>
    /// Turns objects of some type into fsData and back. The serializer sets Serializer before use.
    /// </summary>
    public abstract class fsBaseConverter
    {
        public fsSerializer Serializer;

        public virtual object CreateInstance(fsData data, Type storageType)
        {
            return fsSerializer.CreateDefault(storageType);
        }

        public abstract fsResult TrySerialize(object instance, out fsData serialized, Type storageType);

        public abstract fsResult TryDeserialize(fsData data, ref object instance, Type storageType);
    }

    /// <summary>
    /// A converter for exactly one model type, which the serializer then uses for that type in
    /// place of reading its fields by reflection.
    /// </summary>
    public abstract class fsDirectConverter : fsBaseConverter
    {
        public abstract Type ModelType { get; }
    }

    /// <summary>
    /// A direct converter that writes its model as a JSON object, member by member, under keys of
    /// its own choosing.
    /// </summary>
    public abstract class fsDirectConverter<TModel> : fsDirectConverter
    {
        public override Type ModelType { get { return typeof(TModel); } }

        public sealed override fsResult TrySerialize(object instance, out fsData serialized, Type storageType)
        {
            var members = new Dictionary<string, fsData>();
            fsResult result = DoSerialize((TModel)instance, members);
            serialized = new fsData(members);
            return result;
        }

        public sealed override fsResult TryDeserialize(fsData data, ref object instance, Type storageType)
        {
            if (!data.IsDictionary)
                return fsResult.Fail(typeof(TModel).Name + " expects a JSON object, not " + data.Type);
            var model = (TModel)instance;
            fsResult result = DoDeserialize(data.AsDictionary, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);

        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);

        /// <summary>
        /// Writes one member under aName, through the serializer (so nested models use their own
        /// converters).
        /// </summary>
        protected fsResult SerializeMember<TMember>(Dictionary<string, fsData> data, string aName, TMember aValue)
        {
            fsData memberData;
            fsResult result = Serializer.TrySerialize(typeof(TMember), aValue, out memberData);
            if (result.Succeeded)
                data[aName] = memberData;
            return result;
        }

        /// <summary>
        /// Reads one member; a missing key leaves the default value and fails.
        /// </summary>
        protected fsResult DeserializeMember<TMember>(Dictionary<string, fsData> data, string aName, out TMember aValue)
        {
            fsData memberData;
            if (!data.TryGetValue(aName, out memberData))
            {
                aValue = default(TMember);
                return fsResult.Fail("Unable to find member \"" + aName + "\"");
            }

            object storage = null;
            fsResult result = Serializer.TryDeserialize(memberData, typeof(TMember), ref storage);
            aValue = storage == null ? default(TMember) : (TMember)storage;
            return result;
        }
    }
}
