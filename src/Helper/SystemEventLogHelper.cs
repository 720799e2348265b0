/*
 * Writes the entries of one type from a local Windows event log to a text file named
 * "<category>_SysEventLog_<type>.txt" in a target folder. Empty arguments fall back to the System
 * log and the Error type. The target folder is prepared before the log is read. Text is appended,
 * so repeated exports add new sections to the same file.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ixdalin.Ace.BugReporter.Other;

// System Event Log Helper class

namespace Ixdalin.Ace.BugReporter.Helper
{
  /// <summary>
  ///   This class contains static method to extract System Event Logs of the Windows OS
  /// </summary>
  public class SystemEventLogHelper
  {
    #region Export System Event Logs

    /// <summary>
    ///   Exports Windows System Event Logs to a file
    /// </summary>
    /// <param name="eventCategory">Category of the log e.g. Application, System</param>
    /// <param name="eventType">e.g. Warning, Error or Information</param>
    public static bool ExportSysEventLog(string targetDirectory, string eventCategory, string eventType)
    {
      // These checks compare with string.Empty, so a null argument does not get the default value.
      if (targetDirectory == string.Empty) return false;

      if (eventCategory == string.Empty)
      {
        eventCategory = "System";
      }

      if (eventType == string.Empty)
      {
        eventType = "Error";
      }

      Helper.CreateDirectoryEx(targetDirectory);

      // For example, category "System" and type "Error" give "System_SysEventLog_Error.txt".
      string strFileName = string.Format("{0}_SysEventLog_{1}.txt", eventCategory, eventType);

      // "." names the local machine.
      using (EventLog eventLog = new EventLog(eventCategory, "."))
      {
        EventLogEntryCollection eventLogEntries = eventLog.Entries;

        int nLogEntryCount = eventLogEntries.Count;

        // An empty log writes no file and returns false.
        if (nLogEntryCount == 0)
          return false;

        // AppendText creates the file if it is missing and otherwise appends to it.
        using (StreamWriter streamWriter = File.AppendText(Path.Combine(targetDirectory, strFileName)))
        {
          streamWriter.WriteLine("");
          streamWriter.WriteLine("System event log entries of type {0}", eventType);

          streamWriter.WriteLine("");

          // Each column is left-aligned and padded to its width; a longer value pushes the later
          // columns right.
          String strHeader = string.Format("{0,-10} {1,-15} {2,-15} {3,-25} {4,-15} {5,-15} {6,-15}",
            "Type",
            "Date",
            "Time",
            "Source",
            "Category",
            "User",
            "Computer");

          streamWriter.WriteLine(strHeader);
          streamWriter.WriteLine("--------------------------------------------------------------------------------------------------------------------");

          // Walks from the highest index down, so entries are written in reverse of the log's
          // order.
          for (int nIndex = nLogEntryCount - 1; nIndex >= 0; nIndex--)
          {
            EventLogEntry eventLogEntry = eventLogEntries[nIndex];

            // Compares the enum name, such as "Error", "Warning" or "Information",
            // case-sensitively. A type like "error" matches nothing, so only the header is
            // written, yet true is still returned.
            if (eventLogEntry.EntryType.ToString().Equals(eventType))
            {
              String strEntry = String.Format("{0,-10} {1,-15} {2,-15} {3,-25} {4,-15} {5,-15} {6,-15}",
                eventLogEntry.EntryType.ToString(),
                eventLogEntry.TimeGenerated.ToString(AppConstants.DateFormat),
                eventLogEntry.TimeGenerated.ToString(AppConstants.TimeFormat),
                eventLogEntry.Source,
                eventLogEntry.Category,
                eventLogEntry.UserName,
                eventLogEntry.MachineName);

              streamWriter.WriteLine(strEntry);
              // The message goes on its own line after "->", and the extra NewLine plus WriteLine
              // leaves a blank line between entries.
              strEntry = "->" + eventLogEntry.Message + Environment.NewLine;
              streamWriter.WriteLine(strEntry);
            }
          }
        }
      }

      // True means the log had entries, not that any of them matched.
      return true;
    }

    #endregion Export System Event Logs
  }
}
