using UnityEngine;
using System;
using System.IO;
using BelmeZa.CommonInterface.RData;
using OptimizedSerialization;

namespace BelmeZa
{
	/// <seealso cref="IRData"/>
	[Serializable]
	public class RData : IEquatable<RData>, IOptzSerializable, IRData
    {

        private InternalLogWrapper m_Log = null;
        
        /// <summary>
        /// Unique GUID for RData element. It uses RData dictionary to find element in it.
        /// </summary>
        [SerializeField] private string RDataGUID;

		private CommonInterface.GameAsset.IGameAsset m_GameAsset;
		public bool m_ShouldBeLoadedAsync = false;

        /// <summary>
        /// RData obiekty nie posiadają właściwie informacji o Type dlatego konieczne jest przechowywanie jeszcze tej informacji
        /// aby szybciej móc zwrócić ten parametr. Bez tego za każdym razem trwałoby robienie Type.GetType
        /// co prawdopodobnie byłoby powolne i generowało alokacji w pewnych miejscach projektu.
        /// Dodatkowym problemem jest to, że RData jest w dll a nie w projekcie unity a to powodowało dodatkowe
        /// problemy z tym typem.
        /// </summary>
        private System.Type m_CalculatedType = null;

        /// <summary>
        /// Unity does not serialize this private field. It is filled from the registry or from
        /// binary data.
        /// </summary>
        private RDataValue m_Data;
        
        
        /// <summary>
        /// Resolves the registry entry for RDataGUID. In a player build the first non-empty result
        /// is kept for the object's life. In the editor the registry is queried on every access, so
        /// changes to the registry are picked up.
        /// </summary>
        private RDataValue Data
        {
            get
            {
                if (!Application.isEditor)
                {
                    if (RDataValue.IsNullOrEmpty(m_Data))
                    {
                        m_Data = RDataDictionary.GetRDataValue(RDataGUID);
                    }
                }
                else
                {
                    var dataValue = RDataDictionary.GetRDataValue(RDataGUID);
                    if (!RDataValue.IsNullOrEmpty(dataValue))
                    {
                        m_Data = dataValue;
                    }
                    else
                    {
                        // In the editor the last good value is kept when the lookup comes back
                        // empty. An empty RDataValue is created once, so callers there never get
                        // null.
                        if (m_Data == null)
                        {
                            m_Data = new RDataValue();
                        }
                        
                    }
                }

                return m_Data;
            }
        }

        /// <summary>
        /// Path in Resource folder. RData don't have any information about type but it can grab it from it's dictionary using GUID.
        /// </summary>
        public string path { get { return Data.path; } }
        
        /// <summary>
        /// Resources name. RData don't have any information about type but it can grab it from it's dictionary using GUID.
        /// </summary>
        public string name { get { return Data.name; } }


        public string GUID
        {
            get
            {
                // A reference built from path, name and type may carry no GUID. It is then looked
                // up from m_Data and stored, so later reads skip the lookup.
                if (string.IsNullOrEmpty(RDataGUID))
                {
                    RDataGUID = RDataDictionary.FindGUID(m_Data);
                }
                return RDataGUID;
            }
        }

        /// <summary>
        /// Metoda uzyskiwania instancji RData, Unity tworzy klon przy normalnym wywoływaniu Data.GetResources
        /// gdyż ResourceManager nie zapewnia uzyskiwania wspólnej instancji. Te wywołania RDataDictionary, współdzielą
        /// odnośnik
        /// </summary>
        /// <value>The target.</value>
        public UnityEngine.Object target
        {
            get
            {
                if (IsAvailable)
                {
                    if (string.IsNullOrEmpty(GUID))
                    {
                        Log.Warn($"{ToString()} - the GUID of the requested target is null, test your RData with RData.IsNullOrEmpty before invoking .target or verify your RData values");
                    }

                    var target = RDataDictionary.GetRDataInstance(this);
                    if (target == null)
                    {
                        // This branch loads synchronously, so an async-marked reference reaching
                        // here was not loaded through Load first.
                        if (m_ShouldBeLoadedAsync)
                        {
                            Log.Warn($"Your target {ToString()} is not cached but has flag ShouldBeLoadedAsync activate");
                        }

                        // Scene assets and plain Object references use the editor hook when one is
                        // set. Otherwise they fall through to the resources load below.
                        if (type.FullName == "UnityEditor.SceneAsset"
                            || type.FullName == "UnityEngine.Object"
                            || type.FullName == "UnityEngine.SceneAsset")
                        {
                            if (BelmeZa.Data.GetObjectInEditor != null)
                            {
                                return BelmeZa.Data.GetObjectInEditor.Invoke(this);
                            }
                        }

                        return BelmeZa.Data.GetResources(this);
                    }

                    return target;
                }
                
                // The message was filled by the IsAvailable call above. Reading it without that
                // check first would show stale or null text.
                Log.ErrorFormat(m_IsAvailableErrorMessage);

                return null;
            }
        }

        public bool IsLoaded
        {
            get
            {
                // The cache flag alone is not enough; GetRDataInstance must also return an object.
                return RDataDictionary.IsCacheLoaded(this) && RDataDictionary.GetRDataInstance(this) != null;
            }
        }
        
        private string m_IsAvailableErrorMessage;
        public bool IsAvailable
        {
            get
            {
                // Each call overwrites m_IsAvailableErrorMessage, which target and Load report
                // when the check fails.
                return BelmeZa.Data.IsAvailable(this, out m_IsAvailableErrorMessage);
            }
        }

        public Type type { get
            {
			 // Only a resolved type is cached. When Type.GetType returns null, the lookup runs
			 // again on the next access.
			 return m_CalculatedType ?? ( m_CalculatedType = Type.GetType( Data.type ) );
         } }
		
		public string TypeName
		{
			get
			{
				return Data.GetCompactTypeName();
			}
		}

        /// <summary>
        /// Load data in resources from Editor, deprecated!
        /// </summary>
		[System.Obsolete("1.3.14-Old method use for the multisprite, use new RData(string aPath, string aName, string aType).")]
		public static RData FromPath(string aPath, Type aType) {
			// Example: "Assets/Resources/Sprites/Hero.png" gives path "Sprites" and name "Hero".
			// Without "Resources" in it, the whole string is split. The path needs at least one
			// non-empty segment.
			int aPos   = aPath.IndexOf("Resources");
			aPath      = aPos == -1 ? aPath : aPath.Substring(aPos + "Resources/".Length);

			var  aTemp = aPath.Split(new string[] {"/"}, StringSplitOptions.RemoveEmptyEntries);
			int aLen1  = aTemp.Length - 1;
			var aName  = System.IO.Path.GetFileNameWithoutExtension(aTemp[aLen1]);
			var aPath2 = String.Join("/", aTemp, 0, aLen1);

			return new RData(aPath2, aName, aType);
		}

		private InternalLogWrapper Log
		{
			get { return m_Log ?? (m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(RData), ""))); }
		}

        public RData()
		{
            RDataGUID = string.Empty;
        }

        public RData(string guid)
        {
            RDataGUID = guid;
			m_Data    = RDataDictionary.GetRDataValue(RDataGUID);
        }
		
		public RData(string aPath, string aName, Type aType)
			: this(aPath, aName, aType.AssemblyQualifiedName)
		{
			
		}
		
		public RData(string aPath, string aName, string aType) : this(aPath, aName, aType, RDataValueType.Resources)
		{
        }

        public RData(string aPath, string aName, Type aType, RDataValueType aRDataType)
            : this(aPath, aName, aType.AssemblyQualifiedName, aRDataType)
        {
            
        }

        public RData(string aPath, string aName, string aType, RDataValueType aRDataType)
		{
			m_Data        = new RDataValue(aPath, aName, aType, aRDataType);
            // The GUID comes from a registry lookup of the new value.
            RDataGUID = RDataDictionary.FindGUID(m_Data);
        }

        /// <summary>
        /// Ładuje data w sposób asynchroniczny dla różnych źródeł: resources, assetbundles, editor
        /// </summary>
        /// <returns>Coroutine.</returns>
        public Coroutine Load()
        {
            if (IsAvailable)
            {
                if (!string.IsNullOrEmpty(GUID))
                {
                    var aCoroutine = BelmeZa.Data.LoadResources(this);
                    return aCoroutine;
                }
            }
            else
            {
                Log.ErrorFormat(m_IsAvailableErrorMessage );
            }
            return null;
        }



        public void AddToCache()
        {
            BelmeZa.Data.AddToCache(this);
        }
        
        public void Dispose()
        {
            RDataDictionary.DisposeCache(this);
        }


        public string ResourcesName
        {
            get
            {
                // Example: path "Sprites" and name "Hero" give "Sprites/Hero"; an empty path gives
                // "Hero".
                if (!string.IsNullOrEmpty(path))
                {
                    return path + "/" + name;
                }
                return name;
            }
        }
        
        
        public BelmeZa.CommonInterface.RData.RDataValueType RDataValueType { get { return Data.dataType; } }

        public string AssetBundleName { get { return name; } }

        #region OPTZ

        IOptzSerializable IOptzSerializable.ReadBinary(System.IO.BinaryReader aInput, int aVersion) {
			// The read order, GUID then value, must match the order in WriteBinary.
			OptzSerializer<string>.Read(aInput, out RDataGUID);
			OptzSerializerClass<RDataValue>.Read(aInput, out m_Data);
			return this;
		}

		void IOptzSerializable.WriteBinary(System.IO.BinaryWriter aOutput) {
			OptzSerializer<string>.Write(aOutput,      RDataGUID);
            // This writes the resolved value rather than the raw field, so the stored value
            // matches what Data returns at write time.
            OptzSerializerClass<RDataValue>.Write(aOutput, Data);
        }

		public int CurVersion { get { return 0; } }
        #endregion

        #region Operators
        public bool Equals(RData aOther) {
            // References are equal when their GUIDs match, whatever their cached values.
            // GetHashCode uses the same GUID, so hashed collections stay consistent.
            return aOther != null && GUID == aOther.GUID;
        }
        
        /// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="RData"/>.
		/// </summary>
		/// <returns>Format: [RData: path={0}, name={1}, type={2}, guid={3}]</returns>
		public override string ToString()
		{
			return string.Format("[RData: path={0}, name={1}, type={2}, guid={3}]", path, name, type, GUID);
		}
		
		public override bool Equals(object aObject) {
			return aObject is RData && Equals(aObject as RData);
		}
		
		public override int GetHashCode() {
			return GUID.GetHashCode();												
		}
        
        /// <summary>
        /// Returns true, if both <see cref="RData"/> are equal.
        /// </summary>
        /// <returns>true if GUIDs are equal; false otherwise.</returns>
        public static bool operator ==( RData a, RData b){
            // The object casts keep these comparisons from calling this operator again.
            if ((object)a!=null)
                return a.Equals(b);
            else if ((object)b!=null) return false;
            return true;
        }
        
        /// <summary>
        /// Returns true, if both <see cref="RData"/> are unequal.
        /// </summary>
        /// <returns>true if GUIDs are unequal; false otherwise.</returns>
        public static bool operator !=( RData a, RData b){
            if ((object)a!=null)
                return !a.Equals(b);
            else if ((object)b!=null) return true;
            return false;
        }
		#endregion

		#region Checking

		/// <summary>
		/// Checks, if data are set in <c>RData</c>-variable or not.
		/// </summary>
		/// <returns><c>true</c>, if variable is null or (GUID or name) are empty, <c>false</c> otherwise.</returns>
		/// <param name="aData">A<c>RData</c>-variable.</param>
		public static bool IsNullOrEmpty(IRData aData) {
			return aData == null || string.IsNullOrEmpty(aData.GUID) || string.IsNullOrEmpty(aData.name);
		}
	
		public static bool ContainsData(RData aData) {
			// Unlike IsNullOrEmpty, this requires a path and a resolvable type but not a GUID.
			return aData != null && !string.IsNullOrEmpty(aData.path) && !string.IsNullOrEmpty(aData.name) && aData.type != null;
		}
	
		public bool TypeExists(string aType = default(string)) {
			aType = aType ?? Data.type;
			// This overwrites the cached type, so type returns the result for aType afterwards. A
			// null result makes type resolve from Data.type again.
			m_CalculatedType = Type.GetType(aType);
			return m_CalculatedType != null;
		}
		#endregion
    }
}
