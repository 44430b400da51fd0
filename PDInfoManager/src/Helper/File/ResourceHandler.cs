/*
 * Opens a read stream on the newer of two files with the same name in two directories, searching
 * the first directory and then the second.
 */
#region Using

using System.IO;

#endregion Using

namespace PDInfoManager.Helper.File
{
	public class ResourceHandler
	{
		#region Public

		public ResourceHandler()
		{
		}

		public static Stream GetNewestReadableStream(string directoryPathA, string directoryPathB, string searchPattern)
		{
			Stream retVal = GetNewestReadableStreamUseDirectoryPathA(directoryPathA, directoryPathB, searchPattern);
			if (retVal != null) return retVal;
			retVal = GetNewestReadableStreamUseDirectoryPathA(directoryPathB, directoryPathA, searchPattern);
			if (retVal != null) return retVal;

			return null;
		}

		#endregion Public

		#region Private

		private static Stream GetNewestReadableStreamUseDirectoryPathA(string directoryPathA, string directoryPathB, string searchPattern)
		{
			// Only the first file matching the pattern is considered, because every branch in the
			// loop returns. A missing directory makes GetFiles throw.
			string[] files = Directory.GetFiles(directoryPathA, searchPattern);
			if (files != null)
				foreach (string file in files)
				{
					string fileB = Path.Combine(directoryPathB, Path.GetFileName(file));
					if (System.IO.File.Exists(fileB))
					{
						// The copy in directoryPathB wins only when it is strictly newer; equal
						// times open the file from directoryPathA.
						if (System.IO.File.GetLastWriteTime(file) < System.IO.File.GetLastWriteTime(fileB))
							return new FileStream(fileB, FileMode.Open, FileAccess.Read);
						else
							return new FileStream(file, FileMode.Open, FileAccess.Read);
					}
					else
						return new FileStream(file, FileMode.Open, FileAccess.Read);
				}
			return null;
		}

		#endregion Private
	}
}
