namespace PDI_SercosVisu
{
	using Evberen.Controls.Elements.TabbedAdv.Interfaces;

	/// <summary>
	/// Menu detail control of the Sercos tab; it holds no child controls and only exposes a page
	/// name.
	/// </summary>
	public class CtrlDetailSercosVisu : TabDetailControl
	{
		protected string pagename;

		public CtrlDetailSercosVisu()
		{
			this.Name = "CtrlDetailSercosVisu";
			this.pagename = "detailsercosvisu";
		}

		public string Pagename
		{
			get
			{
				return this.pagename;
			}
		}
	}
}
