/*
 * Converts a StaffMemberData to and from a dictionary of fsData entries under short string keys,
 * so FullSerializer can handle the type without reflection. DoSerialize writes five members under
 * fixed keys. CreateInstance supplies an empty object, and DoDeserialize reads the same keys back
 * into it.
 */
using System.Collections.Generic;

namespace FullSerializer.Speedup {
    
    public class StaffMemberData_DirectConverter : fsDirectConverter<global::StaffMemberData> {
    
        public StaffMemberData_DirectConverter() {}
        
        protected override fsResult DoSerialize(global::StaffMemberData model, Dictionary<string, fsData> serialized) {
            fsResult resultFS = fsResult.Success;
            // Each key here must match the one DoDeserialize reads. Renaming a key on one side
            // only leaves data written under the old key unread.
            SerializeMember(serialized, "uid", model.UniqueId);
            SerializeMember(serialized, "cid", model.CharacterReferenceIdentifier);
            SerializeMember(serialized, "ni", model.NameIndex);
            SerializeMember(serialized, "isp", model.IsPermanent);
            SerializeMember(serialized, "tasks", model.RemainingTasks);
            return resultFS;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref global::StaffMemberData model) {
            fsResult resultFS = fsResult.Success;
            // Members are passed directly as out arguments, which C# allows only for fields, not
            // properties.
            DeserializeMember(data, "uid", out model.UniqueId);
            DeserializeMember(data, "cid", out model.CharacterReferenceIdentifier);
            DeserializeMember(data, "ni", out model.NameIndex);
            DeserializeMember(data, "isp", out model.IsPermanent);
            DeserializeMember(data, "tasks", out model.RemainingTasks);
            return resultFS;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::StaffMemberData();
        }
    }
}
