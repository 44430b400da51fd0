using System;

namespace Evberen.IO.Ftp
{
	/// <summary>
	/// Ftp client derived class with VxWorks specific functions
	/// </summary>
	public class FtpClientVxWorks : FTPClient
	{		
		/// <summary>
		/// Create FTP client
		/// </summary>
		public FtpClientVxWorks() : base()
		{
		}

		/// <summary>
		/// Gets size of specified file
		/// </summary>
		/// <param name="remoteFile">File path</param>
		/// <returns>File size in bytes</returns>
		public override long Size(string remoteFile){
			// convert filename to lower case to guarantee case insensitve comparison
			string compareName = remoteFile.ToLower();
			// Only the current directory is listed.
			string[] dir = Dir(".", true);
			VxWorksFileParser fileParser = new VxWorksFileParser();
			// The loop skips the first two listing lines and the last line, so a file named in any
			// of those positions is never matched; fewer than four lines means nothing is
			// searched.
			for(int i = 2; i < dir.Length - 1; i++){
				FTPFile file = fileParser.Parse(dir[i]);
				// convert filename to lower case to guarantee case insensitve comparison
				if(file.Name.ToLower() == compareName) return file.Size;
			}
			// Reached for an empty listing or no match, including files outside the current
			// directory.
			throw new FTPException("File doesn't exist");
		}

		/// <summary>
		/// Overridden version of <see cref="GetSystem">GetSystem</see>. Returns String that identifies system type without sending the SYST command.
		/// </summary>
		public override String GetSystem() {
			// Still requires a live connection even though nothing is sent.
			CheckConnection(true);
			return "VXWORKS";
		}


	}
}
