/*
 * Converts a TutorialData to and from an fsData dictionary with two entries, "rid" and "isc".
 * CreateInstance supplies the empty object that DoDeserialize fills.
 */
using System.Collections.Generic;

namespace FullSerializer.Speedup {
    
    public class TutorialData_DirectConverter : fsDirectConverter<global::TutorialData> {
    
        public TutorialData_DirectConverter() {}
        
        protected override fsResult DoSerialize(global::TutorialData model, Dictionary<string, fsData> serialized) {
            fsResult resultFS = fsResult.Success;
            SerializeMember(serialized, "rid", model.ReferenceIdentifier);
            SerializeMember(serialized, "isc", model.IsComplete);
            return resultFS;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref global::TutorialData model) {
            fsResult resultFS = fsResult.Success;
            // Both members are bound directly with out, so both must be fields, not properties.
            DeserializeMember(data, "rid", out model.ReferenceIdentifier);
            DeserializeMember(data, "isc", out model.IsComplete);
            return resultFS;
        }

        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::TutorialData();
        }
    }
}
