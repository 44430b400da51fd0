using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// The entries of a command bar or menu, in display order. Every change of the list or of an
	/// entry in it is reported to the holder, which then shows the entries anew.
	/// </summary>
	public class CommandBarItemCollection : IMultiLanguageCommandBarItemCollection
	{
		private ArrayList items = new ArrayList();
		private Control owner;
		private EventHandler changed;

		/// <summary>
		/// owner is the control the entries name as their parent; changed is called on changes.
		/// </summary>
		internal CommandBarItemCollection(Control owner, EventHandler changed)
		{
			this.owner = owner;
			this.changed = changed;
		}

		internal Control Owner
		{
			get {return owner;}
		}

		internal void OnChanged()
		{
			changed(this, EventArgs.Empty);
		}

		public int Count
		{
			get {return items.Count;}
		}

		public CommandBarItem this[int index]
		{
			get {return (CommandBarItem)items[index];}
		}

		/// <summary>
		/// An entry already held by another bar or menu moves here.
		/// </summary>
		public void Add(CommandBarItem item)
		{
			if (item.collection != null)
				item.collection.Remove(item);
			item.collection = this;
			items.Add(item);
			OnChanged();
		}

		/// <summary>
		/// Adds each CommandBarItem of items in order.
		/// </summary>
		public void AddRange(ICollection items)
		{
			foreach (CommandBarItem item in items)
			{
				Add(item);
			}
		}

		public CommandBarButton AddButton(string name, Image image, string text, EventHandler clickHandler)
		{
			return AddButton(name, image, text, clickHandler, Keys.None);
		}

		public CommandBarButton AddButton(string name, Image image, string text, EventHandler clickHandler, Keys shortcut)
		{
			CommandBarButton button = new CommandBarButton(name, image, text, clickHandler, shortcut);
			Add(button);
			return button;
		}

		public CommandBarCheckBox AddCheckBox(string name, Image image, string text)
		{
			CommandBarCheckBox checkBox = new CommandBarCheckBox(name, image, text);
			Add(checkBox);
			return checkBox;
		}

		public CommandBarMenu AddMenu(string name, Image image, string text, EventHandler clickHandler)
		{
			CommandBarMenu menu = new CommandBarMenu(name, image, text, clickHandler);
			Add(menu);
			return menu;
		}

		public CommandBarSeparator AddSeparator()
		{
			CommandBarSeparator separator = new CommandBarSeparator();
			Add(separator);
			return separator;
		}

		public void Remove(CommandBarItem item)
		{
			int index = items.IndexOf(item);
			if (index >= 0)
				RemoveAt(index);
		}

		public void RemoveAt(int index)
		{
			((CommandBarItem)items[index]).collection = null;
			items.RemoveAt(index);
			OnChanged();
		}

		public void Clear()
		{
			foreach (CommandBarItem item in items)
			{
				item.collection = null;
			}
			items.Clear();
			OnChanged();
		}

		/// <summary>
		/// A copy is enumerated, so the loop may change the collection.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)items.Clone()).GetEnumerator();
		}

		#region IMultiLanguageCommandBarItemCollection Members

		IMultiLanguageCommandBarButton IMultiLanguageCommandBarItemCollection.AddButton(string name, Image image, string text, EventHandler clickHandler)
		{
			return AddButton(name, image, text, clickHandler);
		}

		IMultiLanguageCommandBarItem IMultiLanguageCommandBarItemCollection.AddCheckBox(string name, Image image, string text)
		{
			return AddCheckBox(name, image, text);
		}

		IMultiLanguageCommandBarMenu IMultiLanguageCommandBarItemCollection.AddMenu(string name, Image image, string text, EventHandler clickHandler)
		{
			return AddMenu(name, image, text, clickHandler);
		}

		IMultiLanguageCommandBarItem IMultiLanguageCommandBarItemCollection.AddSeparator()
		{
			return AddSeparator();
		}

		#endregion
	}
}
