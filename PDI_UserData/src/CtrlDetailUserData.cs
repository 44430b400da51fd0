/*
 * A tab detail control that reports the fixed page name "detailuserdata" through its read-only
 * Pagename property; the constructor builds the designer layout first and then sets that name.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Evberen.Controls.Elements.TabbedAdv.Interfaces;
using Evberen.Utility.CustomizeRegistry;
using Evberen.Utility.Misc;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Settings;
using Evberen.Utility.Events;

namespace PDI_UserData
{
	public partial class CtrlDetailUserData: TabDetailControl
	{
        #region Variablen

		protected string pagename;
        #endregion
        #region Konstruktor

		public CtrlDetailUserData()
		{
			InitializeComponent();

			// Set once here and never changed afterwards, so Pagename always returns this value.
			pagename = "detailuserdata";
		}

        #endregion
        #region Interface

		/// <summary>
		/// Gets the pagename
		/// </summary>
        /// <value>The pagename.</value>
		public string Pagename
		{
			get{return pagename;}
		}



        #endregion
	}
}
