using System;
using System.Text;
using System.Globalization;

namespace Evberen.Netmanage.Core.Converter
{
  /// <summary>
  ///   Hilfsklasse zum Konvertieren Textbasierter Informationen.
  /// </summary>
  public static class TrialConverter
  {
    /// <summary>
    ///   Konvertiert eine Zeichenkette in einen 32-bit vorzeichenbehafteten Integerwert fuer
    ///   die geeignete Positionierung liefert Werte inclusive Hexadezimale Eingaben (0x00000000).
    /// </summary>
    /// <param name="input">Eingabewert der geparsed werden soll.</param>
    /// <param name="result">
    ///   Enthaelt den 32-bit vorzeichenbehafteten Ganzzahlenwert, welcher dem Wert von <paramref name="input"/> entspricht oder Null,
    ///   wenn die Konvertierung fehl geschlagen ist.
    /// </param>
    /// <returns>
    ///   <c>true</c>, wenn input erfolgreich konvertiert wurde; andernfalls <c>false</c>.
    /// </returns>
    public static bool TryParseInt(string input, out int result)
    {
      // result is 0 on every failure path, as with Int32.TryParse.
      if (input == null)
      {
        result = 0;
        return false;
      }
      if (input.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
      {
        // The prefix match ignores case. "0x1F" gives 31, and "0xFFFFFFFF" gives -1 because hex
        // input is read as two's complement. A bare "0x" fails.
        return Int32.TryParse(input.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
      }
      // Invariant culture, so a leading sign and surrounding whitespace are accepted but group
      // separators are not.
      return Int32.TryParse(input, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
    }

    /// <summary>
    ///   Konvertiert eine Zeichenkette in eine Instanz der <see cref="System.Version"/>.
    /// </summary>
    /// <param name="input">Eingabewert der geparsed werden soll.</param>
    /// <param name="result">
    ///   Enthaelt die <see cref="System.Version"/> Klasse, die dem Wert von <paramref name="input"/> entspricht oder eine
    ///   <c>null</c>-Referenz, wenn die Konvertierung fehl geschlagen ist.
    /// </param>
    /// <returns>
    ///   <c>true</c>, wenn input erfolgreich konvertiert wurde; andernfalls <c>false</c>.
    /// </returns>
    public static bool TryParseVersion(string input, out Version result)
    {
      if (input == null)
      {
        result = null;
        return false;
      }

      // Capture everything before the first space, slash or backslash
      var baseInformation = input.Split(new[] { ' ', '/', '\\' })[0];

      var countOfDots = 0;

      var version = new StringBuilder();
      // Keeps only digits and dots. For example, "V1.2b" becomes "1.2".
      foreach (var c in baseInformation.ToCharArray())
      {
        if (c >= '0' && c <= '9')
        {
          version.Append(c);
          continue;
        }
        if (c == '.')
        {
          version.Append(c);
          countOfDots++;
        }
      }

      // Only one trailing dot is removed, so "3." becomes "3".
      if (version.ToString().EndsWith("."))
      {
        version.Remove(version.Length - 1, 1);
        countOfDots--;
      }

      for (var dot = countOfDots; dot < 3; dot++)
      {
        version.Append(".0");
      }

      // Fails on an empty token. That includes input starting with a space or slash, because then
      // the first split part is empty.
      return Version.TryParse(version.ToString(), out result);
    }
  }
}
