using System;

namespace PDI_SercosVisu.SercosVisu
{
	// The ComponentSelectedEventArgs class defines the arguments that go with a
	// component selected event. These arguments get wrapped up 
	// in an ComponentSelectedEventArgs class when a component is selected.
	// The event is raised bu a call to CreateSelectedEvent in a
	// SercosVisuComponent or its subclasses

	public delegate void ComponentSelectedEventHandler(object sender, ComponentSelectedEventArgs e);

	public partial class ComponentSelectedEventArgs : EventArgs
	{

		public string deviceLabel;	// Property
		public char side;			// Property			
		public string elementType; // Property
		public ushort address;		// Property
		public string name;		// Property

		/// <summary>
		/// Values are stored as given without checks, so null strings or any address reach handlers
		/// unchanged.
		/// </summary>
		public ComponentSelectedEventArgs(string label, char s, string type, ushort addr, string componentName) : base()
		{
			deviceLabel = label;	// Property
			side = s;				// Property			
			elementType = type;	// Property
			address = addr;			// Property
			name = componentName;	// Property
		}
	}
}
