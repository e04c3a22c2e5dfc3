/*
 * Converts a ToiletsBoothData to and from a dictionary of fsData keyed by short strings. The
 * thirteen members cover identity, grid position and rotation, build state, health, repair timing
 * and overflow state. DoSerialize writes them under fixed keys. CreateInstance creates an empty
 * object, and DoDeserialize reads each key back into it. Because the keys tie saved data to
 * members, any rename must be made in both methods at once.
 */
using System.Collections.Generic;

namespace FullSerializer.Speedup {
    
    public class ToiletsBoothData_DirectConverter : fsDirectConverter<global::ToiletsBoothData> {
    
        public ToiletsBoothData_DirectConverter() {}
        
        protected override fsResult DoSerialize(global::ToiletsBoothData model, Dictionary<string, fsData> serialized) {
            fsResult resultFS = fsResult.Success;
            // "uid" and "rid" are separate entries, so the booth's own id and its reference
            // identifier are stored and restored independently of each other.
            SerializeMember(serialized, "uid", model.UniqueId);
            SerializeMember(serialized, "rid", model.ReferenceIdentifier);
            // Grid coordinates use the keys "x" and "z". A booth with GridX 4 writes 4 under "x",
            // and DoDeserialize reads "x" back into GridX.
            SerializeMember(serialized, "x", model.GridX);
            SerializeMember(serialized, "z", model.GridZ);
            SerializeMember(serialized, "r", model.Rotation);
            SerializeMember(serialized, "isb", model.IsBuilt);
            // Construction and repair each store a start and an end timestamp under their own
            // keys. They are restored one by one, with no check linking a start to its end.
            SerializeMember(serialized, "cst", model.ConstructionStartTimestamp);
            SerializeMember(serialized, "cet", model.ConstructionEndTimestamp);
            SerializeMember(serialized, "h", model.NormalizedHealth);
            SerializeMember(serialized, "rst", model.RepairStartTimestamp);
            SerializeMember(serialized, "ret", model.RepairEndTimestamp);
            SerializeMember(serialized, "iso", model.IsOverflowing);
            SerializeMember(serialized, "op", model.OverflowProgress);
            return resultFS;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref global::ToiletsBoothData model) {
            fsResult resultFS = fsResult.Success;
            // Each member goes through a local temporary because out cannot target a property. The
            // local's starting value cannot be read by the callee, so the assigned member reflects
            // only what DeserializeMember writes.
            var modelUniqueIdTemp = model.UniqueId;
            DeserializeMember(data, "uid", out modelUniqueIdTemp);
            model.UniqueId = modelUniqueIdTemp;
            var modelReferenceIdentifierTemp = model.ReferenceIdentifier;
            DeserializeMember(data, "rid", out modelReferenceIdentifierTemp);
            model.ReferenceIdentifier = modelReferenceIdentifierTemp;
            var modelGridXTemp = model.GridX;
            DeserializeMember(data, "x", out modelGridXTemp);
            model.GridX = modelGridXTemp;
            var modelGridZTemp = model.GridZ;
            DeserializeMember(data, "z", out modelGridZTemp);
            model.GridZ = modelGridZTemp;
            var modelRotationTemp = model.Rotation;
            DeserializeMember(data, "r", out modelRotationTemp);
            model.Rotation = modelRotationTemp;
            var modelIsBuiltTemp = model.IsBuilt;
            DeserializeMember(data, "isb", out modelIsBuiltTemp);
            model.IsBuilt = modelIsBuiltTemp;
            var modelConstructionStartTimestampTemp = model.ConstructionStartTimestamp;
            DeserializeMember(data, "cst", out modelConstructionStartTimestampTemp);
            model.ConstructionStartTimestamp = modelConstructionStartTimestampTemp;
            var modelConstructionEndTimestampTemp = model.ConstructionEndTimestamp;
            DeserializeMember(data, "cet", out modelConstructionEndTimestampTemp);
            model.ConstructionEndTimestamp = modelConstructionEndTimestampTemp;
            var modelNormalizedHealthTemp = model.NormalizedHealth;
            DeserializeMember(data, "h", out modelNormalizedHealthTemp);
            model.NormalizedHealth = modelNormalizedHealthTemp;
            var modelRepairStartTimestampTemp = model.RepairStartTimestamp;
            DeserializeMember(data, "rst", out modelRepairStartTimestampTemp);
            model.RepairStartTimestamp = modelRepairStartTimestampTemp;
            var modelRepairEndTimestampTemp = model.RepairEndTimestamp;
            DeserializeMember(data, "ret", out modelRepairEndTimestampTemp);
            model.RepairEndTimestamp = modelRepairEndTimestampTemp;
            var modelIsOverflowingTemp = model.IsOverflowing;
            DeserializeMember(data, "iso", out modelIsOverflowingTemp);
            model.IsOverflowing = modelIsOverflowingTemp;
            var modelOverflowProgressTemp = model.OverflowProgress;
            DeserializeMember(data, "op", out modelOverflowProgressTemp);
            model.OverflowProgress = modelOverflowProgressTemp;
            return resultFS;
        }

        /// <summary>
        /// Returns a fresh default instance; the incoming data and storageType are not consulted.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::ToiletsBoothData();
        }
    }
}
