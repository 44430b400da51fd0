namespace PDInfoManager
{
	/// <summary>
	/// The object description (OV) file of one controller type and firmware version. Section
	/// [Codes] maps the type code of a customer.scf line to an object id; each object id has a
	/// section with DefaultObjectName, Icon, Max, MaxMax, ParCount and the parameters
	/// Par1..ParN = "pid,offset,datatype,datatypesize,fieldtype" (offset added to the object's
	/// logical address, both hex). [Codes] Default holds the configuration used without a
	/// customer.scf.
	/// </summary>
	public class OvIni : Evberen.Utility.Ini.IniHash
	{
		public OvIni(System.IO.Stream stream) : base(stream)
		{
		}

		/// <summary>
		/// How many objects of this id may exist at most; -1 = no limit.
		/// </summary>
		public int GetMaxMax(string objectId)
		{
			return ReadValue2Int(objectId, "MaxMax", -1);
		}

		public int GetMax(string objectId)
		{
			return ReadValue2Int(objectId, "Max", 1);
		}

		public string GetDefaultObjectName(string objectId)
		{
			return ReadValue(objectId, "DefaultObjectName");
		}
	}
}
