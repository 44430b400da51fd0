namespace Evberen.Com
{
    /// <summary>
    /// Eventhandler declaration.
    /// </summary>
    public delegate void IECProgramResetHandler(object sender, bool success);
}
