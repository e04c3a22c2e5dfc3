/*
 * Stores an enum-to-value table for a Unity asset as two parallel serialized lists, with keys and
 * values matched by index. After Unity deserializes the asset, the lists are brought in line with
 * the current enum members and then copied into a dictionary that the read-only indexer queries.
 * Nothing is written back before serialization.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Maps enum values (T) to a type (U).
    /// </summary>
    /// <typeparam name="T">enum type used for indexing.</typeparam>
    /// <typeparam name="U">type to map to.</typeparam>
    [Serializable]
    public abstract class EnumMapper<T, U> : ScriptableObject, ISerializationCallbackReceiver
    {
        [SerializeField]
        protected List<T> m_SerializedT = new List<T> ();
        [SerializeField]
        protected List<U> m_SerializedU = new List<U> ();

        Dictionary<T, U> m_Mapping = new Dictionary<T, U> ();

        /// <summary>
        /// Throws KeyNotFoundException for a key that is absent from the dictionary, for example
        /// before any deserialization has filled it.
        /// </summary>
        public U this[T aKey]
        {
            get
            {
                return m_Mapping[aKey];
            }
        }

        public void OnAfterDeserialize ()
        {
            UpdateFromEnum ();

            m_Mapping = new Dictionary<T, U> (m_SerializedT.Count);
            for ( int i = 0; i < m_SerializedT.Count; i++ )
            {
                // Pairs keys and values by index; a duplicate key keeps its first value.
                if ( !m_Mapping.ContainsKey (m_SerializedT[i]) )
                {
                    m_Mapping.Add (m_SerializedT[i], m_SerializedU[i]);
                }
            }
        }

        /// <summary>
        /// Drops keys that are no longer enum members, together with the value at the same index,
        /// then inserts each missing member at its enum position with a default value, and finally
        /// pads or trims the values to the key count. Example: keys [A,X,C], values [1,2,3] and
        /// enum {A,B,C} give keys [A,B,C], values [1,default,3].
        /// </summary>
        void UpdateFromEnum ()
        {
            Array tEnumValues = Enum.GetValues (typeof (T));

            // remove old invalid entries
            List<T> oldKeys = new List<T> (m_SerializedT);
            // Iterates a copy because entries are removed from the list inside the loop.
            foreach ( T key in oldKeys )
            {
                bool isInEnum = false;
                foreach ( object enumVal in tEnumValues )
                {
                    if ( enumVal.Equals (key) )
                    {
                        isInEnum = true;
                        break;
                    }
                }

                if ( !isInEnum )
                {
                    int index = m_SerializedT.IndexOf (key);
                    m_SerializedT.RemoveAt (index);
                    m_SerializedU.RemoveAt (index);
                }
            }

            // add new entries
            int i = 0;
            foreach ( T newKey in tEnumValues )
            {
                if ( !m_SerializedT.Contains (newKey) )
                {
                    m_SerializedT.Insert (i, newKey);
                    // Inserting past the end would throw, so a values list shorter than i is
                    // appended to instead and then aligned by the padding below.
                    if ( m_SerializedU.Count <= i )
                    {
                        m_SerializedU.Add (default (U));
                    }
                    else
                    {
                        m_SerializedU.Insert (i, default (U));
                    }
                }
                ++i;
            }

            // remove excessive values
            if ( m_SerializedU.Count > m_SerializedT.Count )
            {
                m_SerializedU.RemoveRange (
                    m_SerializedT.Count,
                    m_SerializedU.Count - m_SerializedT.Count );
            }
            // add new default values
            else if ( m_SerializedU.Count < m_SerializedT.Count )
            {
                int missingCount = m_SerializedT.Count - m_SerializedU.Count;
                for ( int j = 0; j < missingCount; j++ )
                {
                    m_SerializedU.Add (default (U));
                }
            }
        }

        public void OnBeforeSerialize ()
        {
        }
    }
}
