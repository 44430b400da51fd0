/*
 * Sends a file as an e-mail attachment through the user's default mail program via MAPI.
 * Recipient, subject and body come from the user settings file. Send disables the main-window and
 * print buttons and shows a progress page while it logs on, adds the recipient and attachment, and
 * opens the send form. It re-enables the buttons and returns to the home page however the attempt
 * ends.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

using Evberen.Utility;
using Evberen.Utility.Crypt;
using Evberen.Utility.Events;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Auth;
using Evberen.Utility.Mail;
using Evberen.Utility.Settings;

namespace PD_Info.eMail
{
  public class SendMail
  {
    /// <summary>
    /// All four mail values are read under this component; a missing value defaults to an empty
    /// string.
    /// </summary>
    public const string SETTINGS_COMPONENT = "sendmail";
    /// <summary>
    /// One MAPI object per instance, reused across Send calls.
    /// </summary>
    Mapi mailapi = new Mapi();

    public SendMail()
    {
    }

    // Zeitschleife
    private void WaitTime(int milliseconds)
    {
      Thread aktiviert = Thread.CurrentThread;
      for (int ms = 0; ms < milliseconds; ms = ms + 10) ;
    }

    // Funktion versenden
    public bool Send(String filename, IntPtr hwnd)
    {
      bool result = false;
      try
      {
        String recipentname = SettingsManager.UserFile.Get(SETTINGS_COMPONENT, "recipentname", "");
        String recipentaddress = SettingsManager.UserFile.Get(SETTINGS_COMPONENT, "recipentaddress", "");
        String subject = SettingsManager.UserFile.Get(SETTINGS_COMPONENT, "subject", "");
        String body = SettingsManager.UserFile.Get(SETTINGS_COMPONENT, "body", "");

        EventManager.Instance.ParamPage("[btnmainwindow='disable',btnprint='disable']");
        EventManager.Instance.ParamPage("progress[min=0,max=100, info='" + MultiLanguageManager.Instance.GetResourceString(this, "preparing") + "']");
        EventManager.Instance.ParamPage("progress[position=" + 10 + "]");
        EventManager.Instance.ShowPage("progress[info='" + MultiLanguageManager.Instance.GetResourceString(this, "logon") + "']");

        // Logon takes the caller's window handle; if it fails, nothing is attached and the result
        // stays false.
        if (mailapi.Logon(hwnd))
        {
          EventManager.Instance.ParamPage("progress[position=" + 50 + "]");
          this.WaitTime(200);

          // An empty name falls back to the address. With an empty address no recipient is added,
          // so the user fills it in on the send form.
          if (recipentname == "") recipentname = recipentaddress;
          if (recipentaddress != "") mailapi.AddRecip(recipentname, recipentaddress, false);
          mailapi.Attach(filename, System.IO.Path.GetFileName(filename));
          EventManager.Instance.ParamPage("progress[position=" + 70 + "]");

          // The result is true only when the compose form reports success.
          if (mailapi.ShowSendForm(subject, body))
          {
            EventManager.Instance.ParamPage("progress[position=" + 100 + "]");
            result = true;
          }
          else
          {
            Debug.WriteLine("Fehler beim versenden der Mail!");
            result = false;
          }
        }
        else
        {
          Debug.WriteLine("Fehler beim starten des Standard-EMailprogramms!");
          result = false;
        }
      }
      catch (Exception ex)
      {
        Debug.WriteLine(ex.Message);
        EventManager.Instance.ParamPage("[btnmainwindow='enable',btnprint='enable']");
        result = false;
      }

      // Runs after success, failure and caught exceptions alike, so the buttons disabled before
      // logon always come back.
      EventManager.Instance.ParamPage("[btnmainwindow='enable',btnprint='enable']");
      EventManager.Instance.ShowPage("home");

      return result;
    }
  }
}
