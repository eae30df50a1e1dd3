/*
 * Writes an object of type T to an XML file with XmlSerializer, replacing any existing file, and
 * reads one back; loading must use the same T the file was saved with.
 */
using System.IO;
using System.Xml.Serialization;

namespace Framework.Utils.Serialization
{
	/// <summary>
	/// Writes and reads objects as XML files.
	/// </summary>
	public static class Dumper
	{
		public static void SaveObjectToXML<T>(T obj, string path) {
			using (FileStream stream = new FileStream(path, FileMode.Create)) {
				new XmlSerializer(typeof(T)).Serialize(stream, obj);
			}
		}

		public static T LoadObjectFromXML<T>(string path) {
			using (FileStream stream = new FileStream(path, FileMode.Open)) {
				return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
			}
		}
	}
}
