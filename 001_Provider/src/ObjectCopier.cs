using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class ObjectCopier
{
	// Deep copy through a BinaryFormatter round trip; T must be [Serializable].
	public static T Clone<T>(T source)
	{
		if (source == null)
			return default(T);
		BinaryFormatter bf = new BinaryFormatter();
		using (MemoryStream stream = new MemoryStream())
		{
			bf.Serialize(stream, source);
			stream.Position = 0;
			return (T)bf.Deserialize(stream);
		}
	}
}
