/*
 * Keeps two static registries for RData. The first is a two-way map between GUID strings and
 * RDataValue objects, filled from the RDataConfig asset and by AddValue. The second is a
 * reference-counted cache of loaded Unity objects keyed by RData. The static constructor loads the
 * map the first time the class is touched and wraps the cache in a read-only view.
 * Data.LoadResources calls AddToCache to decide whether to start a load and UpdateCacheInstance to
 * store the result; DisposeCache lowers the count and drops the entry at zero.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BelmeZa;
using BelmeZa.Logging;
using AllalorTools;
using UnityEngine;

#endregion

namespace BelmeZa
{
    public class RDataDictionary
    {
        #region Member

        private static InternalLogWrapper mLogger;

        /// <summary>
        /// The forward map and m_ReversedDictionary mirror each other; AddValue and LoadDictionary
        /// always add to both together.
        /// </summary>
        internal static Dictionary< string , RDataValue> m_RDataDictionary = new Dictionary< string, RDataValue>() ;
        internal static Dictionary< RDataValue, string> m_ReversedDictionary = new Dictionary< RDataValue, string>() ;

        /// <summary>
        /// One entry per requested RData, found through RData's own equality; an entry exists from
        /// the first AddToCache until DisposeCache brings its count to zero.
        /// </summary>
        private static Dictionary< RData , InstanceCount> m_RDataInstances = new Dictionary< RData , InstanceCount>() ;

        private static ReadOnlyDictionary< RData , InstanceCount> m_ReadOnlyRDataInstances ;

        #endregion

        public class InstanceCount
        {
            private UnityEngine.Object mInstance ;

            private bool mLoaded ;

            /// <summary>
            /// Starts at 1 because an InstanceCount is only created by AddToCache for the first
            /// requester.
            /// </summary>
            private Int32 mCount = 1 ;

            public UnityEngine.Object Instance
            {
                get
                {
                    return this.mInstance ;
                }

                internal set
                {
                    this.mInstance = value ;
                }
            }

            public Int32 Count
            {
                get
                {
                    return this.mCount ;
                }

                internal set
                {
                    this.mCount = value ;
                }
            }

            public Boolean Loaded
            {
                get
                {
                    return this.mLoaded ;
                }
            }

            /// <summary>
            /// Loaded is never reset; an unloaded RData is removed from the cache instead.
            /// </summary>
            public void Update ( UnityEngine.Object aInstance )
            {
                mInstance = aInstance ;
                mLoaded   = true ;
            }
        }

        static RDataDictionary( ) 
        {
            // m_DictionaryLoaded is false on the first and only run of the static constructor, so
            // the asset is always read here.
            if(!m_DictionaryLoaded)
            {
                LoadDictionary();
                m_DictionaryLoaded = true;
            }

            // The read-only dictionary wraps the same instance, so later adds and removes are
            // visible through ReadOnlyRDataInstances.
            m_ReadOnlyRDataInstances = new ReadOnlyDictionary<RData, InstanceCount>(m_RDataInstances as IDictionary<RData, InstanceCount>);
        }

        public static bool m_DictionaryValid
        {
            get ;
            private set ;
        }

        public static bool m_DictionaryLoaded
        {
            get ;
            private set ;
        }

        public static ReadOnlyDictionary< RData , InstanceCount> ReadOnlyRDataInstances
        {
            get
            {
                return m_ReadOnlyRDataInstances ;
            }
        }

        internal static RDataValue GetRDataValue ( string guid )
        {
            // A null, empty or unknown GUID yields a fresh RDataValue rather than null; the new
            // value is not stored in the map.
            if ( String.IsNullOrEmpty ( guid ) )
                return new RDataValue() ;

            RDataValue v = null ;

            if ( !m_RDataDictionary.TryGetValue ( guid , out v ) )
                v = new RDataValue() ;

            return v ;
        }

        /// <summary>
        /// Search the corresponding GUID in the RDataDictioanry for the RDataValue of a RData.
        /// </summary>
        /// <param name="aValue"> The RDataValue used to get the corresponding GUID </param>
        /// <returns> The GUID as a String </returns>
        internal static string FindGUID(RDataValue aValue)
        {
            if ( aValue == null )
                return String.Empty ; 

            string result = String.Empty;
            
            // A failed TryGetValue sets result to null, so it is reset to String.Empty to keep the
            // empty-string contract.
            if( !m_ReversedDictionary.TryGetValue( aValue , out result ) )
                result = String.Empty ;

            return result ;
        }

        public static int GetRDataInstanceCount(RData data)
        {
            // An RData that is not in the cache reports 0.
            if (m_RDataInstances.ContainsKey(data))
                return m_RDataInstances[data].Count;

            return 0;
        }

        internal static UnityEngine.Object GetRDataInstance(RData data)
        {
            if (m_RDataInstances.ContainsKey(data))
                return m_RDataInstances[data].Instance;

            return null;
        }

        internal static bool IsCacheLoaded(RData data)
        {
            // An entry that is still loading exists but returns false until UpdateCacheInstance
            // runs.
            return m_RDataInstances.ContainsKey(data) && m_RDataInstances[data].Loaded;
        }

        /// <summary>
        /// Used to unload the resource from the cache.
        /// </summary>
        /// <param name="data"> RData to unload.</param>
        /// <returns>
        /// RDataAddResult.UnknowError if no RData was found
        /// or RDataAddResult.None once the number of instances is decremented by 1</returns>
        internal static RDataAddResult DisposeCache(RData data)
        {
            if (m_RDataInstances.ContainsKey(data))
            {
                InstanceCount instanceCount = m_RDataInstances[data];
                // Example: with a count of 2, the count drops to 1 and the entry stays; with a
                // count of 1, it drops to 0, and the reference is cleared and the entry removed.
                // No Unity unload call is made here.
                int newValue = instanceCount.Count - 1;

                instanceCount.Count = newValue;
                if (newValue <= 0)
                {
                    m_RDataInstances[data].Instance = null;
                    m_RDataInstances.Remove(data);
                }

                return RDataAddResult.None;
            }

            return RDataAddResult.UnknowError;
        }

        internal static bool AddToCache(RData data)
        {
            //re-update RData
            if ( m_RDataInstances.ContainsKey ( data ) )
            {
                // A repeat request only raises the count and returns false, so the caller waits
                // instead of loading again.
                m_RDataInstances[ data ].Count += 1 ;
                return false ;
            }

            m_RDataInstances.Add ( data , new InstanceCount() ) ;
            return true ;
        }

        internal static RDataAddResult UpdateCacheInstance(RData data, UnityEngine.Object obj)
        {
            //re-update RData
            if (m_RDataInstances.ContainsKey(data))
            {
                // Returns None when there is no entry, for example when it was disposed before the
                // load finished.
                m_RDataInstances[data].Update(obj);
                return RDataAddResult.Added;
            }
            return RDataAddResult.None;
        }

        /// <summary>
        /// Used to register a new RData entry in the dictionary.
        /// </summary>
        /// <remarks>
        /// If aGUID is empty then the operation is canceled.
        /// </remarks>
        /// <param name="aGUID"> The new GUID created for the RDataValue. </param>
        /// <param name="aValue"> The new RDataValue to add to the dictionary. </param>
        /// <returns> Returns an RDataAddResult. RDataAddResult.UnknowError is returned when the aGUID was null.</returns>
        public static RDataAddResult AddValue(string aGUID, RDataValue aValue)
        {
            RDataAddResult result = RDataAddResult.Added;

            if (string.IsNullOrEmpty(aGUID))
            {
                // mLogger is already set, because LoadDictionary runs in the static constructor
                // before any static member can be used.
                mLogger.Error($"You are trying to add a null GUID to the Dictionary, this is not allowed : {aValue}");
                return RDataAddResult.UnknowError;
            }

            // A value already mapped to a non-empty GUID is left unchanged and reported as None; a
            // value mapped to an empty GUID loses that reverse entry and is re-added, reported as
            // Modified.
            if (m_ReversedDictionary.ContainsKey(aValue)) // si le reversedDictionary contient déjà l'élément donner en parametre
            {
                if (!String.IsNullOrEmpty(m_ReversedDictionary[aValue]))
                    return RDataAddResult.None;

                result = RDataAddResult.Modified;

                m_ReversedDictionary.Remove(aValue);
            }

            // A GUID that is already taken is replaced by the value's name plus its hash code; for
            // example, name "Hero" and hash 1234 give "Hero1234".
            if (m_RDataDictionary.ContainsKey(aGUID))
            {
                // if two values have the same guids then the second is applied using a guid built from its name and hash code
                aGUID = $"{aValue.name}{aValue.GetHashCode()}";
            }

            // Both maps are written together so that GetRDataValue and FindGUID stay symmetric.
            m_RDataDictionary.Add(aGUID, aValue);
            m_ReversedDictionary.Add(aValue, aGUID);

            return result;
        }


        #region Private Methods

        private static void LoadDictionary()
        {
			mLogger = mLogger ?? global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(RDataDictionary)));
			mLogger.Info("[RDataDictionary] Init - Log");
            // The config asset is loaded through IglooPath at the RDATA_CONFIG location.
            var data = IglooPath.LoadResource< RDataConfig>(IglooPath.RDATA_CONFIG);
                
            if ( data != null)
            {
                //create a dictionary of size list
                m_RDataDictionary = new Dictionary<string, RDataValue>(data.m_RDataConfig.Count);
                m_ReversedDictionary = new Dictionary<RDataValue, string>(data.m_RDataConfig.Count);
                for (int i = 0; i < data.m_RDataConfig.Count; i++)
                {
                    // An entry with an empty GUID or a null value is logged and skipped.
                    if (string.IsNullOrEmpty(data.m_RDataConfig[i].m_RDataGUID) || data.m_RDataConfig[i].m_Value == null)
                    {
                        mLogger.Error($"[RData] An entry value in the RData.asset is null ! : {data.m_RDataConfig[i].m_Value}");
                    }
                    else if (!m_RDataDictionary.ContainsKey(data.m_RDataConfig[i].m_RDataGUID ) &&
                             !m_ReversedDictionary.ContainsKey(data.m_RDataConfig[i].m_Value))
                    {
                        m_RDataDictionary.Add(data.m_RDataConfig[i].m_RDataGUID, data.m_RDataConfig[i].m_Value);
                        m_ReversedDictionary.Add(data.m_RDataConfig[i].m_Value, data.m_RDataConfig[i].m_RDataGUID);
                    }
                }
            }
            else
            {
                // The maps stay empty, as set by the field initializers that run before this
                // constructor body.
                mLogger.Warn("Unable to load the RData Dictionary, RData in playmode will fail. Use iGloo/RData/Rebuild Dictionary in the editor.");
            }
        }

        #endregion
    }

}
