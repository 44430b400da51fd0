/*
 * Watches a controller data archive for changes to one controller ID and raises DataChanged with
 * event args flagging whether that controller appeared, disappeared or just started. On each
 * archive change the handler builds a Controller from the archive data, keeps a clone as the last
 * known controller, and calls PrepareControllerEventArgs, which runs PrepareLifeState against the
 * remembered lastLifeState and then checks TimeSinceBoot for a restart. A ten-second timer keeps a
 * second Started flag from being reported within that window. Dispose detaches the handler from
 * the archive.
 */
using System;
using Evberen.Netmanage.Core.Controller;

namespace Evberen.Netmanage.Core.Events
{
	public class NetmanageEvent : IDisposable
	{
		private IControllersDataArchive controllersDataArchiv;
		private string controllerID;
		/// <summary>
		/// Set when Started is reported and cleared by the timer, so a controller reporting
		/// TimeSinceBoot 0 on several changes in a row yields Started only once per window.
		/// </summary>
		private bool startedLock;
		private System.Timers.Timer startedLockTimer;
		private EventHandler h;
		private Controller.Controller lastController;
		private bool initLifeState;

		/// <summary>
		/// Life state last reported to subscribers: ALIVE after an Appears, DELETABLE after a
		/// Disappears. The next transition is judged against it.
		/// </summary>
		private ControllerData.LifeState lastLifeState = ControllerData.LifeState.DELETABLE;

		public NetmanageEvent(IControllersDataArchive controllersDataArchiv, string controllerID)
		{
			this.controllersDataArchiv = controllersDataArchiv;
			this.controllerID = controllerID;
			
			// 10000 ms, so Started is reported again at most every ten seconds. The timer only
			// starts when a Started flag is raised.
			this.startedLockTimer = new System.Timers.Timer(10000);
			this.startedLockTimer.Elapsed += new System.Timers.ElapsedEventHandler(startedLockTimer_Elapsed);

			controllersDataArchiv.ControllerDataChanged += new ControllerDataEventHandler(controllersDataArchiv_ControllerDataChanged);
		}
	
		public event System.EventHandler DataChanged
		{
			// Synchronized locks on this instance, so concurrent add and remove calls cannot lose
			// a change to h.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				h += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				h -= value;
			}
		}

		private void controllersDataArchiv_ControllerDataChanged(object sender, EventArgs e)
		{
			// Local copy, so a handler removed after the null check is still callable here.
			EventHandler handler = h;
			if (handler != null)
			{
				ControllerEventArgs controllerEventArgs = new ControllerEventArgs();

				// Any exception here is swallowed, including a failing int.Parse of TimeSinceBoot
				// in PrepareControllerEventArgs. Appears or Disappears flags already set before
				// the failure are kept.
				try
				{
					Controller.Controller controller = new Controller.Controller(this.controllersDataArchiv.GetControllerData(this.controllerID));

					controllerEventArgs.Controller = controller;

					if (controller != null)
					{
						lastController = controller.Clone() as Controller.Controller;
					}

					this.PrepareControllerEventArgs(controllerEventArgs);
				}
				catch
				{
				}

				// Subscribers always get a fresh clone of the last controller built successfully,
				// so they cannot change lastController. If none was ever built, they get null.
				if (lastController != null)
				{
					controllerEventArgs.Controller = lastController.Clone() as Controller.Controller;
				}
				else
				{
					controllerEventArgs.Controller = null;
				}

				handler(this, controllerEventArgs);
			}
		}

		private void startedLockTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			this.startedLockTimer.Enabled = false;
			this.startedLock = false;
		}

		/// <summary>
		/// Example: lastLifeState DELETABLE, controller ALIVE with TimeSinceBoot "123" gives
		/// Appears and stores ALIVE. A later change with TimeSinceBoot empty, state DELETABLE, or
		/// no controller gives Disappears and stores DELETABLE. Repeats in the same state raise
		/// nothing.
		/// </summary>
		private void PrepareLifeState(ControllerEventArgs controllerEventArgs, Controller.Controller controller)
		{
			if (!initLifeState)
			{
				initLifeState = true;
				lastLifeState = ControllerData.LifeState.DELETABLE;
			}

			bool timeSinceBootNotEmpty = (controller != null && controller["TimeSinceBoot"] != string.Empty);

			// disappears
			if (controller == null && lastLifeState == ControllerData.LifeState.ALIVE)
			{
				lastLifeState = ControllerData.LifeState.DELETABLE;
				
				controllerEventArgs.Disappears = true;

				return;
			}
			
			// A controller that is still present but DELETABLE, or has no TimeSinceBoot, counts as
			// disappeared.
			if (controller != null && (controller.ControllerLifeState == ControllerData.LifeState.DELETABLE || !timeSinceBootNotEmpty) && lastLifeState == ControllerData.LifeState.ALIVE)
			{
				lastLifeState = ControllerData.LifeState.DELETABLE;
				
				controllerEventArgs.Disappears = true;

				return;
			}

			// appears
			if (controller != null && controller.ControllerLifeState == ControllerData.LifeState.ALIVE)
			{
				if (timeSinceBootNotEmpty && lastLifeState == ControllerData.LifeState.DELETABLE)
				{
					lastLifeState = ControllerData.LifeState.ALIVE;
					controllerEventArgs.Appears = true;
				}
			}
		}

		private void PrepareControllerEventArgs(ControllerEventArgs controllerEventArgs)
		{
			Controller.Controller controller = controllerEventArgs.Controller;

			this.PrepareLifeState(controllerEventArgs, controller);

			if (controller != null)
			{
				// PrepareLifeState has already run, so if this parse throws on an empty or
				// non-numeric value, its flags survive in the caller's catch.
				int timesinceboot = int.Parse(controller.GetValue("TimeSinceBoot"));

				// A value of 0 or less from an ALIVE controller means it has just booted.
				if (!this.startedLock && controller.ControllerLifeState == ControllerData.LifeState.ALIVE && timesinceboot <= 0)
				{
					this.startedLock = true;

					if (!this.startedLockTimer.Enabled)
					{
						this.startedLockTimer.Enabled = true;
					}

					controllerEventArgs.Started = true;
				}
			}
		}
		
		public void Dispose()
		{
			// A new delegate for the same method and instance matches the one added in the
			// constructor, so this removes it.
			this.controllersDataArchiv.ControllerDataChanged -= new ControllerDataEventHandler(controllersDataArchiv_ControllerDataChanged);
		}

		#region ControllerEventArgs
		/// <summary>
		/// Event arguments describing a change of the controller state.
		/// </summary>
		public class ControllerEventArgs : System.EventArgs
		{
			/// <summary>
			/// Replaced by a clone of the last known controller before subscribers see it.
			/// </summary>
			public Controller.Controller Controller;
			public bool Started;
			public bool Appears;
			public bool Disappears;
		}
		#endregion
	}
}
