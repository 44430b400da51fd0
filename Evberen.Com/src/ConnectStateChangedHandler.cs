namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void ConnectStateChangedHandler(object sender, bool success);
}
