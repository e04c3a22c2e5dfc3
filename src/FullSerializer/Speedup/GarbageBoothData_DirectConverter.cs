/*
 * Converts GarbageBoothData with the same keys as the other booth converters, except that "lq"
 * replaces "sal" and holds LitterQuantity. DoSerialize writes the twelve keys, and DoDeserialize
 * reads them back into the object that CreateInstance returns. A new field needs a matching write
 * and read under one key.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup {
		public class GarbageBoothData_DirectConverter : fsDirectConverter<GarbageBoothData> {

		protected override fsResult DoSerialize(GarbageBoothData model, Dictionary<string, fsData> serialized) {
			var result = fsResult.Success;
			SerializeMember(serialized, "uid", model.UniqueId);
			SerializeMember(serialized, "rid", model.ReferenceIdentifier);
			SerializeMember(serialized, "x", model.GridX);
			SerializeMember(serialized, "z", model.GridZ);
			SerializeMember(serialized, "r", model.Rotation);
			SerializeMember(serialized, "isb", model.IsBuilt);
			SerializeMember(serialized, "cst", model.ConstructionStartTimestamp);
			SerializeMember(serialized, "cet", model.ConstructionEndTimestamp);
			SerializeMember(serialized, "h", model.NormalizedHealth);
			SerializeMember(serialized, "rst", model.RepairStartTimestamp);
			SerializeMember(serialized, "ret", model.RepairEndTimestamp);
			// The key "lq" is unique to this converter, and DoDeserialize reads it back as a
			// Single.
			SerializeMember(serialized, "lq", model.LitterQuantity);
			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GarbageBoothData model) {
			var result = fsResult.Success;

			// The identifiers are read into explicit Int32 locals, while the fields after them
			// take their type from the model through var.
			System.Int32 uid;
			DeserializeMember(data, "uid", out uid);
			model.UniqueId = uid;

			System.Int32 rid;
			DeserializeMember(data, "rid", out rid);
			model.ReferenceIdentifier = rid;
			// The var copies the property type for the read; the out call then replaces the copied
			// value.
			var GridX = model.GridX;
			DeserializeMember(data, "x", out GridX);
			model.GridX = GridX;
			var GridZ = model.GridZ;
			DeserializeMember(data, "z", out GridZ);
			model.GridZ = GridZ;
			var Rotation = model.Rotation;
			DeserializeMember(data, "r", out Rotation);
			model.Rotation = Rotation;
			var IsBuilt = model.IsBuilt;
			DeserializeMember(data, "isb", out IsBuilt);
			model.IsBuilt = IsBuilt;
			var ConstructionStartTimestamp = model.ConstructionStartTimestamp;
			DeserializeMember(data, "cst", out ConstructionStartTimestamp);
			model.ConstructionStartTimestamp = ConstructionStartTimestamp;
			var ConstructionEndTimestamp = model.ConstructionEndTimestamp;
			DeserializeMember(data, "cet", out ConstructionEndTimestamp);
			model.ConstructionEndTimestamp = ConstructionEndTimestamp;
			var NormalizedHealth = model.NormalizedHealth;
			DeserializeMember(data, "h", out NormalizedHealth);
			model.NormalizedHealth = NormalizedHealth;
			var RepairStartTimestamp = model.RepairStartTimestamp;
			DeserializeMember(data, "rst", out RepairStartTimestamp);
			model.RepairStartTimestamp = RepairStartTimestamp;
			var RepairEndTimestamp = model.RepairEndTimestamp;
			DeserializeMember(data, "ret", out RepairEndTimestamp);
			model.RepairEndTimestamp = RepairEndTimestamp;

			// Declared as System.Single, so the litter amount keeps its fractional part when read
			// back.
			System.Single lq;
			DeserializeMember(data, "lq", out lq);
			model.LitterQuantity = lq;

			return result;
		}

		public override object CreateInstance(fsData data, Type storageType) {
			return new GarbageBoothData();
		}
	}

}
