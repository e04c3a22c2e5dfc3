using System;
using FullSerializer;

namespace Snowstorm.Serialization.Json
{
    /// <summary>
    /// JSON text of the game's data (save states, analytics, server status) through FullSerializer,
    /// so types with a direct converter are written under their short keys.
    /// </summary>
    public static class Json
    {
        /// <param name="aPrettyPrint">Indented text instead of one line.</param>
        /// <param name="aThrowOnError">When true a value that cannot be serialized throws; when false
        /// the error is logged and what could be written is returned.</param>
        public static string ToJson<T>(T aValue, bool aPrettyPrint, bool aThrowOnError)
        {
            fsData data;
            fsResult result = new fsSerializer().TrySerialize(typeof(T), aValue, out data);
            if (result.Failed)
            {
                if (aThrowOnError)
                    throw result.AsException;
                global::Debug.LogError("Json.ToJson<" + typeof(T).Name + ">: " + result.FormattedMessages);
            }
            return aPrettyPrint ? fsJsonPrinter.PrettyJson(data) : fsJsonPrinter.CompressedJson(data);
        }

        /// <summary>
        /// Reads the first JSON value of the text as a T; throws when the text is not JSON or does
        /// not fit T.
        /// </summary>
        public static T FromJson<T>(string aJson)
        {
            fsData data;
            fsJsonParser.Parse(aJson, out data).AssertSuccess();
            T value = default(T);
            new fsSerializer().TryDeserialize(data, ref value).AssertSuccess();
            return value;
        }
    }
}
