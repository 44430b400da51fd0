namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void FatalComErrorHandler(object sender);
}
