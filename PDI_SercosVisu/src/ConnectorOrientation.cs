namespace PDI_SercosVisu.SercosVisu {
	// ConnectorOrientation contains the valid orientations a connector can have.
	public enum ConnectorOrientation {
		/// <summary>
		/// A default-initialized field reads North (0), not None, since None is 8.
		/// </summary>
		North,
		South,
		East,
		West,
		SouthWest,
		NorthWest,
		SouthEast,
		NorthEast,
		None
	}
	
}
