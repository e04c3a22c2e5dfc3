/*
 * Converts GenericCollectibleSave by storing its collectible list under the single key
 * "collectible". The serializer converts the list's CollectibleData elements.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup {
		public class GenericCollectibleSave_DirectConverter : fsDirectConverter<GenericCollectibleSave> {

		protected override fsResult DoSerialize(GenericCollectibleSave model, Dictionary<string, fsData> serialized) {
			var result = fsResult.Success;
			SerializeMember(serialized, "collectible", model.CollectibleList);

			return result;
		}

		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref GenericCollectibleSave model) {
			var result = fsResult.Success;

			// The out call overwrites this list, and it is assigned to the model as it stands.
			System.Collections.Generic.List<CollectibleData> collectible;
			DeserializeMember(data, "collectible", out collectible);
			model.CollectibleList = collectible;

			return result;
		}

		public override object CreateInstance(fsData data, Type storageType) {
			return new GenericCollectibleSave();
		}
	}

}
