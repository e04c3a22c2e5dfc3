/*
 * Converts a StaffTaskData to and from a keyed fsData dictionary. DoSerialize stores six members
 * under short keys and DoDeserialize reads the same keys back. CreateInstance provides the
 * default-constructed object that deserialization fills in.
 */
using System.Collections.Generic;

namespace FullSerializer.Speedup {
    
    public class StaffTaskData_DirectConverter : fsDirectConverter<global::StaffTaskData> {
    
        public StaffTaskData_DirectConverter() {}
        
        protected override fsResult DoSerialize(global::StaffTaskData model, Dictionary<string, fsData> serialized) {
            fsResult resultFS = fsResult.Success;
            // Keys only need to be unique within this object's own dictionary. Other converters
            // also use "rid" and "tid", and that causes no clash.
            SerializeMember(serialized, "rid", model.ReferenceIdentifier);
            SerializeMember(serialized, "sid", model.StaffMemberUniqueId);
            SerializeMember(serialized, "tid", model.TargetUniqueId);
            SerializeMember(serialized, "sts", model.StartTimestamp);
            SerializeMember(serialized, "ets", model.EndTimestamp);
            SerializeMember(serialized, "isc", model.IsCompleted);
            return resultFS;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref global::StaffTaskData model) {
            fsResult resultFS = fsResult.Success;
            // The model arrives by ref, so the out writes reach the caller's instance even if
            // StaffTaskData is a struct. Because each member is bound with out, each one must be a
            // field.
            DeserializeMember(data, "rid", out model.ReferenceIdentifier);
            DeserializeMember(data, "sid", out model.StaffMemberUniqueId);
            DeserializeMember(data, "tid", out model.TargetUniqueId);
            DeserializeMember(data, "sts", out model.StartTimestamp);
            DeserializeMember(data, "ets", out model.EndTimestamp);
            DeserializeMember(data, "isc", out model.IsCompleted);
            return resultFS;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::StaffTaskData();
        }
    }
}
