/*
 * Converts a SuperfanData to and from a dictionary of fsData under short keys. DoSerialize writes
 * eight members, covering unlock state, rank, counters, health and timing values. DoDeserialize
 * reads those keys back through local temporaries. CreateInstance hands it a fresh default object
 * to fill.
 */
using System.Collections.Generic;

namespace FullSerializer.Speedup {
    
    public class SuperfanData_DirectConverter : fsDirectConverter<global::SuperfanData> {
    
        public SuperfanData_DirectConverter() {}
        
        protected override fsResult DoSerialize(global::SuperfanData model, Dictionary<string, fsData> serialized) {
            fsResult resultFS = fsResult.Success;
            // Single-letter keys such as "r", "t", "p" and "h" keep the output small. They must
            // stay distinct within this dictionary, or two members could not both be read back.
            SerializeMember(serialized, "rid", model.ReferenceIdentifier);
            SerializeMember(serialized, "iu", model.IsUnlocked);
            SerializeMember(serialized, "r", model.Rank);
            SerializeMember(serialized, "t", model.Tokens);
            SerializeMember(serialized, "p", model.Pictures);
            SerializeMember(serialized, "h", model.Health);
            SerializeMember(serialized, "ts", model.Timestamp);
            SerializeMember(serialized, "tp", model.TokenProgress);
            return resultFS;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref global::SuperfanData model) {
            fsResult resultFS = fsResult.Success;
            // Each member is read into a local and then assigned, because out cannot bind to a
            // property. The local is seeded from the current value. However, an out argument must
            // be assigned by the callee, so the member always takes what DeserializeMember
            // produces. For example, Rank becomes whatever was read under "r".
            var modelReferenceIdentifierTemp = model.ReferenceIdentifier;
            DeserializeMember(data, "rid", out modelReferenceIdentifierTemp);
            model.ReferenceIdentifier = modelReferenceIdentifierTemp;
            var modelIsUnlockedTemp = model.IsUnlocked;
            DeserializeMember(data, "iu", out modelIsUnlockedTemp);
            model.IsUnlocked = modelIsUnlockedTemp;
            var modelRankTemp = model.Rank;
            DeserializeMember(data, "r", out modelRankTemp);
            model.Rank = modelRankTemp;
            var modelTokensTemp = model.Tokens;
            DeserializeMember(data, "t", out modelTokensTemp);
            model.Tokens = modelTokensTemp;
            var modelPicturesTemp = model.Pictures;
            DeserializeMember(data, "p", out modelPicturesTemp);
            model.Pictures = modelPicturesTemp;
            var modelHealthTemp = model.Health;
            DeserializeMember(data, "h", out modelHealthTemp);
            model.Health = modelHealthTemp;
            var modelTimestampTemp = model.Timestamp;
            DeserializeMember(data, "ts", out modelTimestampTemp);
            model.Timestamp = modelTimestampTemp;
            var modelTokenProgressTemp = model.TokenProgress;
            DeserializeMember(data, "tp", out modelTokenProgressTemp);
            model.TokenProgress = modelTokenProgressTemp;
            return resultFS;
        }

        /// <summary>
        /// Ignores data and storageType and returns a default-constructed instance for
        /// DoDeserialize to populate.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::SuperfanData();
        }
    }
}
