/*
 * Keeps two serialized parallel lists, resolution keys and atlas entries, and after Unity
 * deserializes the asset it pairs them by position into a dictionary. That dictionary answers
 * lookups by key, or by integer enum index, with GetEntry rebuilding it first if it is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa.Extension.Dotnet;
using Type = System.Type;
using UnityEngine;

namespace BelmeZa
{
	[Serializable]
	public abstract class AbstractAtlasIgloo<T> : ScriptableObject, ISerializationCallbackReceiver, IAtlasIgloo
	{
		[SerializeField]
		public List<T> m_Resolutions = new List<T>();
		[SerializeField]
		public List<RData> m_AtlasDatas = new List<RData>();

		/// <summary>
		/// Unity does not serialize a Dictionary, so this is null until Rebuild runs. The indexer
		/// below does not rebuild, and throws for a missing key.
		/// </summary>
		public Dictionary<T, RData> m_AtlasByRes;

		public RData this[T aKey]
		{
			get
			{
				return m_AtlasByRes[aKey];
			}
		}

		public RData GetEntry(int aEnumIndex)
		{
			if (m_AtlasByRes.IsNullExt())
			{
				Rebuild();
			}

			RData entry;
			// The int is boxed and unboxed to T, which only succeeds when T is int or an int-based
			// enum. A missing key leaves entry at its default.
			m_AtlasByRes.TryGetValue((T)(object)aEnumIndex, out entry);
			return entry;
		}

		public AtlasData GetAtlasData(int aEnumIndex)
		{
			var rData = GetEntry(aEnumIndex);

			if (rData.IsNullExt())
			{
				Logging.Debug.LogWarning(string.Format("Error retreiving the atlas data for atlas: {0}, enum index: {1}", name, aEnumIndex));
				return null;
			}

			// An entry that exists but is not available gives null with no warning.
			if (!rData.IsAvailable)
				return null;

			return (AtlasData)rData.target;
		}

		public AtlasData GetMainAtlasData()
		{
			return GetAtlasData(0);
		}

		public void Rebuild()
		{
			// Pairs come from the shorter list only; for example, 3 resolutions and 2 atlas datas
			// give 2 entries.
			int size = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);

			m_AtlasByRes = new Dictionary<T, RData>(size);

			for (int i = 0; i < size; ++i)
			{
				// On a duplicate key the first pair wins, and later ones are dropped without
				// notice.
				if (!m_AtlasByRes.ContainsKey(m_Resolutions[i]))
				{
					m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
				}
			}
		}

		public List<RData> AllAtlasRData
		{
			get { return new List<RData>(m_AtlasDatas); }
		}

		#region ISerializationCallbackReceiver

		void ISerializationCallbackReceiver.OnAfterDeserialize()
		{
			Rebuild();
		}

		void ISerializationCallbackReceiver.OnBeforeSerialize()
		{
		}

		#endregion

		string IAtlasIgloo.name
		{
			get
			{
				return name;
			}
		}
	}
}
