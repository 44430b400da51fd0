namespace PDInfoPlugInBase
{
	/// <summary>
	/// Base of the type named PlugInConfig in each PDI_*.dll; the host finds that type by name and
	/// calls its own public GetPlugInEntries through reflection.
	/// </summary>
	public class PlugInConfigBase
	{
	}
}
