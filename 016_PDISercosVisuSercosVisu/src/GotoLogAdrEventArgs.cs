using System;

namespace PDI_SercosVisu.SercosVisu
{
	// The GotoLogAdrEventArgs class defines the arguments that go with a goto logical
	// address event. This object gets created when CreateGotoLogicalAddressEvent
	// is invoked

	public delegate void GotoLogAdrEventHandler(object sender, GotoLogAdrEventArgs e);

	public class GotoLogAdrEventArgs : EventArgs
	{

		/// <summary>
		/// Unsigned 16-bit, so only 0 to 65535 fit; the parameterless constructor leaves it 0.
		/// </summary>
		public ushort logAdr;			// Property

		public GotoLogAdrEventArgs() : base() 
		{
		}

		public GotoLogAdrEventArgs(ushort address) : base()
		{
			logAdr = address;		// Property
		}
	}
}
