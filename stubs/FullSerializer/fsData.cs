// Stand-in for FullSerializer: not its code; written from what the game's scripts call.
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public enum fsDataType { Array, Object, Double, Int64, Boolean, String, Null }

    /// <summary>
    /// One JSON value: null, a boolean, a whole or fractional number, a string, a list or an object
    /// (a dictionary of named values).
    /// </summary>
    public sealed class fsData
    {
        private readonly object m_Value;

        public static readonly fsData Null = new fsData();
        public static readonly fsData True = new fsData(true);
        public static readonly fsData False = new fsData(false);

        public fsData() { Type = fsDataType.Null; }
        public fsData(bool aValue) { Type = fsDataType.Boolean; m_Value = aValue; }
        public fsData(double aValue) { Type = fsDataType.Double; m_Value = aValue; }
        public fsData(long aValue) { Type = fsDataType.Int64; m_Value = aValue; }
        public fsData(string aValue) { Type = aValue == null ? fsDataType.Null : fsDataType.String; m_Value = aValue; }
        public fsData(List<fsData> aList) { Type = fsDataType.Array; m_Value = aList ?? new List<fsData>(); }
        public fsData(Dictionary<string, fsData> aDictionary) { Type = fsDataType.Object; m_Value = aDictionary ?? new Dictionary<string, fsData>(); }

        public static fsData CreateDictionary() { return new fsData(new Dictionary<string, fsData>()); }
        public static fsData CreateList() { return new fsData(new List<fsData>()); }

        public fsDataType Type { get; private set; }

        public bool IsNull { get { return Type == fsDataType.Null; } }
        public bool IsBool { get { return Type == fsDataType.Boolean; } }
        public bool IsDouble { get { return Type == fsDataType.Double; } }
        public bool IsInt64 { get { return Type == fsDataType.Int64; } }
        public bool IsString { get { return Type == fsDataType.String; } }
        public bool IsList { get { return Type == fsDataType.Array; } }
        public bool IsDictionary { get { return Type == fsDataType.Object; } }

        public bool AsBool { get { return (bool)Cast(fsDataType.Boolean); } }
        /// <summary>
        /// Unlike FullSerializer, whose AsDouble throws unless the value holds a Double, this stub
        /// also converts an Int64, so a value parsed from 3 reads as 3.0.
        /// </summary>
        public double AsDouble { get { return IsInt64 ? (long)m_Value : (double)Cast(fsDataType.Double); } }
        /// <summary>
        /// Unlike FullSerializer, whose AsInt64 throws unless the value holds an Int64, this stub
        /// also takes a Double and truncates it toward zero: 2.9 gives 2, -2.9 gives -2.
        /// </summary>
        public long AsInt64 { get { return IsDouble ? (long)(double)m_Value : (long)Cast(fsDataType.Int64); } }
        public string AsString { get { return (string)Cast(fsDataType.String); } }
        public List<fsData> AsList { get { return (List<fsData>)Cast(fsDataType.Array); } }
        public Dictionary<string, fsData> AsDictionary { get { return (Dictionary<string, fsData>)Cast(fsDataType.Object); } }

        private object Cast(fsDataType aWanted)
        {
            if (Type != aWanted)
                throw new InvalidCastException("fsData holds " + Type + ", not " + aWanted);
            return m_Value;
        }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
