namespace Evberen.Utility.Misc {
	using System;

	#region EvberenDebug
	/// <summary>
	/// Implements debug functions.
	/// </summary>
	public class EvberenDebug {
		private static DateTime startTime;
		private static DateTime lastTime;

		#region EvberenDebug()
		/// <summary>
		/// Constructor.
		/// </summary>
		static EvberenDebug() {
			ResetTime();
		}
		#endregion
		#region private static void ResetTime()
		/// <summary>
		/// Resets the start and end time.
		/// </summary>
		private static void ResetTime() {
			// lastTime starts equal to startTime, so the first difference after a reset is
			// measured from the reset.
			startTime=DateTime.Now;
			lastTime=startTime;
		}
		#endregion
		#region public static void WriteTimeDifference(string prefix, bool init)
		/// <summary>
		/// Measures the time difference since the start and since the last call.
		/// </summary>
		/// <param name="prefix">Prefix for the output string.</param>
		/// <param name="init">Resets the start time before measuring?</param>
		public static void WriteTimeDifference(string prefix, bool init) {
			// With init, both times are reset first, so both differences on this call are close to
			// zero.
			if (init==true) {
				ResetTime();
			}
			DateTime now=DateTime.Now;

			TimeSpan diffTotal=now-startTime;
			TimeSpan diff=now-lastTime;

			// Moving lastTime on every call makes diff the time since the previous call.
			lastTime=now;
		}
		#endregion
		#region public static void WriteTimeDifference(string prefix)
		/// <summary>
		/// Measures the time difference since the start and since the last call.
		/// </summary>
		/// <param name="prefix">Prefix for the output string.</param>
		public static void WriteTimeDifference(string prefix) {
			WriteTimeDifference(prefix,false);
		}
		#endregion
	}
	#endregion
}
