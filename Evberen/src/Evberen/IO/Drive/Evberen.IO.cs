using System;

namespace Evberen.IO.Drive
{
	#region Progress handler for drive-changed events. args will hold new drive information. 
	/// <summary>
	/// progress handler for drive-changed events. args will hold new drive information. 
	/// </summary>
	public delegate void ProgressHandler(object sender, ProgressEventArgs progressEventArgs);
	#endregion
}
