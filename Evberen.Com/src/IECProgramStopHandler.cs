namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void IECProgramStopHandler(object sender, bool success);
}
