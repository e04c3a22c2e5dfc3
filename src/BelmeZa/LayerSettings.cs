/*
 * Stores layer configuration as a ScriptableObject asset holding a list of serializable entries,
 * each an ID, a name and two input flags.
 */
using System.Collections.Generic;
using UnityEngine;
using System;


namespace BelmeZa
{
    [Serializable]
    public class LayerInfos
    {
        public int      m_LayerID;
        public string   m_LayerName=string.Empty;
        /// <summary>
        /// Both input flags start true for new entries.
        /// </summary>
        public bool     m_InputOnTopOnly=true;
        public bool     m_BlockInputs=true;

        public LayerInfos(int aLayerId)
        {
            m_LayerID=aLayerId;
        }

        #region Properties

        public int LayerId { get { return m_LayerID; } }

        #endregion
    }

    public class LayerSettings : ScriptableObject
	{
        public List<LayerInfos> m_Layers=new List<LayerInfos>();
    }
}
