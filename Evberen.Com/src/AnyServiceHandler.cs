namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void AnyServiceHandler(object sender, bool success, Errors error, byte[] receiveData);
}
