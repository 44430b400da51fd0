namespace Evberen.Netmanage.Core.Communication.Protocol
{
	/// <summary>
	/// A protocol structure that is converted into a byte-sequence and back.
	/// </summary>
	public interface IStructure
	{
		void UpdateBuffer(byte[] destination, int startIndex);

		void Init(byte[] source, int startIndex, int length);

		int SizeOfStructure();
	}
}
