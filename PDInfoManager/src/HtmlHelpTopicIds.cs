namespace PDInfoManager
{
	/// <summary>
	/// Help topic ids that open a chapter of the help. Changing a value changes which chapter
	/// opens. The ids run consecutively from 50100 to 50103.
	/// </summary>
	public class HtmlHelpTopicIds
	{
		/// <summary>
		/// Returns the topic id of the help chapter where all errors and warnings are collected grouped by the mapp component.
		/// If the resource can not be found the default help page will be shown.
		/// </summary>
		public const int MessageLoggerDefaultPage = 50100;
		/// <summary>
		/// Returns the topic id of the help chapter where information about the plc connection is collected.
		/// If the resource can not be found the default help page will be shown.
		/// </summary>
		public const int PlcConfigurationDefaultPage = 50101;
		/// <summary>
		/// Returns the topic id of the help chapter where information about the communication between PvManager and PLC is collected.
		/// If the resource can not be found the default help page will be shown.
		/// </summary>
		public const int CommunicationLogDefaultPage = 50102;
		/// <summary>
		/// Returns the topic id of the help chapter where information about the hardware structure of the project is collected.
		/// If the resource can not be found the default help page will be shown.
		/// </summary>
		public const int GenericViewHardAndSoftwareVersionsDefaultPage = 50103;
	}
}
