namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void IECProgramStartHandler(object sender, bool success);
}
