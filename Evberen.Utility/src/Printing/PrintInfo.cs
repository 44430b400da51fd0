/*
 * Holds the HTML text, title, application title and temporary path of a print job as plain string
 * properties, each read and written without checks or side effects.
 */
namespace Evberen.Utility.Printing
{
    /// <summary>
    /// Used to print HTML out
    /// </summary>
    public class PrintInfo
    {
        /// <summary>
        /// All four fields start empty, so a getter returns an empty string until it is set; a
        /// setter stores null unchanged, after which the getter returns null.
        /// </summary>
        private string html = "";
        private string title = "";
        private string applicationtitle = "";
        private string tempPath = "";

        public PrintInfo()
        {

        }

        public string HTML
        {
            get
            {
                return html;
            }

            set
            {
                html = value;
            }
        }

        public string Title
        {
            get
            {
                return title;
            }

            set
            {
                title = value;
            }
        }

        public string ApplicationTitle
        {
            get
            {
                return applicationtitle;
            }

            set
            {
                applicationtitle = value;
            }
        }

        public string TempPath
        {
            get
            {
                return tempPath;
            }

            set
            {
                tempPath = value;
            }
        }
    }
}
