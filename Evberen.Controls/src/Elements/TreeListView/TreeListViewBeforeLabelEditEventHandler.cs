namespace Evberen.Controls.Elements.TreeListView
{
	public delegate void TreeListViewBeforeLabelEditEventHandler(object sender, TreeListViewBeforeLabelEditEventArgs e);
}
