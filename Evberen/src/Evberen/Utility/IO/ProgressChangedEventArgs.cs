/*
 * Event data for a progress report: overall and per-item Progress values, source and destination
 * file names, optional display texts, and whether cancelling is allowed. Values are set only in
 * the constructors and exposed through get-only properties.
 */
using System;
using Evberen.Utility.Misc;

namespace Evberen.Utility.IO
{
    #region ProgressChangedEventArgs
    public class ProgressChangedEventArgs : EventArgs
    {
        Progress globalProgress;
        Progress detailProgress;
        String globalText;
        String detailText;

        String sourceFilename;
        String destinationFilename;
        bool isCancelAllowed;
        /// <summary>
        /// Leaves GlobalText and DetailText null; use the seven-argument overload to supply them.
        /// </summary>
        public ProgressChangedEventArgs(Progress globalProgress, Progress detailProgress, string sourceFilename, string destinationFilename, bool isCancelAllowed)
        {
            this.globalProgress = globalProgress;
            this.detailProgress = detailProgress;
            this.sourceFilename = sourceFilename;
            this.destinationFilename = destinationFilename;
            this.isCancelAllowed = isCancelAllowed;
        }
        /// <summary>
        /// Same as the five-argument constructor plus the two display texts, with globalText coming
        /// before detailText in the argument list.
        /// </summary>
        public ProgressChangedEventArgs(Progress globalProgress, Progress detailProgress, string sourceFilename, string destinationFilename, string globalText, string detailText, bool isCancelAllowed)
        {
            this.globalProgress = globalProgress;
            this.detailProgress = detailProgress;
            this.sourceFilename = sourceFilename;
            this.destinationFilename = destinationFilename;
            this.detailText = detailText;
            this.globalText = globalText;
            this.isCancelAllowed = isCancelAllowed;
        }
        public Progress GlobalProgress
        {
            get { return globalProgress; }
        }
        public Progress DetailProgress
        {
            get { return detailProgress; }
        }
        public String  GlobalText
        {
            get { return globalText; }
        }
        public String DetailText
        {
            get { return detailText; }
        }
        public String  SourceFilename
        {
            get { return sourceFilename; }
        }
        public String DestinationFilename
        {
            get { return destinationFilename; }
        }
        /// <summary>
        /// Carries the sender's statement of whether cancelling is allowed; this class offers no
        /// way to request cancellation.
        /// </summary>
        public bool IsCancelAllowed
        {
            get { return isCancelAllowed; }
        }
    }
    #endregion ProgressChangedEventArgs
}
