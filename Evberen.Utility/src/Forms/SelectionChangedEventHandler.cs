namespace Evberen.Utility.Forms
{
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
