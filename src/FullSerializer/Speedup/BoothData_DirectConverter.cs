/*
 * Converts BoothData to and from a dictionary keyed by short strings of one to three letters.
 * DoDeserialize reads the same twelve keys that DoSerialize writes, and CreateInstance supplies
 * the empty object that it fills.
 */
using System;
using System.Collections.Generic;
using FullSerializer;
using UnityEngine;

namespace FullSerializer.Speedup {
		public class BoothData_DirectConverter : fsDirectConverter<BoothData> {

		protected override fsResult DoSerialize(BoothData model, Dictionary<string, fsData> serialized) {
			var result = fsResult.Success;
			// The short keys are the stored format, so renaming any of them makes existing saved
			// data unreadable for that field.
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

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref BoothData model) {
			var result = fsResult.Success;
				
			System.Int32 uid;
			DeserializeMember(data, "uid", out uid);
			model.UniqueId = uid;
				
			System.Int32 rid;
			DeserializeMember(data, "rid", out rid);
			model.ReferenceIdentifier = rid;

			// The grid position and rotation are read as System.Byte, so only values from 0 to 255
			// come back through these keys.
			System.Byte x;
			DeserializeMember(data, "x", out x);
			model.GridX = x;

			System.Byte z;
			DeserializeMember(data, "z", out z);
			model.GridZ = z;

			System.Byte r;
			DeserializeMember(data, "r", out r);
			model.Rotation = r;

			System.Boolean isb;
			DeserializeMember(data, "isb", out isb);
			model.IsBuilt = isb;

			// The timestamps are read as doubles and the health value as a float, each matching
			// the type declared for its local.
			System.Double cst;
			DeserializeMember(data, "cst", out cst);
			model.ConstructionStartTimestamp = cst;

			System.Double cet;
			DeserializeMember(data, "cet", out cet);
			model.ConstructionEndTimestamp = cet;

			float health;
			DeserializeMember(data, "h", out health);
			model.NormalizedHealth = health;

			double repairStartTimestamp;
			DeserializeMember(data, "rst", out repairStartTimestamp);
			model.RepairStartTimestamp = repairStartTimestamp;

			double repairEndTimestamp;
			DeserializeMember(data, "ret", out repairEndTimestamp);
			model.RepairEndTimestamp = repairEndTimestamp;

			System.Int32 sal;
			DeserializeMember(data, "sal", out sal);
			model.TotalSales = sal;

			return result;
		}

		/// <summary>
		/// Ignores both arguments, so every deserialized booth starts from the default constructor.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType) {
			return new BoothData();
		}
	}

}
