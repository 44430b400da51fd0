namespace Evberen.Controls.Elements.TreeListView
{
	public delegate void TreeListViewLabelEditEventHandler(object sender, TreeListViewLabelEditEventArgs e);
}
