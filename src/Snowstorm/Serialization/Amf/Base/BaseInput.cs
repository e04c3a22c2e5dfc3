using System.Collections.Generic;

namespace Snowstorm.Serialization.Amf.Base
{
    /// <summary>
    /// The object reference table of an AMF input: complex values are stored in the order they are
    /// read, so a later reference (an index) gives back the same instance.
    /// </summary>
    public abstract class BaseInput
    {
        private readonly List<object> references = new List<object>();

        /// <summary>
        /// Adds the value at the end of the table and returns its index.
        /// </summary>
        protected int storeReference(object value)
        {
            references.Add(value);
            return references.Count - 1;
        }

        /// <summary>
        /// Replaces the value stored at index (a placeholder stored before the object was built).
        /// </summary>
        protected void storeReference(int index, object value)
        {
            references[index] = value;
        }

        /// <summary>
        /// The value stored at index, or null when there is none.
        /// </summary>
        protected object getReference(int index)
        {
            return index >= 0 && index < references.Count ? references[index] : null;
        }

        protected void clearReferences()
        {
            references.Clear();
        }
    }
}
