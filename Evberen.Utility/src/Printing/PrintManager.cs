using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.Reflection;
using System.Text;

using Evberen.Utility.Logger;

namespace Evberen.Utility.Printing
{
	/// <summary>
	/// Summary description for PrintManager.
	/// </summary>
	public class PrintManager
	{
		/// <summary>
		/// Returns the one and only PrintManager
		/// </summary>
		public static PrintManager Instance
		{
			// Creation is double-checked under syncRoot, so concurrent first callers share one
			// instance. Init runs in the same locked block and sets the file prefix and title from
			// the entry assembly name.
			get 
			{
				if( instance == null )
				{
					lock( syncRoot )
					{
						if( instance == null )
							instance = new PrintManager();
						instance.Init();
					}
				}

				return instance;
			}
		}

		protected PrintManager()
		{
		}

		~PrintManager()
		{
		}

		private void Init()
		{
			// The entry assembly name serves as both the temp folder prefix and the report title
			// until ApplicationTitle is set.
			string ss = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
			this.stdfilename = ss;
			this.applicationTitle = ss;
		}

		protected ArrayList pages = new ArrayList();
		protected string stdfilename = "";

		private static PrintManager instance = null;
		protected static object syncRoot = new object();
		
		private string applicationTitle = "";

		/// <summary>
		/// the displayed application title
		/// </summary>
		public string ApplicationTitle
		{
			get
			{
				return applicationTitle;
			}
			set
			{
				applicationTitle = value;
				// The title is inserted into HTML, so ™ is stored as its entity. Setting the
				// returned value again gives the same text, because "&trade;" contains no ™.
				applicationTitle = applicationTitle.Replace("™","&trade;");
			}
		}

		/// <summary>
		/// Register a page
		/// </summary>
		/// <param name="page"></param>
		/// <returns></returns>
		public bool Register( IPrintPage page )
		{
			try
			{
				// Header pages and normal pages are kept in separate lists, each sorted ascending
				// by PrintRank. A new page goes before the first page of equal or higher rank.
				// With ranks 1,3,3,5, a new rank 3 lands at index 1, ahead of the existing 3s.
				if( !page.IsHeaderPage )
				{
					int count = 0;
					for( count = 0; count < this.pages.Count; count++ )
					{
						if( ((IPrintPage)pages[count]).PrintRank >= page.PrintRank )
							break;
					}
					this.pages.Insert( count, page );
				}
				else
				{
					int count = 0;
					for( count = 0; count < this.headerpages.Count; count++ )
					{
						if( ((IPrintPage)headerpages[count]).PrintRank >= page.PrintRank )
							break;
					}
					this.headerpages.Insert( count, page );
				}
				return true;
			}
			catch( Exception )
			{
				// Any exception, such as a null page, is reported as false.
				return false;
			}
		}

		/// <summary>
		/// unregister the page
		/// </summary>
		/// <param name="page"></param>
		/// <returns></returns>
		public bool UnRegister( IPrintPage page )
		{
			try
			{
				this.pages.Remove( page );
				this.headerpages.Remove( page );
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// gets the registered print pages
		/// </summary>
		/// <returns></returns>
		public ArrayList GetPrintablePages()
		{
			// This is the live list, so changes made by the caller change the registration.
			return this.pages;
		}

		/// <summary>
		/// displays the print dialog to select the pages that should be printed.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="printDialog"></param>
		/// <returns></returns>
		public DialogResult ShowPrintDialog( IWin32Window owner, IFrmPrintDialog printDialog, string comboBoxHeaderText  )
		{
			return ShowPrintDialog( owner, printDialog, pages, comboBoxHeaderText );
		}

		private ArrayList headerpages = new ArrayList();
		private string externalResourcePath = "ExternalResource";

		/// <summary>
		/// default "ExternalResource"
		/// </summary>
		public string ExternalResourcePath
		{
			get
			{
				return externalResourcePath;
			}
			set
			{
				externalResourcePath = value;
			}
		}

		private string externalPrintPath = "Print";
		/// <summary>
		/// default "Print"
		/// </summary>
		public string ExternalPrintPath
		{
			get
			{
				return externalPrintPath;
			}
			set
			{
				externalPrintPath = value;
			}
		}

		/// <summary>
		/// prints the pages to a temporary directory
		/// </summary>
		/// <param name="pages"></param>
		public void Print( ArrayList pages )
		{
			DateTime dt = DateTime.Now;

			// Zero-padded fields keep folder names sortable; 9:05:03 becomes "_09-05-03". Two
			// prints in the same second share one folder.
			String targetPath = Application.StartupPath + "\\temp\\" + stdfilename+"-"+dt.Year.ToString("0000")+"-"+dt.Month.ToString("00")
				+"-"+dt.Day.ToString("00")+"_"+dt.Hour.ToString("00")+"-"+dt.Minute.ToString("00")+"-"+dt.Second.ToString("00");
			Print( pages, targetPath );
		}

		/// <summary>
		/// prints the pages to a defined directory
		/// </summary>
		/// <param name="pages"></param>
		/// <param name="destinationPath"></param>
		public void Print( ArrayList pages, string destinationPath )
		{
			string html2printPath = Application.StartupPath + "\\" + ExternalResourcePath + "\\" + ExternalPrintPath;
			if( !Directory.Exists( html2printPath ) )
			{
				// If no template folder sits beside the executable, this looks two directories
				// above it.
				html2printPath = Application.StartupPath + "\\..\\..\\" + ExternalResourcePath + "\\" + ExternalPrintPath;
			}

			string html2printFile = "index.html";
			// If the template cannot be copied, the embedded resources are written instead.
			if( !CopyDirectory( html2printPath, destinationPath ) )
			{
				this.CopyResources(destinationPath, html2printFile);
			}

			string html = "";
			// The template is read and written as ISO-8859-1. Page HTML characters outside that
			// set are written as '?'.
			html = LoadHTMLFromFile( destinationPath + @"\" + html2printFile );
			html = PrepareHTMLDocument( pages, html, destinationPath );
			SaveHTMLToFile( destinationPath + @"\" + html2printFile, html );
			StartBrowser( destinationPath + @"\" + html2printFile );
		}

		/// <summary>
		/// displays the print dialog and prints the pages.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="printDialog"></param>
		/// <param name="toselectpages"></param>
		/// <returns></returns>
		public DialogResult ShowPrintDialog( IWin32Window owner, IFrmPrintDialog printDialog, ArrayList toselectpages, string checkBoxHeaderText  )
		{
			printDialog.Pages = this.pages;
			printDialog.ToSelectPages = toselectpages;
			printDialog.HeaderPages = headerpages;
			printDialog.CheckBoxHeaderText = checkBoxHeaderText;

			// Dialogs that are not Forms are never shown. Retry is returned and nothing is
			// printed.
			if( !( printDialog is Form ) )
				return DialogResult.Retry;

			DialogResult dlgRes = ( (Form) printDialog ).ShowDialog( owner );
			// Only OK prints. Every result goes back to the caller unchanged.
			switch( dlgRes )
			{
				case DialogResult.OK:
					Print( printDialog.ToPrintPages );
					break;
				case DialogResult.Cancel:
					break;
			}

			return dlgRes;
		}

		/// <summary>
		/// prepares the template html document with all necessary and backup functions and placeholders for printed pages
		/// 
		/// ##placeholder#documenttitle##
		/// ##placeholder#body##
		/// 
		/// </summary>
		/// <param name="html"></param>
		/// <returns></returns>
		protected string PrepareHTMLDocument( ArrayList pages, string html )
		{
			// An empty temp path is passed to each page's PrintInfo.
			return PrepareHTMLDocument( pages, html, "" );
		}
		/// <summary>
		/// prepares the html document for the passed pages
		/// </summary>
		/// <param name="pages"></param>
		/// <param name="html"></param>
		/// <param name="tempPath"></param>
		/// <returns></returns>
		protected string PrepareHTMLDocument( ArrayList pages, string html, string tempPath )
		{
			// document title
			html = html.Replace( "##placeholder#documenttitle##", this.ApplicationTitle );

			// title in the header
			html = html.Replace( "##placeholder#documenttitle##", this.ApplicationTitle );

			// navigation
			html = html.Replace( "##placeholder#navigation##", "" );

			// page body
			string body = "";
			PrintInfo printinfo;
			foreach( IPrintPage page in pages )
			{
				// Each page gets a fresh PrintInfo, so one page's output cannot carry over into
				// the next.
				printinfo = new PrintInfo();
				printinfo.ApplicationTitle = this.ApplicationTitle;
				printinfo.TempPath = tempPath;
				// A page whose PreparePrint returns false adds nothing to the body.
				if( page.PreparePrint( printinfo ) )
				{
					// Each page is wrapped in calls to headline, textinhaltpre and textinhaltpost,
					// which the template's script must define.
					body += "<script type=\"text/javascript\">\r\n";
					body += "<!--\r\n";
					body += "  headline('" + EscapeScriptString( printinfo.Title ) + "');\r\n";
					body += "  textinhaltpre();\r\n";
					body += "//-->\r\n";
					body += "</script>\r\n\r\n";

					body += printinfo.HTML;

					body += "<script type=\"text/javascript\">\r\n";
					body += "<!--\r\n";
					body += "  textinhaltpost();\r\n";
					body += "//-->\r\n";
					body += "</script>\r\n\r\n";
				}
			}
			html = html.Replace( "##placeholder#body##", body );

			return html;
		}

		private static string EscapeScriptString( string text )
		{
			if( text == null )
				return text;
			return text.Replace( "\\", "\\\\" ).Replace( "'", "\\'" );
		}

		/// <summary>
		/// the help function to load the html file
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		protected string LoadHTMLFromFile( string filename )
		{
			// read input from file
			TextReader reader = new StreamReader( filename, System.Text.Encoding.GetEncoding( "ISO-8859-1" ) );
			string output = reader.ReadToEnd();
            // close the reader (and the file)
			reader.Close();
			return output;
		}

		/// <summary>
		/// the help function to save the html file
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="html"></param>
		/// <returns></returns>
		protected void SaveHTMLToFile( string filename, string html )
		{
			// false overwrites any existing file instead of appending.
			TextWriter writer = new StreamWriter( filename, false, System.Text.Encoding.GetEncoding( "ISO-8859-1" ) );

			writer.Write( html );
			writer.Close();
		}

		/// <summary>
		/// the help function to start the browser for printing output
		/// </summary>
		/// <param name="filename"></param>
		protected void StartBrowser( string filename )
		{
			// Failures are ignored. Without an associated viewer, the report simply stays in the
			// folder.
			try
			{
				ProcessStartInfo processinfo = new ProcessStartInfo();
				processinfo.FileName = filename;
				Process.Start( processinfo );
			}
			catch( Exception )
			{
			}
		}

		/// <summary>
		/// copies a directory recursively
		/// takes care of \ or / at the end of the specified path
		/// </summary>
		/// <param name="src"></param>
		/// <param name="dst"></param>
		public bool CopyDirectory( String src, String dst )
		{
			try
			{
				// An empty path throws here and yields false.
				if( dst[dst.Length-1] != Path.DirectorySeparatorChar )
					dst += Path.DirectorySeparatorChar;
				if( src[src.Length-1] != Path.DirectorySeparatorChar )
					src += Path.DirectorySeparatorChar;
				if( !Directory.Exists( dst ) ) Directory.CreateDirectory( dst );
				String[] fileList = Directory.GetDirectories( src );
				foreach( String dir in fileList )
					CopyDirectory( dir, dst + Path.GetFileName( dir ) );
				fileList = Directory.GetFiles( src );
				foreach( String file in fileList )
				{
					string filename = dst + Path.GetFileName( file );
					File.Copy( file, filename, true );
					// Read-only is cleared so index.html can be rewritten after the copy, and so
					// later runs can overwrite the copy.
					File.SetAttributes( filename, File.GetAttributes( filename ) & ~ FileAttributes.ReadOnly );
				}
				return true;
			}
			catch( Exception )
			{
				// Files copied before a failure stay in place.
				return false;
			}
		}

		private void CopyResources( string dest, string mainfile )
		{
			// Resource names are the namespace plus the folder path joined by dots. They must
			// match the embedded items exactly.
			this.WriteResource( "Evberen.Utility.Printing.resources.index.html", dest, mainfile );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.blind.gif", dest + "\\images", "blind.gif" );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.claim.jpg", dest + "\\images", "claim.jpg" );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.format.css", dest + "\\images", "format.css" );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.gray_square.gif", dest + "\\images", "gray_square.gif" );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.Kasten_OL.jpg", dest + "\\images", "Kasten_OL.jpg" );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.logo_ol.gif", dest + "\\images", "logo_ol.gif" );
			this.WriteResource( "Evberen.Utility.Printing.resources.images.Quadrat_rot.jpg", dest + "\\images", "Quadrat_rot.jpg" );
		}

		private bool WriteResource( string name, string path, string filename )
		{
			try
			{
				Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream( name );
				if ( stream == null )
				{
					return false;
				}
				Directory.CreateDirectory( path );
				// CreateNew throws if the file already exists, so existing files are kept and
				// false is returned.
				BinaryWriter writer = new BinaryWriter( new FileStream( path + @"\" + filename, FileMode.CreateNew ) );

				int b;
				while( (b = stream.ReadByte()) != -1 )
				{
					writer.Write( (byte) b );
				}
				writer.Close();
				stream.Close();
				return true;
			}
			catch( Exception )
			{
				return false;
			}
		}
	}
}
