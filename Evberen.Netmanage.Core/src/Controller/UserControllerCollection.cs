using System.Collections;
using System.Drawing;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// The user-defined field values of all controllers, by controller id.
	/// </summary>
	public sealed class UserControllerCollection
	{
		private static readonly UserControllerCollection instance = new UserControllerCollection();

		private readonly Hashtable userControllers = new Hashtable();

		private UserControllerCollection()
		{
		}

		public static UserControllerCollection Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Gets or sets the user controller of the id, null if there is none.
		/// </summary>
		public UserController this[string id]
		{
			get { return (UserController)this.userControllers[id]; }
			set { this.userControllers[id] = value; }
		}

		public static string GetUserFieldText(string id, string name)
		{
			UserController userController = instance[id];
			return userController == null ? null : userController.GetUserFieldValue(name);
		}

		public static void SetUserFieldText(string id, string name, string value)
		{
			if (instance[id] == null)
			{
				instance[id] = new UserController(id, Color.RoyalBlue);
			}
			instance[id].SetUserFieldValue(name, value);
		}
	}
}
