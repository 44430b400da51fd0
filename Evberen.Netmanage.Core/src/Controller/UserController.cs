using System.Collections;
using System.Drawing;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// The user-defined field values of one controller.
	/// </summary>
	public class UserController
	{
		private readonly Hashtable userFields = new Hashtable();

		public UserController(string id, Color foreColor)
		{
			this.Id = id;
			this.ForeColor = foreColor;
		}

		public string Id { get; private set; }

		/// <summary>
		/// Gets or sets the color the user fields are shown in.
		/// </summary>
		public Color ForeColor { get; set; }

		/// <summary>
		/// Gets the value of the user field, null if it isn't set.
		/// </summary>
		public string GetUserFieldValue(string name)
		{
			return (string)this.userFields[name];
		}

		public void SetUserFieldValue(string name, string value)
		{
			this.userFields[name] = value;
		}
	}
}
