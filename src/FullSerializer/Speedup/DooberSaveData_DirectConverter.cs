/*
 * Converts DooberSaveData to and from five keyed integers (type, quantity, specific id and a world
 * position). DoDeserialize reads back the keys DoSerialize writes into the object from
 * CreateInstance.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using com.garrarel.conman.doober;

namespace FullSerializer.Speedup {
		public class DooberSaveData_DirectConverter : fsDirectConverter<DooberSaveData> {

		protected override fsResult DoSerialize(DooberSaveData model, Dictionary<string, fsData> serialized) {
			var result = fsResult.Success;
			SerializeMember(serialized, "t", model.Type);
			SerializeMember(serialized, "q", model.Quantity);
			SerializeMember(serialized, "sid", model.SpecificId);
			SerializeMember(serialized, "x", model.WorldX);
			SerializeMember(serialized, "z", model.WorldZ);

			return result;

		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref DooberSaveData model) {
			var result = fsResult.Success;

			System.Int32 t;
			DeserializeMember(data, "t", out t);
			model.Type = t;

			System.Int32 q;
			DeserializeMember(data, "q", out q);
			model.Quantity = q;

			System.Int32 sid;
			DeserializeMember(data, "sid", out sid);
			model.SpecificId = sid;

			// The world coordinates are read as Int32, unlike the booth converters in this
			// namespace, which read their grid coordinates as bytes.
			System.Int32 x;
			DeserializeMember(data, "x", out x);
			model.WorldX = x;

			System.Int32 z;
			DeserializeMember(data, "z", out z);
			model.WorldZ = z;

			return result;
		}

		public override object CreateInstance(fsData data, Type storageType) {
			return new DooberSaveData();
		}
	}
}
