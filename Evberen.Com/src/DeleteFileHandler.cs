namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void DeleteFileHandler(object sender, bool success, Errors error);
}
