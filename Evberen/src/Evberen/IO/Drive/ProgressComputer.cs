namespace Evberen.IO.Drive
{
	/// <summary>
	/// Handles progress computing
	/// </summary>
	public class ProgressComputer
	{
		#region Constructor

		/// <summary>
		/// Standard constructor
		/// </summary>
		/// <param name="countProgressSteps">Count of progress steps</param>
		public ProgressComputer(int countProgressSteps)
		{
			this.countProgressSteps = countProgressSteps;
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Gets the current progress step count
		/// </summary>
		public int CurrentProgressSteps
		{
			get
			{
				return
					currentProgressSteps;
			}
		}

		#endregion
	
		#region Public Methods

		/// <summary>
		/// Computes the next progress value
		/// </summary>
		/// <returns>Next progress value</returns>
		public int GetNextProgressValue()
		{
			currentProgressSteps++;
			// Integer percentage, capped at 100. With 3 steps the calls give 33, 66, 100, then 100
			// again. A step count of 0 throws DivideByZeroException.
			int distance = currentProgressSteps * 100 / countProgressSteps;
			return (distance <= 100 ? distance : 100);
		}

		#endregion
	
		#region Attributes

		private int countProgressSteps;
		private int currentProgressSteps;
		
		#endregion
	}
}
