/*
 * Extension methods that turn any object into XML or JSON text and back. The XML methods catch
 * every exception: writing then returns an empty string, and reading returns null, which the
 * generic overload turns into T's default. The JSON methods pass straight to Unity's JsonUtility
 * and do not catch its errors.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace XMLDATA.Serialize
{
    public static class SerializeToString
    {
        /// <summary>
        /// A null obj fails at GetType inside the try, so it also gives an empty string.
        /// </summary>
        static public string XmlSerializeToString(this object obj)
        {
            try
            {
                XmlSerializer xmlser = new XmlSerializer(obj.GetType());
                StringBuilder sb = new StringBuilder();
                using (TextWriter sw = new StringWriter(sb))
                {
                    xmlser.Serialize(sw, obj);
                }
                return sb.ToString();
            }
            catch
            {
                return string.Empty;
            }

        }
        static public T XmlDeserializeFromString<T>(this string obj)
        {
            // A failed read gives T's default, for value types as for reference types.
            object result = XmlDeserializeFromString(obj, typeof(T));
            return result == null ? default(T) : (T)result;
        }
        static public object XmlDeserializeFromString(this string obj, Type type)
        {
            try
            {
                XmlSerializer ser = new XmlSerializer(type);
                object result;

                // With DTDs prohibited and no resolver, any input carrying a DOCTYPE throws, so
                // the method returns null, and no external entity is ever fetched.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                };

                using (TextReader tr = new StringReader(obj))
                using (XmlReader xr = XmlReader.Create(tr, settings))
                {
                    result = ser.Deserialize(xr);
                }

                return result;
            }
            catch
            {
                return null;
            }
        }

        static public string JsonSerializeToString(this object obj)
        {
            return JsonUtility.ToJson(obj);
        }

        /// <summary>
        /// Unlike the XML reader, malformed text here throws to the caller instead of giving null.
        /// </summary>
        static public object JsonDeserializeFromString(this string obj, Type type)
        {
            return JsonUtility.FromJson(obj, type);
        }

        static public T JsonDeserializeFromString<T>(this string obj)
        {
            return JsonUtility.FromJson<T>(obj);
        }
    }

}
