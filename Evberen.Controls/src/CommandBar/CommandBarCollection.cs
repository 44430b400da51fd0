using System.Collections;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// The bars of a CommandBarManager, in display order.
	/// </summary>
	public class CommandBarCollection : IEnumerable
	{
		private CommandBarManager commandBarManager;
		private ArrayList bars = new ArrayList();
		private ArrayList newRows = new ArrayList();

		internal CommandBarCollection(CommandBarManager commandBarManager)
		{
			this.commandBarManager = commandBarManager;
		}

		public int Count
		{
			get {return bars.Count;}
		}

		public CommandBarControl this[int index]
		{
			get {return (CommandBarControl)bars[index];}
		}

		/// <summary>
		/// Puts the bar on a row of its own.
		/// </summary>
		public void Add(CommandBarControl commandBar)
		{
			Add(commandBar, true);
		}

		/// <summary>
		/// newRow false puts the bar to the right of the one before it.
		/// </summary>
		public void Add(CommandBarControl commandBar, bool newRow)
		{
			bars.Add(commandBar);
			newRows.Add(newRow);
			commandBarManager.Controls.Add(commandBar);
			commandBarManager.LayoutBars();
		}

		internal bool StartsRow(int index)
		{
			return index == 0 || (bool)newRows[index];
		}

		public IEnumerator GetEnumerator()
		{
			return bars.GetEnumerator();
		}
	}
}
