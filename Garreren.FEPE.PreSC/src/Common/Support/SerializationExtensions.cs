/*
 * Converts objects to DataContractSerializer XML strings and back; Serialize works from the
 * runtime type and Deserialize from T, so the two must agree.
 */
using System.IO;
using System.Xml;
using System.Runtime.Serialization;

namespace Common.Support
{
	public static class SerializationExtensions
	{
		public static string Serialize<T>(this T obj)
		{
			// A null obj throws here, since its GetType is called.
			DataContractSerializer ser = new DataContractSerializer (obj.GetType ());
			using (var stringWriter = new StringWriter ())
			{
				using (var xmlWriter = new XmlTextWriter (stringWriter))
				{
					ser.WriteObject (xmlWriter, obj);
					return stringWriter.ToString ();
				}
			}
		}

		public static T Deserialize<T>(this string serialized)
		{
			DataContractSerializer ser = new DataContractSerializer (typeof(T));
			using (var stringReader = new StringReader (serialized))
			{
				using (var xmlReader = new XmlTextReader (stringReader))
				{
					return (T)ser.ReadObject (xmlReader);
				}
			}
		}
	}
}
