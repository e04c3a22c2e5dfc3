/*
 * Hand-written FullSerializer converter for FeverModeData that writes three properties under the
 * short keys "lts", "total" and "oslts" and reads them back from the same keys.
 */
using System;
using System.Collections.Generic;

namespace FullSerializer.Speedup {

    public class FeverModeData_DirectConverter : fsDirectConverter<FeverModeData> {

		public FeverModeData_DirectConverter() {
		}

        /// <summary>
        /// The keys written here must match the keys read in DoDeserialize, or saved values will
        /// not be found when loading.
        /// </summary>
        protected override fsResult DoSerialize(FeverModeData model, Dictionary<string, fsData> serialized) {
            var result = fsResult.Success;

			SerializeMember(serialized, "lts", model.FeverModeLastTimestamp);
			SerializeMember(serialized, "total", model.TotalFeverModes);
			SerializeMember(serialized, "oslts", model.OrganicSausageFeverModeLastTimestamp);

            return result;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref FeverModeData model) {
            var result = fsResult.Success;

			var feverMode = model.FeverModeLastTimestamp;
			// Because out arguments are always assigned by the callee, the property takes whatever
			// value DeserializeMember yields.
			DeserializeMember(data, "lts", out feverMode);
			model.FeverModeLastTimestamp = feverMode;
			
			var totalFeverMode = model.TotalFeverModes;
			DeserializeMember(data, "total", out totalFeverMode);
			model.TotalFeverModes = totalFeverMode;
	
			var organicFeverMode = model.OrganicSausageFeverModeLastTimestamp;
			DeserializeMember(data, "oslts", out feverMode);
			model.OrganicSausageFeverModeLastTimestamp = feverMode;
			
            return result;
        }

        /// <summary>
        /// Returns a fresh FeverModeData without using the data or the storage type.
        /// </summary>
        public override object CreateInstance(fsData data, Type storageType) {
			return new FeverModeData();
        }
    }

}
