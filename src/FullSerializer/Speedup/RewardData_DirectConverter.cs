/*
 * Converts a reward to and from a dictionary holding its type, quantity, specific id and
 * customization id. DoSerialize writes these four keys, and DoDeserialize reads them back into the
 * fields of the instance that CreateInstance creates.
 */
namespace FullSerializer.Speedup {
    public class RewardData_DirectConverter : fsDirectConverter<global::RewardData> {
        public RewardData_DirectConverter() {
        }

        protected override fsResult DoSerialize(global::RewardData model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            fsResult result = fsResult.Success;


            // The reward type is an enum, and SerializeMember is given the enum type, so the
            // serializer decides how it is stored.
            base.SerializeMember<global::ERewardType>(serialized, "t", model.Type);
            base.SerializeMember<int>(serialized, "q", model.Quantity);
            base.SerializeMember<int>(serialized, "sid", model.SpecificId);
            base.SerializeMember<int>(serialized, "cid", model.CustomizationId);
            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref global::RewardData model) {
            fsResult result = fsResult.Success;


            // Here "t" holds the reward type, while in MissionData the same key holds the target.
            // This causes no clash because each object gets its own dictionary.
            base.DeserializeMember<global::ERewardType>(data, "t", out model.Type);
            base.DeserializeMember<int>(data, "q", out model.Quantity);
            base.DeserializeMember<int>(data, "sid", out model.SpecificId);
            base.DeserializeMember<int>(data, "cid", out model.CustomizationId);
            return result;
        }

        /// <summary>
        /// Returns a blank reward whatever the input; DoDeserialize then sets the four fields.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::RewardData();
        }
    }
}
