namespace Evberen.Utility.Misc {
	using System.IO;
	using System.Text;
	
	/// <summary>
	/// Helper functions for files and directories.
	/// </summary>
	public class FileHelper {
		#region public static void CopyDirectory(string Src,string Dst)
		/// <summary>
		/// Copies a directory and its files.
		/// </summary>
		/// <param name="Src">Source Path eg: C:/temp/.</param>
		/// <param name="Dst">Destination Path eg: C:/windows/temp/.</param>
		public static void CopyDirectory(string Src,string Dst) {
			// Dst must not be empty. A trailing separator lets names be appended by plain
			// concatenation.
			if(Dst[Dst.Length-1]!=Path.DirectorySeparatorChar)
				Dst+=Path.DirectorySeparatorChar;
			if(!Directory.Exists(Dst)) Directory.CreateDirectory(Dst);
			// Returns both files and subdirectories. Directories are copied by recursion.
			string[] Files=Directory.GetFileSystemEntries(Src);
			
			foreach(string Element in Files) {
				// Sub directories
				if(Directory.Exists(Element))
					CopyDirectory(Element,Dst+Path.GetFileName(Element));
				// Files in directory
				else {
					string newFile=Dst+Path.GetFileName(Element);
					// Clears read-only on an existing target, since overwriting a read-only file
					// with File.Copy fails.
					if(File.Exists(newFile)) {
						File.SetAttributes(newFile,File.GetAttributes(newFile)&~FileAttributes.ReadOnly);
					}
					File.Copy(Element,newFile,true);
				}
			}
		}
		#endregion
		#region public static void Save(string path, string content)
		/// <summary>
		/// Saves a file.
		/// </summary>
		/// <param name="path">Path</param>
		/// <param name="content">Content.</param>
		public static void Save(string path, string content) {
			StreamWriter writer=null;
			try {
				// StreamWriter(path) replaces any existing file and writes UTF-8.
				writer=new StreamWriter(path);
				writer.Write(content);				
			} finally {
				if (writer!=null) {
					writer.Close();
				}
			}
		}
		#endregion
		#region public static string Load(string path)
		/// <summary>
		/// Loads a file.
		/// </summary>
		/// <param name="path">File path.</param>
		/// <returns>Returns the contnt of the file.</returns>
		public static string Load(string path) {
			StreamReader reader=null;
			try {
				// Decodes as UTF-8, matching Save, unless the file begins with a byte
				// order mark.
				reader=new StreamReader(path,Encoding.UTF8);
				return reader.ReadToEnd();
			} finally {
				if (reader!=null) {
					reader.Close();
				}
			}
		}
		#endregion
	}
}
