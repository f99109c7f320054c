/*
 * Deep-copies an object by serializing it with BinaryFormatter into a memory stream and reading it
 * back, so every type in its graph must be serializable.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Common.Support
{
	public static class ObjectClone
	{
		public static T Clone<T>( T RealObject )
		{
			using( Stream objectStream = new MemoryStream() )    
			{
				IFormatter formatter = new BinaryFormatter ();
				formatter.Serialize (objectStream, RealObject);
				objectStream.Seek(0, SeekOrigin.Begin);
				return (T) formatter.Deserialize(objectStream);
			}
		}
	}
    
    
}
