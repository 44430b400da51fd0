namespace Evberen.Com.PDALI
{
	/// <summary>
	/// The four forms in which ParameterSimple stores a parameter value in XML.
	/// </summary>
	public enum EParaType
	{
		OTP_UDWORD,
		OTP_REAL,
		OTP_LREAL,
		OTP_PA_STRING
	}
}
