using System.Runtime.Serialization.Formatters.Binary;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// A binary formatter that reads the data that another version of the netmanage core wrote.
	/// </summary>
	public class VersionIndependentBinaryFormatter
	{
		private readonly BinaryFormatter formatter = new BinaryFormatter();

		public VersionIndependentBinaryFormatter()
		{
			this.formatter.Binder = new NetmanageCoreSerializationBinder();
		}

		public void Serialize(System.IO.Stream stream, object graph)
		{
			this.formatter.Serialize(stream, graph);
		}

		public object Deserialize(System.IO.Stream stream)
		{
			return this.formatter.Deserialize(stream);
		}
	}
}
