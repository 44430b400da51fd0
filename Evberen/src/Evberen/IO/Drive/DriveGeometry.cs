namespace Evberen.IO.Drive
{
	/// <summary>
	///     The geometry of a drive as the disk driver reports it
	/// </summary>
	public class DriveGeometry
	{
		public long Cylinders;
		public long TracksPerCylinder;
		public long SectorsPerTrack;
		public long BytesPerSector;
	}
}
