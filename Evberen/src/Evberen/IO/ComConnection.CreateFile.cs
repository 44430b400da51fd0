using System.IO;

namespace Evberen.IO
{
	public partial class ComConnection
	{
		/// <summary>
		/// The driver has no service to create a file, so an empty local file is uploaded under
		/// the given name.
		/// </summary>
		public override void CreateFile(string path)
		{
			string emptyFile = Path.GetTempFileName();
			try
			{
				UploadFile(emptyFile, path);
			}
			finally
			{
				File.Delete(emptyFile);
			}
		}
	}
}
