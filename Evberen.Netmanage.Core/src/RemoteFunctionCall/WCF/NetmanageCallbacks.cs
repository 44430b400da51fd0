namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System;

  /// <remarks>
  ///   Die <see cref="EventHandler"/>s sollten nicht auf GUI-Elementen gesetzt werden sondern auf dem
  ///   Temporaerobjekt, welches durch <see cref="NetmanageCallbackChannel"/> erzeugt wird.
  ///
  ///   Hierdurch wird verhindert, dass diese Handler auf von anderen Instanzen durchgefuehrten
  ///   WCF-Relevanten Aktionen ebenfalls ausgefuehrt werden.
  /// </remarks>
  public class NetmanageCallbacks : INetmanageCallbacks
  {
    /// <summary>
    /// Raised on the WCF callback thread, not on the UI thread.
    /// </summary>
    public event EventHandler ControllerDataChanged;

    public void OnControllerDataChanged()
    {
      if (ControllerDataChanged != null)
      {
        ControllerDataChanged(this, EventArgs.Empty);
      }
    }
  }
}
