namespace Evberen.Utility.Misc {
	using System;
	
	#region Progress

	/// <summary>
	/// Class to control Progressbars.
	/// </summary>
	public class Progress {
		// Data fields
		private long startTime;
		/// <summary>
		/// Cached by several getters. Each of them reads the clock again.
		/// </summary>
		private long nowTime;

		private long minProgress;
		private long maxProgress;
		private long currentPosition;
		private long stepNumber;	 // the step sizee

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public Progress()
			: this(0, 100) {
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="minProgress">Minimum value, default: 0</param>
		/// <param name="maxProgress">Maximum value, default: 100</param>
		public Progress(long minProgress, long maxProgress) {
			this.minProgress=minProgress;
			this.maxProgress=maxProgress;
			currentPosition=0;
			stepNumber=1;
			// Timing starts at construction. SetRange restarts it.
			startTime=GetTickCount();
		}
		#endregion

		#region public long MaxRange
		/// <summary>
		/// Gets the upper limit of the range this progress bar is working with.
		/// </summary>
		/// <value>Type: Long The upper limit of the range this progress bar is working with. The default is 100.</value>
		public long MaxRange {
			get { 
				return maxProgress; 
			}
		}
		#endregion
		#region public long MinRange
		/// <summary>
		/// Gets the lower limit of the range this progress bar is working with.
		/// </summary>
		/// <value>Type: Long The lower limit of the range this progress bar is working with. The default is 0.</value>
		public long MinRange {
			get { 
				return minProgress; 
			}
		}
		#endregion
		#region public bool SetStep(long step)
		/// <summary>
		/// Specifies the amount of difference between the current value and the desired value that will be
		/// recovered on each kicking. 
		/// </summary>
		/// <param name="step">Step Size</param>
		/// <returns>Indicates if successful or not</returns>
		public bool SetStep(long step) {
			// Steps below 1 are rejected and the old step size stays.
			if (step<1) {
				return false;
			}
			stepNumber=step;

			return true;
		}
		public bool SetStep() { return SetStep(1); }
		#endregion
		#region public bool StepIt(long steps)
		/// <summary>
		/// Kicks the progress bar a certain number of steps
		/// </summary>
		/// <param name="steps">the number of steps to kick</param>
		/// <returns>Indicates if successful or not</returns>
		public bool StepIt(long steps) {
			if (steps<1) {
				return false;
			}
			// Advances by step size times steps, e.g. step 5 and StepIt(3) adds 15. Not limited to
			// maxProgress.
			currentPosition+=(stepNumber*steps);

			return true;
		}
		public bool StepIt() { return StepIt(1); }	
		#endregion
		#region Format Times
		/// <summary>
		/// Formats the elapsed time to 00:00:00
		/// </summary>
		/// <returns>Returns the formatted time as string</returns>
		public string FormatElapsedTime() {
			if (ElapsedSeconds==0) {
				return "00:00:00";
			}
			// Hours do not wrap at 24. Minutes and seconds are taken mod 60, e.g. 3725 s gives
			// "01:02:05".
			return string.Format("{0:00}:{1:00}:{2:00}", ElapsedHours, ElapsedMinutes%60, ElapsedSeconds%60);
		}
		/// <summary>
		/// Formats the left time to 00:00:00
		/// </summary>
		/// <returns>Returns the formatted time as string</returns>
		public string FormatLeftTime() {
			if (LeftSeconds==0) {
				return "00:00:00";
			}
			return string.Format("{0:00}:{1:00}:{2:00}", LeftHours, LeftMinutes%60, LeftSeconds%60);
		}
		#endregion
		#region public void SetRange(long minProgress, long maxProgress)
		/// <summary>
		/// Specifies the lower and upper bounds for this control.
		/// </summary>
		/// <param name="minProgress">Lower bound</param>
		/// <param name="maxProgress">Upper bound</param>
		public void SetRange(long minProgress, long maxProgress) {
			// An empty or reversed range is ignored with no feedback. A valid one restarts timing
			// and resets position and step.
			if (maxProgress<=minProgress) { 
				return;
			}
			startTime=GetTickCount();
			this.maxProgress=maxProgress;
			this.minProgress=minProgress;
			currentPosition=0;
			stepNumber=1;
		}
		#endregion
		#region public long RatePerSecond
		/// <summary>
		/// Gets the amount of progress per seconds.
		/// </summary>
		public long RatePerSecond {
			get {
				return Rate();
			}
		}
		#endregion
		#region public long RatePerMinute
		/// <summary>
		/// Gets the amount of progress per minute.
		/// </summary>
		public long RatePerMinute {
			get {
				return Rate(60*1000);
			}
		}
		#endregion
		#region  public long RatePerHour
		/// <summary>
		/// Gets the amount of progress per hour.
		/// </summary>
		public long RatePerHour {
			get {
				// 1000*60*60 = 3,600,000 ms per hour, built up in a long.
				long l = 1000;
				l *= 60;
				l *= 60;
				
				return Rate(l);
			}
		}
		#endregion
		#region public bool IsTimeElapsed
		/// <summary>
		/// Indicats whether the amount of time has elapsed for calculations. 
		/// Always check this before geting any calculated values.
		/// </summary>
		public bool IsTimeElapsed {
			get {
				// True once at least one millisecond has passed since the start.
				return GetTickCount() - startTime != 0;
			}
		}
		#endregion

		#region public long ElapsedMinutes
		/// <summary>
		/// Gets the elapsed time in minutes (base on the progress between startinput and max. value).
		/// </summary>
		public long ElapsedMinutes {
			get {
				if (ElapsedSeconds == 0) { 
					return 0;
				}
				// Whole minutes, truncated, e.g. 119 s gives 1.
				return ElapsedSeconds / 60;
			}
		}
		#endregion
		#region public long ElapsedHours
		/// <summary>
		/// Gets the elapsed time in hours (base on the progress between startinput and max. value).
		/// </summary>
		public long ElapsedHours
		{
			get { 
				if (ElapsedMinutes == 0) {
					return 0;
				}
				return ElapsedMinutes / 60; 
			}
		}
		#endregion
		#region public long ElapsedDays
		/// <summary>
		/// Gets the elapsed time in days (base on the progress between startinput and max. value).
		/// </summary>
		public long ElapsedDays
		{
			get { 
				if (ElapsedHours == 0) { 
					return 0;
				}
				return ElapsedHours / 24;
			}
		}
		#endregion
		#region public long ElapsedMilliseconds
		/// <summary>
		/// Gets the elapsed time in milliseconds.
		/// </summary>
		public long ElapsedMilliseconds {
			get {
				return GetTickCount() - startTime;
			}
		}
		#endregion
		#region public long LeftPosition
		/// <summary>
		/// Gets the left progress (between startinput and max. value).
		/// </summary>
		public long LeftPosition {
			get {
				// Remaining units, e.g. range 0..100 at position 40 leaves 60.
				return maxProgress-minProgress-currentPosition;
			}
		}
		#endregion
		#region public int PercentElapsed
		/// <summary>
		/// Gets the percentage of inserted characters.
		/// </summary>
		public int PercentElapsed {
			get {
				long maxValue = maxProgress-minProgress;
				if (maxValue == 0) {
					return 0;
				}
				// Truncated integer percent, e.g. 1 of 3 gives 33. The product is computed in
				// long.
				return (int) (100*currentPosition/maxValue);
			}
		}
		#endregion
		#region public int PercentLeft
		/// <summary>
		/// Gets the percentage left of input.
		/// </summary>
		public int PercentLeft {
			get {
				return 100 - PercentElapsed;
			}
		}
		#endregion
		#region public long ElapsedSeconds
		/// <summary>
		/// Gets the elapsed time in Seconds.
		/// </summary>
		public long ElapsedSeconds {
			get {
				nowTime=GetTickCount();
				if (IsTimeElapsed == false) { 
					return 0; 
				}
				// Whole seconds, truncated, e.g. 2999 ms gives 2.
				return (nowTime - startTime)/1000;
			}
		}
		#endregion
		#region public long LeftSeconds
		/// <summary>
		/// Gets the left time in seconds.
		/// </summary>
		public long LeftSeconds {
			get {
				if (IsValid == false) {
					return 0;
				}
				if (Rate() == 0) {
					return 0;
				}
				// Estimated total seconds minus elapsed seconds. E.g. range 100 at 2 per second is
				// 50 s, so after 20 s elapsed, 30 are left.
				return (maxProgress-minProgress)/Rate()-ElapsedSeconds;
			}
		}
		#endregion
		#region public long LeftMinutes
		/// <summary>
		/// Gets the left time in minutes.
		/// </summary>
		public long LeftMinutes {
			get {
				if (IsValid == false) {
					return 0;
				}
				if (LeftSeconds == 0) {
					return 0;
				}
				return LeftSeconds/60;
			}
		}
		#endregion
		#region public long LeftHours
		/// <summary>
		/// Gets the left time in hours.
		/// </summary>
		public long LeftHours {
			get { 
				if (IsValid == false) {
					return 0;
				}
				if (LeftMinutes == 0) { 
					return 0;
				}
				return LeftMinutes/60; 
			}
		}
		#endregion
		#region public long LeftDays
		/// <summary>
		/// Gets the left time in days.
		/// </summary>
		public long LeftDays {
			get { 
				if (IsValid == false) {
					return 0;
				}
				if(LeftHours == 0) { 
					return 0;
				}
				return LeftHours/24; 
			}
		}
		#endregion
		#region public bool IsValid
		/// <summary>
		/// Gets the indicator whether the values can be trusted or not.
		/// </summary>
		public bool IsValid {
			get {
				nowTime=GetTickCount();
				// we need an elapsed time greater that a second to make any valid calculation
				return nowTime-startTime > 0 && (nowTime-startTime)/1000 > 0;
			}
		}

		#endregion
		#region public long CurrentPosition 
		/// <summary>
		/// Gets or sets the current position.
		/// </summary>
		public long CurrentPosition  {
			get {
				return GetCurrentPosition();
			}
			set {
				SetCurrentPosition(value);
			}
		}
		#endregion
		#region public long Rate(long milliseconds)
		/// <summary>
		/// Returns the rate per milliseconds of work left.
		/// </summary>
		/// <param name="milliseconds">milliseconds</param>
		public long Rate(long milliseconds) {
			double dReturn=0;
			double dToRet=0;
			long lTemp;
			long lData;

			nowTime=GetTickCount();

			// calculate the number of ticks past
			lData=ElapsedMilliseconds;

			// we don't want any values below 1 second
			if (lData < milliseconds) {
				return 0;
			}

			// get the amount of the current progress
			lTemp=currentPosition;
			long ldata2=0;
			// Whole windows only, e.g. 2500 ms with a 1000 ms window gives 2. Ten units then give
			// a rate of 5.
			ldata2=lData/milliseconds;
				
			dReturn=((double)lTemp)/(double)ldata2;
			dToRet=(dReturn);
			return (long)dToRet;
		}

		/// <summary>
		/// Returns the rate per second of work left in seconds.
		/// </summary>
		public long Rate() {
			return Rate(1000);
		}
		#endregion

		#region public bool IncreaseMaxPosition(long number)
		/// <summary>
		/// Increases the max value of the progress bar.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>True if succeed, false otherwise.</returns>
		public bool IncreaseMaxPosition(long number) {
			// Negative amounts are rejected. There is no upper limit.
			if (number<0) {
				return false;
			}

			maxProgress+=number;
			return true;
		}
		#endregion
		#region public bool DecreaseMaxPosition(long number)
		/// <summary>
		/// Decreases the max value of the progress bar.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>True if succeed, false otherwise.</returns>
		public bool DecreaseMaxPosition(long number) {
			if (number<0) {
				return false;
			}
			// Keeps maxProgress strictly above minProgress.
			if (maxProgress-number<=minProgress) {
				return false;
			}
			maxProgress-=number;
			return true;
		}
		#endregion
		#region public bool EncreaseMinPosition(long number)
		/// <summary>
		/// Encreases the min value of the progress bar.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>True if succeed, false otherwise.</returns>
		public bool EncreaseMinPosition(long number) {
			if (number<0) {
				return false;
			}
			// Keeps minProgress strictly below maxProgress.
			if (minProgress+number>=maxProgress) {
				return false;
			}
			minProgress+=number;
			return true;
		}
		#endregion
		#region public bool DecreaseMinPosition(long number)
		/// <summary>
		/// Decreases the min value of the progress bar.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>True if succeed, false otherwise.</returns>
		public bool DecreaseMinPosition(long number) {
			if (number<0) {
				return false;
			}
			// There is no lower bound for minProgress.
			minProgress-=number;
			return true;
		}
		#endregion

		#region private long GetTickCount()
		private long GetTickCount() {
			// Ticks are 100 ns, so dividing by 10000 gives milliseconds. Wall-clock changes shift
			// all timings.
			return DateTime.Now.Ticks/10000;
		}
		#endregion
		#region public bool SetCurrentPosition(long position)
		/// <summary>
		/// Sets current position of this progress bar.
		/// </summary>
		/// <param name="position">Position</param>
		/// <returns>The indicator whether the current position was set.</returns>
		public bool SetCurrentPosition(long position) {
			// Accepts offsets within 0..(maxProgress-minProgress), both ends included.
			if (position<0||position>maxProgress-minProgress) {
				return false;
			}
			currentPosition=position;
			return true;
		}
		#endregion
		#region private long GetCurrentPosition()
		/// <summary>
		/// Gets current position of this progress bar.
		/// </summary>
		/// <returns>The Current position.</returns>
		private long GetCurrentPosition() {
			return currentPosition;
		}
		#endregion
	}
	#endregion
	#region NamedProgress
	/// <summary>
	/// Summary description for NamedProgress.
	/// </summary>
	public class NamedProgress : Progress {
		private string actionDescription;
		private string title;

		#region public NamedProgress(long minProgress, long maxProgress)
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="minProgress">Lower limit.</param>
		/// <param name="maxProgress">Upper limit.</param>
		public NamedProgress(long minProgress, long maxProgress)
			: base(minProgress, maxProgress) {
		}
		#endregion

		#region public string ActionDescription
		/// <summary>
		/// Gets or sets the action that is being performed. 
		/// Such as "Copying Files from CDROM"
		/// </summary>
		public string ActionDescription {
			get {
				return actionDescription;
			}
			set {
				actionDescription=value;
			}
		}
		#endregion
		#region public string Title
		/// <summary>
		/// Gets or sets the title of this progress bar. Such as "Init" or "Initializing Evberen Database."
		/// </summary>
		public string Title {
			get { 
				return title; 
			}
			set {
				title=value;
			}
		}
		#endregion
	}
	#endregion
}
