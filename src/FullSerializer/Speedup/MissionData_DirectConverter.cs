/*
 * Converts mission progress to and from a dictionary with five short keys: reference id, progress,
 * target, a nested reward, and the play time at which the mission started. DoSerialize and
 * DoDeserialize use matching keys and types, and CreateInstance returns the empty object that
 * DoDeserialize fills.
 */
namespace FullSerializer.Speedup {
    public class MissionData_DirectConverter : fsDirectConverter<global::MissionData> {
        public MissionData_DirectConverter() {
        }

        protected override fsResult DoSerialize(global::MissionData model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            fsResult result = fsResult.Success;


            base.SerializeMember<int>(serialized, "rid", model.ReferenceIdentifier);
            base.SerializeMember<int>(serialized, "p", model.Progress);
            base.SerializeMember<int>(serialized, "t", model.Target);
            // The completion reward is a single nested object stored under "rew" and converted by
            // the serializer as its own value.
            base.SerializeMember<global::RewardData>(serialized, "rew", model.CompletionRewardData);
            // Stored as float, the same type as the save state's total play time.
            base.SerializeMember<float>(serialized, "msts", model.MissionStartTotalPlayTime);
            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref global::MissionData model) {
            fsResult result = fsResult.Success;


            base.DeserializeMember<int>(data, "rid", out model.ReferenceIdentifier);
            base.DeserializeMember<int>(data, "p", out model.Progress);
            base.DeserializeMember<int>(data, "t", out model.Target);
            // Read back as RewardData under "rew", matching the write.
            base.DeserializeMember<global::RewardData>(data, "rew", out model.CompletionRewardData);
            base.DeserializeMember<float>(data, "msts", out model.MissionStartTotalPlayTime);
            return result;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::MissionData();
        }
    }
}
