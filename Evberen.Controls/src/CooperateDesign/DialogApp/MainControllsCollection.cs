/*
 * Keeps an ordered list of page controls for a DialogApplication and mirrors each change into the
 * dialog. A page added through Add, AddRange, Insert or the indexer is put on PanelMiddleRight,
 * docked to fill it, given the dialog's back color and, if it implements IEventPage, registered
 * with the EventManager singleton. Remove, RemoveAt, Clear and replacement through the indexer
 * take the page off the panel and unregister it, with the base-class paths going through OnRemove
 * and OnClear. Event manager errors are logged and swallowed, so a failing registration does not
 * stop a page being shown or listed.
 */
using System;

namespace Evberen.Controls.CooperateDesign.DialogApp
{
	using System;
	using System.Collections;
	
	[Serializable()]
	public class MainControllsCollection : System.Collections.CollectionBase 
	{
		/// <summary>
		/// The dialog whose right middle panel hosts the pages and whose back color they take;
		/// every register, unregister and style step reads it, so it has to be set before any page
		/// is added.
		/// </summary>
		private DialogApplication dialogApplication;

		public MainControllsCollection(DialogApplication dialogApplication) : base()
		{
			this.dialogApplication = dialogApplication;
		}
		
		/// <summary>
		/// AddRange registers each page, so the copied pages are also added to this dialog's panel and
		/// registered with it.
		/// </summary>
		public MainControllsCollection(DialogApplication dialogApplication, MainControllsCollection val)
		{ 
			this.dialogApplication = dialogApplication;
			this.AddRange(val); 
		}

		public MainControllsCollection(DialogApplication dialogApplication, System.Windows.Forms.Control[] val) 
		{
			this.dialogApplication = dialogApplication;
			this.AddRange(val);
		}

		public System.Windows.Forms.Control this[int index] 
		{
			get { return(System.Windows.Forms.Control) List[index]; }
			set 
			{
				// Assigning through List runs CollectionBase's set hooks and not OnRemove, so the
				// old page is taken off the panel and unregistered here before it is replaced.
				if (List[index] != null) this.UnRegisterAtAll((System.Windows.Forms.Control)List[index]);
				List[index] = value;
				this.RegisterAtAll(value);
				this.SetProperties(value);
			}
		}

		/// <summary>
		/// Every page fills the whole panel, so all pages overlap in the same area; the back color
		/// is copied when the page is added and is not refreshed by this class later.
		/// </summary>
		private void SetProperties(System.Windows.Forms.Control control)
		{
			control.Dock    = System.Windows.Forms.DockStyle.Fill;
			control.BackColor = dialogApplication.BackColor;
		}

		/// <summary>
		/// The control joins the panel before the event manager call, so it stays on the panel even
		/// when RegisterPage throws and the error is only logged.
		/// </summary>
		private void RegisterAtAll(System.Windows.Forms.Control control)
		{
			dialogApplication.PanelMiddleRight.Controls.Add(control);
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
		}
		/// <summary>
		/// Panel removal comes first, so the control is off the panel even when UnRegisterPage
		/// fails and only a log entry remains.
		/// </summary>
		private void UnRegisterAtAll(System.Windows.Forms.Control control)
		{
			dialogApplication.PanelMiddleRight.Controls.Remove(control);
			try
			{
				if (control is Evberen.Utility.Events.IEventPage)
					Utility.Events.EventManager.Instance.UnRegisterPage((Evberen.Utility.Events.IEventPage)control);
			}
			catch (Exception ex)
			{
				Utility.Logger.ErrorLog.WriteError(ex);
			}
		}

		/// <summary>
		/// The panel and event registration happen before the page is stored; the returned index is
		/// the new Count minus one.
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
				// The control is registered and styled once above. The list holds it once.
				List.Add(val[i]);
			}
		}

		public void AddRange(MainControllsCollection val)
		{
			// Count is read on each pass, so the loop copies every page of val in order, reading
			// them through val's typed indexer.
			for (int i = 0; i < val.Count; i++)
			{
				this.RegisterAtAll(val[i]);
				this.SetProperties(val[i]);
				List.Add(val[i]);
			}
		}

		/// <summary>
		/// CollectionBase calls this before the item leaves the inner list, both for RemoveAt and
		/// for Remove.
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			if (value != null) this.UnRegisterAtAll((System.Windows.Forms.Control)value);
		}

		/// <summary>
		/// Runs before CollectionBase empties the inner list, so every stored page is still there
		/// to be taken off the panel and unregistered.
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
		/// Hides the base GetEnumerator so that foreach over this collection yields typed controls.
		/// </summary>
		public ControlEnumerator GetEnumerator()
		{
			return new ControlEnumerator(this);
		}

		public void Remove(System.Windows.Forms.Control val) 
		{
			// The control leaves the panel and the event manager even if it is not in the list;
			// List.Remove then throws. A listed one is unregistered by OnRemove.
			if (!List.Contains(val)) UnRegisterAtAll(val);
			List.Remove(val);
		}

		/// <summary>
		/// Thin typed wrapper over the base list enumerator; it fails like the base one if the
		/// collection changes while enumerating.
		/// </summary>
		public class ControlEnumerator : System.Collections.IEnumerator
		{
			private IEnumerator baseEnumerator;
			private IEnumerable  temp;

			public ControlEnumerator(MainControllsCollection mappings)
			{
				this.temp = mappings;
				// Called through IEnumerable, this reaches CollectionBase's enumerator rather than
				// the typed GetEnumerator above, which would otherwise recurse into this
				// constructor.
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
