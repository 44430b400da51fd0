/*
 * Keeps one mutable byte in a reference object, starting at zero.
 */
namespace Evberen.Com.PDALI
{
    public class ByteClass
    {
        public byte data;

	public ByteClass()
	{
	  data = 0;
	}
    }
}
