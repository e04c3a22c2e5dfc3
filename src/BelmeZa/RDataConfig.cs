/*
 * A ScriptableObject asset holding a serialized list of GUID and RDataValue pairs, which
 * RDataDictionary.LoadDictionary reads to fill its lookup tables.
 */
#region Using

using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityEngine;

#endregion

namespace BelmeZa
{
    public class RDataConfig : ScriptableObject
	{

        #region Member

        public List<RDataInfos> m_RDataConfig = new List<RDataInfos>();

        [Serializable]
        public class RDataInfos
        {
            public string m_RDataGUID;
            public RDataValue m_Value;
        }

        #endregion
    }


}
