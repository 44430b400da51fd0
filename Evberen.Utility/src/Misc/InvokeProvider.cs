namespace Evberen.Utility.Misc {
	using System.Windows.Forms;
	using System.Drawing.Design;

	#region InvokeProvider
	/// <summary>
	/// Summary description for InvokeProvider.
	/// </summary>
	public class InvokeProvider {
		
		#region private delegate void SetEnableControlCallback(Control control, bool enable);
		/// <summary>
		/// The signature must match SetEnableControl so the method can be passed to Invoke.
		/// </summary>
		private delegate void SetEnableControlCallback(System.Windows.Forms.Control control, bool enable);
		#endregion
		#region public static void SetEnableControl(Control control, bool enable)
		/// <summary>
		/// Enable a control (thread save).
		/// </summary>
		/// <param name="control">Control to enable.</param>
		/// <param name="enable"> true for enable, false for disable. </param>
		public static void SetEnableControl(System.Windows.Forms.Control control, bool enable) {
			// Off the UI thread, the method calls itself again through Invoke on the control's
			// thread and waits for it to finish. That second call sees InvokeRequired as false.
			if (control.InvokeRequired) {
				SetEnableControlCallback setEnableControl=new SetEnableControlCallback(SetEnableControl);
				control.Invoke(setEnableControl, new object[]{control, enable});
				return;
			} else {
				control.Enabled=enable;
			}
		}
		#endregion
		#region private delegate void SetTextControlCallback(Control control, string text)
		/// <summary>
		/// Matches SetTextControl for use with Invoke.
		/// </summary>
		private delegate void SetTextControlCallback(System.Windows.Forms.Control control, string text);
		#endregion
		#region public static void SetTextControl(Control control, string text)
		/// <summary>
		/// Sets a text to a control (thread save).
		/// </summary>
		/// <param name="control">Control to set the text.</param>
		/// <param name="text">Text.</param>
		public static void SetTextControl(System.Windows.Forms.Control control, string text) {
			// Same marshalling as SetEnableControl. Text is only set on the control's own thread.
			if (control.InvokeRequired) {
				SetTextControlCallback setTextControl=new SetTextControlCallback(SetTextControl);
				control.Invoke(setTextControl, new object[]{control, text});
				return;
			} else {
				control.Text=text;
			}
		}
		#endregion
		#region private delegate void SetVisibleControlCallback(Control control, bool visible);
		/// <summary>
		/// Matches SetVisibleControl for use with Invoke.
		/// </summary>
		private delegate void SetVisibleControlCallback(System.Windows.Forms.Control control, bool visible);
		#endregion
		#region public static void SetVisibleControl(Control control, bool visible)
		/// <summary>
		/// Sets the visible property of a control (thread save).
		/// </summary>
		/// <param name="control">Control to set the visible property.</param>
		/// <param name="visible">Visible property.</param>
		public static void SetVisibleControl(System.Windows.Forms.Control control, bool visible) {
			// Same marshalling as SetEnableControl. Visible is only set on the control's own
			// thread.
			if (control.InvokeRequired) {
				SetVisibleControlCallback setVisibleControl=new SetVisibleControlCallback(SetVisibleControl);
				control.Invoke(setVisibleControl, new object[]{control, visible});
				return;
			} else {
				control.Visible=visible;
			}
		}
		#endregion
	}
	#endregion
}
