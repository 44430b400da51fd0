/*
 * Each GetNextProgressValue call adds a step and returns steps*100/total, truncated and capped at
 * 100; 3 steps give 33, 66, 100.
 */
namespace Evberen.Firmware.Core
{
	public class ProgressComputer
	{
		private int countProgressSteps;
		private int currentProgressSteps;
		public ProgressComputer(int countProgressSteps)
		{
			this.countProgressSteps = countProgressSteps;
		}
		public int CurrentProgressSteps 
		{
			get {return currentProgressSteps;}
		}
		public int GetNextProgressValue()
		{
			currentProgressSteps ++;
			int progress = currentProgressSteps * 100 / countProgressSteps;
			return (progress <= 100)?progress:100;
		}

	}
}
