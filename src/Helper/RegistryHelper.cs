/*
 * Reads install paths from the installer key under HKEY_LOCAL_MACHINE and exports a key to a text
 * file in the .reg format. ExportKey writes the header line, then WriteKey writes the key and
 * recurses depth-first into its subkeys. FormatValue and Quote turn each value into text. Every
 * key opened here is disposed after use.
 */
using System;
using System.IO;
using System.Text;
using Ixdalin.Ace.BugReporter.Other;
using Microsoft.Win32;

namespace Ixdalin.Ace.BugReporter.Helper
{
  /// <summary>
  /// Reads HKEY_LOCAL_MACHINE; each path is given without that prefix.
  /// </summary>
  public static class RegistryHelper
  {
    #region Constants

    /// <summary>
    /// 32-bit software's keys lie under WOW6432Node on 64-bit Windows, and this path names that
    /// place directly.
    /// </summary>
    private const string InstallerKey = @"SOFTWARE\WOW6432Node\" + AppConstants.PublisherName;

    #endregion

    #region Methods: Static

    public static string GetServerInstallPath () => GetInstallPath ("ServerInstallPath");

    public static string GetClientInstallPath () => GetInstallPath ("ClientInstallPath");

    public static string GetMapViewInstallPath () => GetInstallPath ("MapViewInstallPath");

    public static bool Exists (string path)
    {
      using (var key = Registry.LocalMachine.OpenSubKey (path))
      {
        return key != null;
      }
    }

    /// <summary>
    /// Writes the key, its values and its subkeys to a file in the .reg text format.
    /// </summary>
    public static void ExportKey (string path, string fileName)
    {
      // Encoding.Unicode writes UTF-16 with a byte order mark, the encoding that version 5.00 .reg
      // files use.
      using (var key = Registry.LocalMachine.OpenSubKey (path))
      using (var writer = new StreamWriter (fileName, false, Encoding.Unicode))
      {
        writer.WriteLine ("Windows Registry Editor Version 5.00");
        WriteKey (writer, key);
      }
    }

    #endregion

    #region Methods: Private

    private static string GetInstallPath (string valueName)
    {
      using (var key = Registry.LocalMachine.OpenSubKey (InstallerKey))
      {
        // The result is null when the key or the value is missing or the value is not a string.
        return key?.GetValue (valueName) as string;
      }
    }

    private static void WriteKey (TextWriter writer, RegistryKey key)
    {
      writer.WriteLine ();
      // key.Name is the full name starting with HKEY_LOCAL_MACHINE, as the file format needs.
      writer.WriteLine ($"[{key.Name}]");
      foreach (var name in key.GetValueNames ())
      {
        // Expandable strings keep their %NAME% references instead of the expanded text.
        var value = key.GetValue (name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
        // The unnamed default value is written as @.
        writer.WriteLine ($"{(name.Length == 0 ? "@" : Quote (name))}={FormatValue (key.GetValueKind (name), value)}");
      }

      foreach (var subKeyName in key.GetSubKeyNames ())
      {
        using (var subKey = key.OpenSubKey (subKeyName))
        {
          WriteKey (writer, subKey);
        }
      }
    }

    private static string FormatValue (RegistryValueKind kind, object value)
    {
      byte[] bytes;
      string prefix;
      switch (kind)
      {
        case RegistryValueKind.String:
          return Quote ((string) value);
        case RegistryValueKind.DWord:
          // The value becomes eight lowercase hex digits, so 255 gives dword:000000ff.
          return "dword:" + ((int) value).ToString ("x8");
        case RegistryValueKind.QWord:
          // BitConverter uses the machine's byte order, little-endian on Windows, so 1 gives
          // hex(b):01,00,00,00,00,00,00,00.
          bytes = BitConverter.GetBytes ((long) value);
          prefix = "hex(b):";
          break;
        case RegistryValueKind.ExpandString:
          // The UTF-16 text is followed by its terminating null, so "A" gives hex(2):41,00,00,00.
          bytes = Encoding.Unicode.GetBytes (value + "\0");
          prefix = "hex(2):";
          break;
        case RegistryValueKind.MultiString:
          // The strings are separated by nulls and the list ends in two, so {"a","b"} gives
          // hex(7):61,00,00,00,62,00,00,00,00,00.
          bytes = Encoding.Unicode.GetBytes (string.Join ("\0", (string[]) value) + "\0\0");
          prefix = "hex(7):";
          break;
        default:
          // This covers binary and all other kinds, and a value that is not a byte array gives an
          // empty hex: list.
          bytes = value as byte[] ?? new byte[0];
          prefix = "hex:";
          break;
      }

      // BitConverter.ToString gives "0A-FF", which becomes 0a,ff.
      return prefix + BitConverter.ToString (bytes).Replace ('-', ',').ToLowerInvariant ();
    }

    /// <summary>
    /// Backslashes and quotes are escaped, so a\b"c becomes "a\\b\"c".
    /// </summary>
    private static string Quote (string text) => "\"" + text.Replace (@"\", @"\\").Replace ("\"", "\\\"") + "\"";

    #endregion
  }
}
