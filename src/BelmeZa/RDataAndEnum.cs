/*
 * A serializable pair holding one RData and one value of type T.
 */
#region Using

using System;
using BelmeZa;
using UnityEngine;

#endregion

namespace BelmeZa
{
    [Serializable]
    public class RDataAndEnum<T>
    {
        public RData m_RData;

        public T m_Enum;
    }
}
