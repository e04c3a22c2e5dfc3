/*
 * Defines a closed set of six logging severities as singleton instances ordered by an integer
 * value, each carrying a Unity log type, a short pictogram and a light and a dark color. Equality,
 * hashing, CompareTo and the relational operators all work on that integer, so two levels compare
 * as their values do. Implicit conversions move between these levels and UnityEngine.LogType in
 * both directions, but the mapping is lossy because several levels share one Unity type. A static
 * switch picks which of the two colors every level reports, and PictogramRtf wraps the pictogram
 * in Unity rich-text color markup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa.Logging
{
    /// <summary>
    /// Provides logging levels.
    /// </summary>
    public sealed class LogType : IEquatable<LogType>, IComparable<LogType>
    {
        #region Fields

        /// <summary>
        /// Values step by 16 from Trace (16) to Fatal (96), so Warning &gt; Info holds because 64
        /// &gt; 48.
        /// </summary>
        public static readonly LogType Trace;
        public static readonly LogType Log;
        public static readonly LogType Info;
        public static readonly LogType Warning;
        public static readonly LogType Error;
        public static readonly LogType Fatal;

        /// <summary>
        /// Maps Unity's five log types onto levels; Error, Assert and Exception all collapse to
        /// Error, and no Unity type maps to Trace, Info or Fatal.
        /// </summary>
        private static readonly Dictionary<UnityEngine.LogType, LogType> CONVERSION;
        static LogType()
        {
            // The levels must be created before the conversion table is filled, or the table would
            // hold nulls. Colors are passed light first, then dark, matching the constructor's
            // parameter order.
            Trace = new LogType("Trace", 16, UnityEngine.LogType.Log, "{#}", TangoPalette.ALUMINIUM_1, TangoPalette.ALUMINIUM_4);
            Log = new LogType("Log", 32, UnityEngine.LogType.Log, "(!)", TangoPalette.SKY_BLUE_1, TangoPalette.SKY_BLUE_3);
            Info = new LogType("Info", 48, UnityEngine.LogType.Log, "(i)", TangoPalette.CHAMELEON_2, TangoPalette.CHAMELEON_3);
            Warning = new LogType("Warning", 64, UnityEngine.LogType.Warning, "/!\\", TangoPalette.ORANGE_1, TangoPalette.ORANGE_2);
            Error = new LogType("Error", 80, UnityEngine.LogType.Error, "[!]", TangoPalette.SCARLET_RED_2, TangoPalette.SCARLET_RED_3);
            Fatal = new LogType("Fatal", 96, UnityEngine.LogType.Error, "[X]", TangoPalette.PLUM_2, TangoPalette.PLUM_3);
            CONVERSION = new Dictionary<UnityEngine.LogType, LogType>();
            CONVERSION.Add(UnityEngine.LogType.Error, Error);
            CONVERSION.Add(UnityEngine.LogType.Assert, Error);
            CONVERSION.Add(UnityEngine.LogType.Warning, Warning);
            CONVERSION.Add(UnityEngine.LogType.Log, Log);
            CONVERSION.Add(UnityEngine.LogType.Exception, Error);
        }

        private readonly string m_String;
        private readonly int m_Value;
        /// <summary>
        /// Several levels share one Unity type: Trace, Log and Info carry Log, while Error and
        /// Fatal carry Error.
        /// </summary>
        private readonly UnityEngine.LogType m_UnityLogType;
        private readonly string m_Pictogram;
        private readonly UnityEngine.Color32 m_DarkColor;
        private readonly UnityEngine.Color32 m_LightColor;

        #endregion

        #region Constructors

        private LogType(string aString, int aValue, UnityEngine.LogType aUnityLogType, string aPictogram, UnityEngine.Color32 aLightColor, UnityEngine.Color32 aDarkColor)
        {
            m_String = aString;
            m_Value = aValue;
            m_UnityLogType = aUnityLogType;
            m_Pictogram = aPictogram;
            m_LightColor = aLightColor;
            m_DarkColor = aDarkColor;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Global switch read by every level's Color, so flipping it changes the colors of all
        /// levels at once; it starts on the light shades.
        /// </summary>
        private static bool s_UseLightColors = true;
        public static bool UseLightColors
        {
            get
            {
                return s_UseLightColors;
            }
            set
            {
                s_UseLightColors = value;
            }
        }

        public string Pictogram
        {
            get
            {
                return m_Pictogram;
            }
        }

        public string PictogramRtf
        {
            get
            {
                // Hex digits come from the active Color, so with light colors Error gives
                // <color=#CC0000FF><b>[!]</b></color>, built from SCARLET_RED_2 (204, 0, 0, 255).
                return string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}><b>{4}</b></color>", Color.r, Color.g, Color.b, Color.a, m_Pictogram);
            }
        }

        public Color32 Color
        {
            get
            {
                if(UseLightColors)
                {
                    return m_LightColor;
                }
                return m_DarkColor;
            }
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            return m_String;
        }

        #region Equals Overrides

        public override bool Equals(object aObj)
        {
            // The is test also rejects null, so Equals(null) returns false.
            if(!(aObj is LogType))
            {
                return false;
            }
            return m_Value == ((LogType)aObj).m_Value;
        }

        public bool Equals(LogType aOther)
        {
            return !object.ReferenceEquals(aOther, null) && m_Value == aOther.m_Value;
        }

        /// <summary>
        /// Hashes only m_Value, the same field Equals compares, so equal levels hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        #endregion

        #region CompareTo Overrides

        public int CompareTo(LogType aOther)
        {
            // A null argument sorts below every level.
            if(object.ReferenceEquals(aOther, null))
            {
                return 1;
            }

            int oValue = aOther.m_Value;

            if(m_Value < oValue)
            {
                return -1;
            }
            if(m_Value > oValue)
            {
                return 1;
            }
            return 0;
        }

        #endregion

        #region Comparators

        /// <summary>
        /// The reference check handles both operands being null (true) and the same instance; after
        /// it, a null left cannot equal a non-null right.
        /// </summary>
        public static bool operator==(LogType aLeft, LogType aRight)
        {
            if(object.ReferenceEquals(aLeft, aRight))
            {
                return true;
            }
            if(object.ReferenceEquals(aLeft, null))
            {
                return false;
            }
            return aLeft.Equals(aRight);
        }

        public static bool operator!=(LogType aLeft, LogType aRight)
        {
            if(object.ReferenceEquals(aLeft, aRight))
            {
                return false;
            }
            if(object.ReferenceEquals(aLeft, null))
            {
                return true;
            }
            return !aLeft.Equals(aRight);
        }

        /// <summary>
        /// Relational operators defer to CompareTo, and so order by m_Value, once their shared
        /// reference check has passed.
        /// </summary>
        public static bool operator<(LogType aLeft, LogType aRight)
        {
            if(object.ReferenceEquals(aLeft, aRight))
            {
                return false;
            }
            if(object.ReferenceEquals(aLeft, null))
            {
                return false;
            }
            return aLeft.CompareTo(aRight) < 0;
        }

        public static bool operator<=(LogType aLeft, LogType aRight)
        {
            if(object.ReferenceEquals(aLeft, aRight))
            {
                return true;
            }
            if(object.ReferenceEquals(aLeft, null))
            {
                return false;
            }
            return aLeft.CompareTo(aRight) <= 0;
        }

        public static bool operator>(LogType aLeft, LogType aRight)
        {
            if(object.ReferenceEquals(aLeft, aRight))
            {
                return false;
            }
            if(object.ReferenceEquals(aLeft, null))
            {
                return true;
            }
            return aLeft.CompareTo(aRight) > 0;
        }

        public static bool operator>=(LogType aLeft, LogType aRight)
        {
            if(object.ReferenceEquals(aLeft, aRight))
            {
                return true;
            }
            if(object.ReferenceEquals(aLeft, null))
            {
                return true;
            }
            return aLeft.CompareTo(aRight) >= 0;
        }

        #endregion

        #region Implicit Conversions

        /// <summary>
        /// Loses level detail: Info converts to UnityEngine.LogType.Log, and converting that back
        /// yields Log, not Info. It reads the field directly, so it expects a non-null argument.
        /// </summary>
        public static implicit operator UnityEngine.LogType(LogType aLogType)
        {
            return aLogType.m_UnityLogType;
        }


        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any value absent from CONVERSION,
        /// such as an integer cast outside Unity's five types.
        /// </summary>
        public static implicit operator LogType(UnityEngine.LogType aLogType)
        {
            return CONVERSION[aLogType];
        }

        #endregion

        #region Explicit Conversions

        /// <summary>
        /// Exposes the ordering value; for example (int)LogType.Warning is 64.
        /// </summary>
        public static explicit operator int(LogType aLogType)
        {
            return aLogType.m_Value;
        }

        #endregion

        #endregion
    }
}
