/*
 * Converts a TweetData to and from a dictionary of fsData under short keys. DoSerialize writes six
 * members: its own id, a reference identifier, a retweet count, two linked ids and a play-time
 * value. DoDeserialize reads the same keys back through local temporaries. CreateInstance provides
 * the default object that deserialization fills.
 */
using System.Collections.Generic;

namespace FullSerializer.Speedup {
    
    public class TweetData_DirectConverter : fsDirectConverter<global::TweetData> {
    
        public TweetData_DirectConverter() {}
        
        protected override fsResult DoSerialize(global::TweetData model, Dictionary<string, fsData> serialized) {
            fsResult resultFS = fsResult.Success;
            SerializeMember(serialized, "uid", model.UniqueId);
            SerializeMember(serialized, "rid", model.ReferenceIdentifier);
            SerializeMember(serialized, "rc", model.RetweetCount);
            SerializeMember(serialized, "pid", model.ParentUniqueId);
            SerializeMember(serialized, "tid", model.TargetUniqueId);
            // The play-time value is stored under "ts". Keys are scoped to this object's
            // dictionary, so the same key in another converter does not interfere.
            SerializeMember(serialized, "ts", model.TotalPlayTimeAtTweetStart);
            return resultFS;
        }

        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref global::TweetData model) {
            fsResult resultFS = fsResult.Success;
            // Each member is read into a local and then assigned, which works whether the member
            // is a field or a property, since out cannot bind to a property. The model is passed
            // by ref, so these assignments land in the caller's instance.
            var modelUniqueIdTemp = model.UniqueId;
            DeserializeMember(data, "uid", out modelUniqueIdTemp);
            model.UniqueId = modelUniqueIdTemp;
            var modelReferenceIdentifierTemp = model.ReferenceIdentifier;
            DeserializeMember(data, "rid", out modelReferenceIdentifierTemp);
            model.ReferenceIdentifier = modelReferenceIdentifierTemp;
            var modelRetweetCountTemp = model.RetweetCount;
            DeserializeMember(data, "rc", out modelRetweetCountTemp);
            model.RetweetCount = modelRetweetCountTemp;
            var modelParentUniqueIdTemp = model.ParentUniqueId;
            DeserializeMember(data, "pid", out modelParentUniqueIdTemp);
            model.ParentUniqueId = modelParentUniqueIdTemp;
            var modelTargetUniqueIdTemp = model.TargetUniqueId;
            DeserializeMember(data, "tid", out modelTargetUniqueIdTemp);
            model.TargetUniqueId = modelTargetUniqueIdTemp;
            var modelTotalPlayTimeAtTweetStartTemp = model.TotalPlayTimeAtTweetStart;
            DeserializeMember(data, "ts", out modelTotalPlayTimeAtTweetStartTemp);
            model.TotalPlayTimeAtTweetStart = modelTotalPlayTimeAtTweetStartTemp;
            return resultFS;
        }

        /// <summary>
        /// Ignores both arguments and returns a new default TweetData for DoDeserialize to
        /// populate.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::TweetData();
        }
    }
}
