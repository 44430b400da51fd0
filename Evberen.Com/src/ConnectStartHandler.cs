namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void ConnectStartHandler(object sender, bool success, ConnectErrors error);
}
