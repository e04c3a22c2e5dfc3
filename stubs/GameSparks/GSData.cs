// Stand-in for the GameSparks client: not its code; written from what the game's scripts call.
using System.Collections.Generic;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>
    /// A JSON object of a request or response: values are strings, numbers, booleans, GSData or lists
    /// of GSData.
    /// </summary>
    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>()) { }

        public GSData(IDictionary<string, object> aData)
        {
            BaseData = new Dictionary<string, object>(aData);
        }

        public Dictionary<string, object> BaseData { get; private set; }

        public string JSON
        {
            get { return JsonSerializer.Serialize(ToPlain(this)); }
        }

        public string GetString(string aName)
        {
            object value;
            return BaseData.TryGetValue(aName, out value) && value != null ? value.ToString() : null;
        }

        public long? GetLong(string aName)
        {
            object value;
            return BaseData.TryGetValue(aName, out value) && value != null ? System.Convert.ToInt64(value) : (long?)null;
        }

        public GSData GetGSData(string aName)
        {
            object value;
            return BaseData.TryGetValue(aName, out value) ? value as GSData : null;
        }

        public List<GSData> GetGSDataList(string aName)
        {
            object value;
            return BaseData.TryGetValue(aName, out value) ? value as List<GSData> : null;
        }

        public override string ToString()
        {
            return JSON;
        }

        private static object ToPlain(object aValue)
        {
            var data = aValue as GSData;
            if (data != null)
            {
                var plain = new Dictionary<string, object>();
                foreach (KeyValuePair<string, object> pair in data.BaseData)
                    plain[pair.Key] = ToPlain(pair.Value);
                return plain;
            }
            var list = aValue as List<GSData>;
            if (list != null)
                return list.ConvertAll(item => ToPlain(item));
            return aValue;
        }
    }
}
