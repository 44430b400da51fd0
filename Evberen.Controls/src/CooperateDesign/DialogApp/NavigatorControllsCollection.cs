/*
 * Holds the navigator controls of a DialogApplication and keeps its left middle panel in step with
 * the list. Each control that is added is placed on PanelMiddleLeft, docked to fill it, colored
 * like that panel and, if it implements IEventPage, registered with the EventManager singleton.
 * Remove, RemoveAt, Clear and the indexer setter undo both steps, using OnRemove and OnClear for
 * the base-class paths. Unlike the page list, registration runs before the panel is changed when
 * adding, and unregistration runs before the control leaves the panel when removing; event manager
 * errors are logged and swallowed.
 */
using System;

namespace Evberen.Controls.CooperateDesign.DialogApp
{
	using System;
	using System.Collections;
	
	[Serializable()]
	public class NavigatorControllsCollection : System.Collections.CollectionBase 
	{
		/// <summary>
		/// The dialog whose left middle panel hosts the navigators; it has to be set before any
		/// control is added, since every register and style step reads it.
		/// </summary>
		private DialogApplication dialogApplication;

		public NavigatorControllsCollection(DialogApplication dialogApplication) : base()
		{
			this.dialogApplication = dialogApplication;
		}
		
		public NavigatorControllsCollection(DialogApplication dialogApplication,NavigatorControllsCollection val)
		{
			this.dialogApplication = dialogApplication;
			this.AddRange(val); 
		}

		public NavigatorControllsCollection(DialogApplication dialogApplication,System.Windows.Forms.Control[] val) 
		{
			this.dialogApplication = dialogApplication;
			this.AddRange(val);
		}

		public System.Windows.Forms.Control this[int index] 
		{
			get { return(System.Windows.Forms.Control) List[index]; }
			set 
			{
				// A plain List assignment does not reach OnRemove, so the replaced control is
				// detached explicitly before the new one is stored and registered.
				if (List[index] != null) this.UnRegisterAtAll((System.Windows.Forms.Control)List[index]);
				List[index] = value;
				this.RegisterAtAll(value);
				this.SetProperties(value);
			}
		}

		private void SetProperties(System.Windows.Forms.Control control)
		{
			control.Dock    = System.Windows.Forms.DockStyle.Fill;
			// Takes its color from PanelMiddleLeft rather than from the dialog, so the navigators
			// match the panel they sit on.
			control.BackColor = dialogApplication.PanelMiddleLeft.BackColor;
		}

		/// <summary>
		/// Registration is attempted first; the control is added to the panel whether or not
		/// RegisterPage threw.
		/// </summary>
		private void RegisterAtAll(System.Windows.Forms.Control control)
		{
			try
			{
				if (control is Evberen.Utility.Events.IEventPage)
					Utility.Events.EventManager.Instance.RegisterPage((Evberen.Utility.Events.IEventPage)control,
						dialogApplication);
			}
			catch (Exception ex)
			{
				Utility.Logger.ErrorLog.WriteError(ex);
			}
			dialogApplication.PanelMiddleLeft.Controls.Add(control);
		}
		/// <summary>
		/// The control leaves the panel after the UnRegisterPage attempt, even when that call
		/// fails.
		/// </summary>
		private void UnRegisterAtAll(System.Windows.Forms.Control control)
		{
			try
			{
				if (control is Evberen.Utility.Events.IEventPage)
					Utility.Events.EventManager.Instance.UnRegisterPage((Evberen.Utility.Events.IEventPage)control);
			}
			catch (Exception ex)
			{
				Utility.Logger.ErrorLog.WriteError(ex);
			}
			dialogApplication.PanelMiddleLeft.Controls.Remove(control);
		}

		/// <summary>
		/// Registers and styles the control before storing it and returns its new index, which is
		/// Count minus one.
		/// </summary>
		public int Add(System.Windows.Forms.Control val)
		{
			this.RegisterAtAll(val);
			this.SetProperties(val);
			return List.Add(val);
		}

		public void AddRange(System.Windows.Forms.Control[] val)
		{
			for (int i = 0; i < val.Length; i++)
			{
				this.RegisterAtAll(val[i]);
				this.SetProperties(val[i]);
				// The control is stored directly, so RegisterPage runs once for every control in
				// the range.
				List.Add(val[i]);
			}
		}

		public void AddRange(NavigatorControllsCollection val)
		{
			// Copies val's controls one by one through its typed indexer, giving each the same
			// register and style steps as Add.
			for (int i = 0; i < val.Count; i++)
			{
				this.RegisterAtAll(val[i]);
				this.SetProperties(val[i]);
				List.Add(val[i]);
			}
		}

		/// <summary>
		/// Invoked by CollectionBase before the item is removed, so both Remove and RemoveAt detach
		/// the control.
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			if (value != null) this.UnRegisterAtAll((System.Windows.Forms.Control)value);
		}

		/// <summary>
		/// CollectionBase calls this while the inner list still holds every control, so each one is
		/// detached before the list is emptied.
		/// </summary>
		protected override void OnClear()
		{
			foreach (object item in InnerList)
				if (item != null) this.UnRegisterAtAll((System.Windows.Forms.Control)item);
		}

		public bool Contains(System.Windows.Forms.Control val) 
		{
			return List.Contains(val);
		}

		public void CopyTo(System.Windows.Forms.Control[] array, int index)
		{
			List.CopyTo(array,index);
		}

		public int IndexOf(System.Windows.Forms.Control val) 
		{
			return List.IndexOf(val);
		}

		public void Insert(int index, System.Windows.Forms.Control val) 
		{
			this.RegisterAtAll(val);
			this.SetProperties(val);
			List.Insert(index, val);
		}
        
		/// <summary>
		/// Replaces the base enumerator for foreach so items come back as Control without a cast.
		/// </summary>
		public ControlEnumerator GetEnumerator()
		{
			return new ControlEnumerator(this);
		}

		public void Remove(System.Windows.Forms.Control val) 
		{
			// Also detaches a control that is not in the list; List.Remove then throws. A listed one
			// is unregistered by OnRemove.
			if (!List.Contains(val)) UnRegisterAtAll(val);
			List.Remove(val);
		}

		public class ControlEnumerator : System.Collections.IEnumerator
		{
			private IEnumerator baseEnumerator;
			private IEnumerable  temp;

			public ControlEnumerator(NavigatorControllsCollection mappings)
			{
				this.temp = mappings;
				// Going through IEnumerable picks CollectionBase's own enumerator and avoids
				// calling the typed GetEnumerator again.
				this.baseEnumerator = temp.GetEnumerator();
			}

			public System.Windows.Forms.Control Current
			{
				get { return(System.Windows.Forms.Control) baseEnumerator.Current;}
			}
			object IEnumerator.Current
			{
				get { return baseEnumerator.Current; }
			}

			public bool MoveNext()
			{
				return baseEnumerator.MoveNext();
			}
    
			public void Reset()
			{
				baseEnumerator.Reset();
			}
		}
	}
}
