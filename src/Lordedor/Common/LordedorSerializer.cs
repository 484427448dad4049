/*
 * Converts between objects and the text the service exchanges. BinSerialize turns a serializable
 * object into base64 of its BinaryFormatter bytes. BinDeserialize reads base64 from an XML root
 * element and rebuilds the object through LordedorBinder, which admits only Lordedor.Common
 * records of this assembly and a few core value types. The XmlTo* helpers parse one root element's
 * text as a bool, int, string or invariant float. Every public method catches its own exceptions
 * and returns a fallback (null, false, 0 or empty), so a failure looks like a real fallback value.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace Lordedor.Common
{
    public class LordedorSerializer
    {
        /// <summary>
        /// BinaryFormatter asks this binder about every type named in the stream, so each type a
        /// bound record refers to must also pass one of the two checks, or the whole read fails.
        /// </summary>
        private sealed class LordedorBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type names written under the "Lordedor.Be.Serializable" namespace are remapped
                // to "Lordedor.Common" and resolved only inside this assembly, so server-side
                // class names map onto the client records.
                Type bound = Type.GetType(string.Format("{0}, {1}", typeName.Replace("Lordedor.Be.Serializable", "Lordedor.Common"), Assembly.GetExecutingAssembly().FullName));
                // A remapped name is accepted only if it lands in this assembly and exactly in
                // "Lordedor.Common"; anything else falls through to the core-type check.
                if (bound != null && bound.Assembly == Assembly.GetExecutingAssembly() && bound.Namespace == "Lordedor.Common")
                {
                    return bound;
                }

                // Passing false makes Type.GetType return null instead of throwing for an unknown
                // name; "System.Int32" resolves and is accepted, while a core type outside the
                // list, such as a collection, is refused below.
                Type coreType = Type.GetType(typeName, false);
                if (coreType != null && coreType.Assembly == typeof(object).Assembly &&
                    (coreType.IsPrimitive || coreType == typeof(string) || coreType == typeof(decimal) ||
                     coreType == typeof(DateTime) || coreType == typeof(TimeSpan) || coreType == typeof(Guid)))
                {
                    return coreType;
                }

                // Thrown from inside Deserialize; the catch in BinDeserialize turns it into a null
                // result.
                throw new SerializationException("Unexpected type in serialized data: " + typeName);
            }
        }

        #region [ Binary Serializer ]

        /// <summary>
        /// Returns null instead of throwing when the object graph holds a type not marked
        /// serializable or serialization fails in any other way.
        /// </summary>
        public static string BinSerialize(object obj)
        {
            try
            {
                var formatter = new BinaryFormatter();
                using (var stream = new MemoryStream())
                {
                    formatter.Serialize(stream, obj);
                    byte[] byteObject = stream.ToArray();
                    return Convert.ToBase64String(byteObject);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The input is an XML document whose root element's text is base64; malformed XML, bad
        /// base64, a refused type or a truncated stream all come back as null.
        /// </summary>
        public static object BinDeserialize(string strBin, Type type)
        {
            try
            {
                // With XmlResolver null, no external DTD or entity named by the document is
                // fetched while it loads.
                var xmlDoc = new XmlDocument {XmlResolver = null};
                xmlDoc.LoadXml(strBin);
                if (xmlDoc.DocumentElement != null)
                {
                    byte[] byteObject = Convert.FromBase64String(xmlDoc.DocumentElement.InnerText);
                    // The binder is set before Deserialize so every type in the stream goes
                    // through BindToType.
                    var formatter = new BinaryFormatter {Binder = new LordedorBinder()};

                    using (var stream = new MemoryStream(byteObject))
                    {
                        return formatter.Deserialize(stream);
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion [ Binary Serializer ]

        #region [ Simple Types ]

        /// <summary>
        /// bool.Parse ignores case and surrounding whitespace, so a root holding " True " gives
        /// true, while text such as 1 or yes fails and gives false.
        /// </summary>
        public static bool XmlToBoolean(string sBoolean)
        {
            try
            {
                var xmlDoc = new XmlDocument {XmlResolver = null};
                xmlDoc.LoadXml(sBoolean);
                if (xmlDoc.DocumentElement != null)
                {
                    return bool.Parse(xmlDoc.DocumentElement.InnerText);
                }
                return false;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Parses with the current culture and the default integer style, so a root holding 42
        /// gives 42, while 4.2 or a value beyond int range fails and gives 0.
        /// </summary>
        public static int XmlToInt(string sInt)
        {
            try
            {
                var xmlDoc = new XmlDocument {XmlResolver = null};
                xmlDoc.LoadXml(sInt);
                if (xmlDoc.DocumentElement != null)
                {
                    return int.Parse(xmlDoc.DocumentElement.InnerText);
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// An empty root such as &lt;s/&gt; and unparsable input both give the empty string, so the
        /// caller sees the same result for both.
        /// </summary>
        public static string XmlToString(string sStr)
        {
            try
            {
                var xmlDoc = new XmlDocument {XmlResolver = null};
                xmlDoc.LoadXml(sStr);
                if (xmlDoc.DocumentElement != null)
                {
                    return xmlDoc.DocumentElement.InnerText;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the service's invariant format ("1.5") whatever the current culture. Returns 0 on
        /// any parse failure.
        /// </summary>
        public static float XmlToFloat(string sFloat)
        {
            try
            {
                var xmlDoc = new XmlDocument {XmlResolver = null};
                xmlDoc.LoadXml(sFloat);
                if (xmlDoc.DocumentElement != null)
                {
                    return float.Parse(xmlDoc.DocumentElement.InnerText, CultureInfo.InvariantCulture);
                }
                return 0.0f;
            }
            catch (Exception)
            {
                return 0.0f;
            }
        }

        #endregion [ Simple Types ]
    }
}
