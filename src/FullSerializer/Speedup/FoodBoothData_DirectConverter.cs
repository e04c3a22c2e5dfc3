/*
 * Converts FoodBoothData with the same twelve short keys as BoothData, so a maintainer who changes
 * the key scheme there must check it here too. DoSerialize writes each property under its key.
 * DoDeserialize reads the keys back into the object that CreateInstance builds.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup {
		public class FoodBoothData_DirectConverter : fsDirectConverter<FoodBoothData> {

		protected override fsResult DoSerialize(FoodBoothData model, Dictionary<string, fsData> serialized) {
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
			SerializeMember(serialized, "sal", model.TotalSales);
			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref FoodBoothData model) {
			var result = fsResult.Success;
			// Each local takes its type from the model property through var, so the read follows
			// the property's declared type. The out call replaces the value copied from the model.
			var UniqueId = model.UniqueId;
			DeserializeMember(data, "uid", out UniqueId);
			model.UniqueId = UniqueId;
			var ReferenceIdentifier = model.ReferenceIdentifier;
			DeserializeMember(data, "rid", out ReferenceIdentifier);
			model.ReferenceIdentifier = ReferenceIdentifier;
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
			// Only TotalSales is declared with an explicit type, Int32, so "sal" is always read as
			// a 32-bit integer.
			System.Int32 TotalSales;
			DeserializeMember(data, "sal", out TotalSales);
			model.TotalSales = TotalSales;

			return result;
		}
		

		/// <summary>
		/// Ignores data and storageType and always builds a new FoodBoothData with its default
		/// constructor.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType) {
			return new FoodBoothData();
		}
	}

}
