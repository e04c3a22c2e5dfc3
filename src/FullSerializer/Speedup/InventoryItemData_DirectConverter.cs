/*
 * Converts an inventory entry to and from a dictionary holding two int values: "rid" for the
 * reference id and "q" for the quantity. CreateInstance gives DoDeserialize a blank object to
 * fill.
 */
namespace FullSerializer.Speedup {
    public class InventoryItemData_DirectConverter : fsDirectConverter<global::InventoryItemData> {
        public InventoryItemData_DirectConverter() {
        }

        protected override fsResult DoSerialize(global::InventoryItemData model, System.Collections.Generic.Dictionary<string, fsData> serialized) {
            fsResult result = fsResult.Success;


            base.SerializeMember<int>(serialized, "rid", model.ReferenceId);
            base.SerializeMember<int>(serialized, "q", model.Quantity);
            return result;
        }

        protected override fsResult DoDeserialize(System.Collections.Generic.Dictionary<string, fsData> data, ref global::InventoryItemData model) {
            fsResult result = fsResult.Success;


            // Reads the same two keys with the same types that DoSerialize writes, so the two
            // methods must be changed together.
            base.DeserializeMember<int>(data, "rid", out model.ReferenceId);
            base.DeserializeMember<int>(data, "q", out model.Quantity);
            return result;
        }

        /// <summary>
        /// Returns a blank item regardless of input; both fields are set by DoDeserialize
        /// afterwards.
        /// </summary>
        public override object CreateInstance(fsData data, System.Type storageType) {
            return new global::InventoryItemData();
        }
    }
}
