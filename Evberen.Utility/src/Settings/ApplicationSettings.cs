using System;
using Evberen.Utility.Settings;

namespace Evberen.Utility.Settings
{
	/// <summary>
	/// Settings which belongs to the hold application and should not be transferred 
	/// into the recipe. 
	/// E.g. if the automatic command file will be used
	/// </summary>
	public sealed class ApplicationSettings
	{
		/// <summary>
		/// Volatile so the reference published under the lock is seen by threads that read it
		/// without the lock.
		/// </summary>
		private static volatile ApplicationSettings instance;
		private static object syncRoot = new Object();

		private ApplicationSettings() { }

		public static ApplicationSettings Instance
		{
			get
			{
				if (instance == null)
				{
					lock (syncRoot)
					{
						// Second check inside the lock, so two threads that both saw null create
						// only one instance.
						if (instance == null)
							instance = new ApplicationSettings();
					}
				}

				return instance;
			}
		}


		UserMode userMode=UserMode.None;
		public UserMode UserMode
		{
			get { return userMode; }
			set { userMode = value; }
		}

		DesignMode designMode=DesignMode.None;
		public DesignMode DesignMode
		{
			get { return designMode; }
			set { designMode = value; }
		}


	}
}
