namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void DisconnectHandler(object sender, bool success, DisconnectErrors error);
}
