/*
 * Turns any object into an XML string with XmlSerializer, picking the serializer from the object's
 * runtime type, and reads such a string back as a given type, all in memory.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Common
{
    public static class SerializationHelper
    {
        public static string XmlSerialize(object value)
        {
            // The type comes from the value itself, so a null value throws NullReferenceException
            // here.
            XmlSerializer serializer = new XmlSerializer(value.GetType());
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public static object XmlDeserialize(Type type, string xml)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringReader reader = new StringReader(xml))
            {
                return serializer.Deserialize(reader);
            }
        }
    }
}
