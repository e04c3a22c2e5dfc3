/*
 * Extension helpers that read loosely typed values out of Dictionary<string, object> trees, such
 * as the one getDictionaryFromJSON produces with MiniJSON, and coerce them to strings, integers,
 * floats, doubles, Vector3, lists or nested dictionaries. The dictionary getters check that the
 * key is present and the value non-null, then either convert inline or hand the value to an
 * object-level As* converter (getString to AsString, getInt to AsInt, getUint through getString).
 * Every converter branches on the exact runtime type, so a derived or unlisted type falls through
 * to a final cast or Convert.ChangeType. A missing key mostly yields zero, an empty string, an
 * empty list or null, but a malformed string or an unsupported type can still throw. Params builds
 * such a dictionary from alternating key/value arguments, and no state is shared between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MiveDor
{
/// <summary>
/// Stateless; every member is static and works only on its arguments.
/// </summary>
public static class DictionaryExtensions
{
    public static string getString(this Dictionary<string, object> obj, string key)
    {
        // A missing key, a null dictionary or a stored null all give an empty string. Types that
        // AsString does not handle, such as bool or long, also come back empty.
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            return obj[key].AsString();
        }
        return string.Empty;
    }

    public static Vector3 getVector3(this Dictionary<string, object> obj, string key)
    {
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            // Missing keys fall back to Vector3.zero; otherwise the value is turned into text
            // first and that text is parsed by StringToVec3.
            return obj[key].AsString().StringToVec3();
        }
        return Vector3.zero;
    }

    public static Dictionary<string, object> Params(params object[] args)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // An odd count means some key has no value, so the whole set is dropped. Params("a", 1,
        // "b") gives an empty dictionary, while Params("a", 1, "b", 2) gives {a:1, b:2}.
        if (args.Length % 2 != 0)
        {
            return dic; // invalid parameter set: pairs of key-value!
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            if (args[i] != null)
            {
                // Null keys, non-string keys and empty-string keys are skipped along with their
                // value. A repeated key makes Dictionary.Add throw ArgumentException.
                if (args[i].GetType() == typeof(string) && (string)args[i] != string.Empty)
                {
                    dic.Add((string)args[i], args[i + 1]);
                }
            }
        }

        return dic;
    }

    public static Dictionary<string, object> AsDictionary(this object obj)
    {
        if (obj != null)
        {
            Type objType = obj.GetType();
            // The type must match exactly, so a class derived from Dictionary<string, object>
            // yields null here.
            if (objType == typeof(Dictionary<string, object>))
            {
                return obj as Dictionary<string, object>;
            }
        }
        return null;
    }

    public static string AsString(this object obj)
    {
        if (obj != null)
        {
            Type objType = obj.GetType();

            // float and double are formatted with ToString(), which uses the current culture, so
            // the decimal separator can be a comma on some systems. Any other type returns an
            // empty string.
            if (objType == typeof(int))
            {
                return ((int)obj).ToString();
            }
            else if (objType == typeof(UInt32))
            {
                return ((UInt32)obj).ToString();
            }
            else if (objType == typeof(uint))
            {
                return ((uint)obj).ToString();
            }
            else if (objType == typeof(float))
            {
                return ((float)obj).ToString();
            }
            else if (objType == typeof(double))
            {
                return ((double)obj).ToString();
            }
            else if (objType == typeof(string))
            {
                return (string)obj;
            }
        }
        return string.Empty;
    }

    public static T getVal<T>(this Dictionary<string, object> obj, string key)
    {
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            Type objType = obj[key].GetType();
            // For int, uint and float values the boxed value is cast straight to T, so T must be
            // the stored type (or object); asking for a float when an int is stored throws
            // InvalidCastException.
            if (objType == typeof(int))
            {
                return (T)(object)((int)obj[key]);
            }
            if (objType == typeof(UInt32))
            {
                return (T)(object)((UInt32)obj[key]);
            }
            if (objType == typeof(uint))
            {
                return (T)(object)((uint)obj[key]);
            }
            if (objType == typeof(float))
            {
                return (T)(object)((float)obj[key]);
            }
            if (objType == typeof(double))
            {
                double val = (double)obj[key];
                // Convert.ToInt32 and Convert.ToInt64 round to the nearest integer, with ties
                // going to the even number: 2.5 becomes 2 and 3.5 becomes 4, unlike the truncating
                // casts in AsInt.
                if (typeof(T) == typeof(int) || typeof(T) == typeof(UInt32)) return (T)(object)Convert.ToInt32(val);
                if (typeof(T) == typeof(Int64) || typeof(T) == typeof(UInt64)) return (T)(object)Convert.ToInt64(val);
                if (typeof(T) == typeof(float)) return (T)(object)(float)val;
                if (typeof(T) == typeof(double)) return (T)(object)val;

                return (T)(object)val;
            }
            if (objType == typeof(string))
            {
                // Strings are parsed only when T is int, uint, float or double; for any other T
                // the string itself is cast, so T must then be string or object. A non-numeric
                // string makes Parse throw FormatException.
                if (typeof(T) == typeof(int))
                {
                    return (T)(object)(int.Parse((string)obj[key]));
                }
                if (typeof (T) == typeof (uint))
                {
                    return (T) (object) (UInt32.Parse((string) obj[key]));
                }
                if (typeof(T) == typeof(float))
                {
                    return (T)(object)(float.Parse((string)obj[key]));
                }
                if (typeof(T) == typeof(double))
                {
                    return (T)(object)(double.Parse((string)obj[key]));
                }
                return (T)(object)(string)obj[key];
            }
            // Stored values of other types, such as bool or long, give default(T) rather than
            // throwing.
            return default(T);
        }
        return default(T);
    }
    public static Int32 getInt(this Dictionary<string, object> obj, string key, bool roundFloatsUp = false)
    {
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            // The int conversion rules are AsInt's, including its exceptions.
            return obj[key].AsInt(roundFloatsUp);
        }
        return 0;
    }

    public static Int32 AsInt(this object obj, bool roundFloatsUp = false)
    {
        if (obj != null)
        {
            Type objType = obj.GetType();
            if (objType == typeof(int))
            {
                // Boxed ints are unboxed directly. Int64 goes through Convert.ChangeType, which
                // throws OverflowException outside the Int32 range.
                return (Int32)(obj);
            }
            if (objType == typeof(Int64))
            {
                return (Int32)(Convert.ChangeType(obj, typeof(Int32)));
            }
            if (objType == typeof(float))
            {
                // Without roundFloatsUp the cast truncates toward zero (2.9 gives 2, -2.9 gives
                // -2). With it Mathf.Ceil applies (2.1 gives 3, -2.9 gives -2).
                if (roundFloatsUp)
                    return (Int32)Mathf.Ceil((float)obj);
                return (Int32)((float)obj);
            }
            if (objType == typeof(double))
            {
                // The double is narrowed to float before Mathf.Ceil, so values needing more than
                // float precision can round to a neighbouring integer.
                if (roundFloatsUp)
                    return (Int32)Mathf.Ceil((float)((double)obj));
                return (Int32)((double)obj);
            }
            if (objType == typeof(string))
            {
                string convString = (string)(obj as string);
                // An empty string counts as 0; any other text must parse as an Int32 or
                // Int32.Parse throws.
                if (convString != null && convString.Length > 0)
                {
                    return Int32.Parse(convString);
                }

                return 0;
            }

            // Remaining types are unboxed as Int32, which throws InvalidCastException unless the
            // boxed value is really an int.
            return (Int32)obj;
        }
        return 0;
    }

    public static UInt32 AsUInt(this object obj, bool roundFloatsUp = false)
    {
        if (obj != null)
        {
            Type objType = obj.GetType();
            if (objType == typeof(int) || objType == typeof(uint))
            {
                return (UInt32)(obj);
            }
            if (objType == typeof(float))
            {
                // Floats and doubles follow the same truncate-or-ceiling rule as AsInt, with
                // doubles narrowed to float before Mathf.Ceil.
                if (roundFloatsUp)
                    return (UInt32)Mathf.Ceil((float)obj);
                return (UInt32)((float)obj);
            }
            if (objType == typeof(double))
            {
                if (roundFloatsUp)
                    return (UInt32)Mathf.Ceil((float)((double)obj));
                return (UInt32)((double)obj);
            }
            if (objType == typeof(string))
            {
                string convString = (string)(obj as string);
                if (convString != null && convString.Length > 0)
                {
                    // Empty text gives 0; other text must parse as an unsigned 32-bit value.
                    return UInt32.Parse(convString);
                }

                return 0;
            }

            return (UInt32)obj;
        }
        return 0;
    }

    public static float AsFloat(this object obj)
    {
        if (obj != null)
        {
            Type objType = obj.GetType();
            // Integer types, including UInt64, widen through Convert.ToSingle and can lose
            // precision above 2^24.
            if (objType == typeof(int) || objType == typeof(uint) || objType == typeof(UInt32) || objType == typeof(UInt64))
            {
                return Convert.ToSingle(obj);
            }
            if (objType == typeof(float))
            {
                return (float)((float)obj);
            }
            if (objType == typeof(float))
            {
                return (float)obj;
            }
            if (objType == typeof(double))
            {
                return (float)((double)obj);
            }
            if (objType == typeof(string))
            {
                string convString = AsString(obj);
                // float.Parse uses the current culture. An empty string skips this and reaches
                // Convert.ChangeType below, which throws FormatException rather than returning 0.
                if (convString.Length > 0)
                {
                    return float.Parse(convString);
                }
            }
            // Types such as long or bool are converted by Convert.ChangeType; true becomes 1.
            return (float)Convert.ChangeType(obj, typeof(float));
        }
        return 0;
    }
    public static UInt64 AsULong(this object obj, bool roundFloatsUp = false)
    {
        if (obj != null)
        {
            Type objType = obj.GetType();
            // UInt64 is unboxed directly, and Int64 and int are cast in the default unchecked
            // context.
            if (objType == typeof(UInt64))
            {
                return (UInt64)(obj);
            }
            if (objType == typeof(Int64))
            {
                return (UInt64)((Int64)obj);
            }
            if (objType == typeof(int))
            {
                return (UInt64)((int)obj);
            }
            if (objType == typeof(float))
            {
                // This float branch matches first and truncates, so roundFloatsUp only changes the
                // result for doubles.
                return (UInt64)((float)obj);
            }
            if (objType == typeof(float))
            {
                if (roundFloatsUp)
                    return (UInt64)Mathf.Ceil((float)obj);
                return (UInt64)((float)obj);
            }
            if (objType == typeof(double))
            {
                if (roundFloatsUp)
                    return (UInt64)Mathf.Ceil((float)((double)obj));
                return (UInt64)((double)obj);
            }
            if (objType == typeof(string))
            {
                string convString = AsString(obj);
                if (convString.Length > 0)
                {
                    // Text is parsed as Int64 and then cast, so strings above Int64.MaxValue fail
                    // to parse. An empty string falls through to Convert.ChangeType, which throws.
                    return (UInt64)Int64.Parse(convString);
                }
            }
            return (UInt64)Convert.ChangeType(obj, typeof(UInt64));
        }
        return 0;
    }

    public static uint getUint(this Dictionary<string, object> obj, string key, bool roundFloatsUp = false)
    {
        // The value is read as text, so missing keys or types AsString ignores give 0. A float
        // such as 2.5 becomes "2.5", and UInt32.Parse then throws FormatException.
        string val = getString(obj, key);

        if (string.Empty == val)
            return 0;

        return UInt32.Parse(val);
    }

    public static double getDouble(this Dictionary<string, object> obj, string key)
    {
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            Type objType = obj[key].GetType();
            // int and float widen to double without loss; strings are parsed with the current
            // culture.
            if (objType == typeof(int))
            {
                return (int)(obj[key]);
            }
            if (objType == typeof(float))
            {
                return (float)(obj[key]);
            }
            if (objType == typeof(float))
            {
                return (float)(obj[key]);
            }
            if (objType == typeof(double))
            {
                return (double)(obj[key]);
            }
            if (objType == typeof(string))
            {
                return double.Parse((string)(obj[key]));
            }
            // Other types, for example long or bool, go through Convert.ChangeType, which throws
            // InvalidCastException for types that are not IConvertible.
            return (double)Convert.ChangeType(obj[key], typeof(double));
        }
        return 0;
    }

    public static float getFloat(this Dictionary<string, object> obj, string key)
    {
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            Type objType = obj[key].GetType();
            // Works like getDouble but narrows to float, so doubles and large ints can lose
            // precision.
            if (objType == typeof(int))
            {
                return (int)(obj[key]);
            }
            if (objType == typeof(float))
            {
                return (float)((float)(obj[key]));
            }
            if (objType == typeof(float))
            {
                return (float)(obj[key]);
            }
            if (objType == typeof(double))
            {
                return (float)((double)(obj[key]));
            }
            if (objType == typeof(string))
            {
                return float.Parse((string)(obj[key]));
            }
            return (float)Convert.ChangeType(obj[key], typeof(float));
        }
        return 0;
    }


    public static List<object> AsList(this object objListCandidate)
    {
        List<object> dataList = null;

        if (objListCandidate != null)
        {
            Type objType = objListCandidate.GetType();
            // Any List<> passes this check, but List<T> is invariant, so the as-cast gives null
            // for List<string> or List<int>. Only a List<object> comes back non-null.
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(List<>))
            {
                dataList = objListCandidate as List<object>;
            }
        }

        return dataList;
    }

    public static List<object> getList(this Dictionary<string, object> obj, string key)
    {
        List<object> objList = new List<object>();
        // There are no null checks here, so the dictionary, key and stored value must all be
        // non-null. A missing key returns a new empty list.
        if (obj.ContainsKey(key))
        {
            object objListCandidate = obj[key];
            Type objType = objListCandidate.GetType();
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A List<> of another element type makes the as-cast yield null, which is then
                // returned in place of the empty list.
                objList = objListCandidate as List<object>;
            }
        }

        return objList;
    }

    public static List<string> getStringList(this Dictionary<string, object> obj, string key)
    {
        List<string> objList = new List<string>();
        if (obj.ContainsKey(key))
        {
            object objListCandidate = obj[key];
            Type objType = objListCandidate.GetType();
            if (objType.IsGenericType && objType.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (objType == typeof(List<string>))
                {
                    // A List<string> is returned as the same instance, so changes made by the
                    // caller affect the stored list.
                    return objListCandidate as List<string>;
                }
                else
                {
                    List<object> objNonTypedList = objListCandidate as List<object>;
                    if (objNonTypedList == null) return objList;
                    for (int i = 0; i < objNonTypedList.Count; ++i)
                    {
                        // Null items are skipped, but non-string items are still added as null
                        // through the as-cast: ["a", 5, null] becomes ["a", null]. A List<> of any
                        // other element type leaves the list empty.
                        if (objNonTypedList[i] != null)
                            objList.Add(objNonTypedList[i] as string);
                    }
                }
            }
        }

        return objList;
    }

    public static Dictionary<string, object> getDictionary(this Dictionary<string, object> obj, string key)
    {
        if (obj != null && key != null && obj.ContainsKey(key) && obj[key] != null)
        {
            Type objType = obj[key].GetType();
            // Only an exact Dictionary<string, object> is returned; any other value type gives
            // null, just as a missing key does.
            if (objType == typeof(Dictionary<string, object>))
            {
                return (Dictionary<string, object>)obj[key];
            }

            return null;
        }
        return null;
    }

    public static Dictionary<string, object> getDictionaryFromJSON(string json)
    {
        // Null or empty JSON gives null without decoding.
        if (json != null && json.Length > 0)
        {
            System.Object deserializedObject = MiniJSON.jsonDecode(json);
            if (deserializedObject != null)
            {
                // A decoded top level that is not a Dictionary<string, object>, such as an array,
                // becomes null through the as-cast.
                return deserializedObject as Dictionary<string, object>;
            }
        }
        return null;
    }
}
}
