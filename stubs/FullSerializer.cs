// Stand-in for the FullSerializer JSON library, over Newtonsoft.Json: fsData holds a JSON tree,
// fsJsonParser reads one from text, fsJsonPrinter writes one out, fsSerializer turns objects into
// trees and back (public fields, of private nested classes too), fsResult tells how it went.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
    public class fsData
    {
        internal readonly JToken Token;
        internal readonly string Error;

        internal fsData(JToken token, string error)
        {
            Token = token;
            Error = error;
        }
    }

    public struct fsResult
    {
        private readonly string m_Error;

        private fsResult(string error)
        {
            m_Error = error;
        }

        internal static fsResult Success
        {
            get { return new fsResult(null); }
        }

        internal static fsResult Fail(string error)
        {
            return new fsResult(error ?? "failed");
        }

        public bool Succeeded
        {
            get { return m_Error == null; }
        }

        public bool Failed
        {
            get { return m_Error != null; }
        }

        public void AssertSuccess()
        {
            if (Failed)
            {
                throw new Exception(m_Error);
            }
        }
    }

    public static class fsJsonParser
    {
        /// <summary>
        /// Text that is not JSON gives data that every deserialization reports as failed.
        /// </summary>
        public static fsData Parse(string input)
        {
            if (input == null)
            {
                return new fsData(null, "No JSON text to parse");
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(input)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    JToken token = JToken.ReadFrom(reader);
                    while (reader.Read())
                    {
                        if (reader.TokenType != JsonToken.Comment)
                        {
                            return new fsData(null, "Extra text after the JSON value");
                        }
                    }
                    return new fsData(token, null);
                }
            }
            catch (JsonException e)
            {
                return new fsData(null, e.Message);
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string PrettyJson(fsData data)
        {
            return ToJson(data, Formatting.Indented);
        }

        public static string CompressedJson(fsData data)
        {
            return ToJson(data, Formatting.None);
        }

        private static string ToJson(fsData data, Formatting formatting)
        {
            if (data == null || data.Token == null)
            {
                return "null";
            }
            return data.Token.ToString(formatting);
        }
    }

    public class fsSerializer
    {
        private readonly JsonSerializer m_Json = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new PublicFieldsResolver(),
            DateParseHandling = DateParseHandling.None
        });

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            return TrySerialize(typeof(T), instance, out data);
        }

        public fsResult TryDeserialize<T>(fsData data, ref T instance)
        {
            object result = instance;
            fsResult status = TryDeserialize(data, typeof(T), ref result);
            if (status.Succeeded)
            {
                instance = (T)result;
            }
            return status;
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            data = null;
            try
            {
                JToken token = instance == null ? JValue.CreateNull() : JToken.FromObject(instance, m_Json);
                data = new fsData(token, null);
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        /// <summary>
        /// An object already in result is filled in place; otherwise a new one is made.
        /// </summary>
        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            if (data == null)
            {
                return fsResult.Fail("No data to deserialize");
            }
            if (data.Error != null)
            {
                return fsResult.Fail(data.Error);
            }
            try
            {
                if (data.Token.Type == JTokenType.Null)
                {
                    result = null;
                }
                else if (result != null && data.Token.Type == JTokenType.Object && !result.GetType().IsValueType
                         && storageType.IsInstanceOfType(result))
                {
                    using (JsonReader reader = data.Token.CreateReader())
                    {
                        m_Json.Populate(reader, result);
                    }
                }
                else
                {
                    result = data.Token.ToObject(storageType, m_Json);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail(e.Message);
            }
        }

        // Objects travel by their public instance fields only, as FullSerializer keeps them.
        private class PublicFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        members.Add(field);
                    }
                }
                return members;
            }
        }
    }
}
