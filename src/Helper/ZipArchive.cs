/*
 * Packs folders into a zip package with System.IO.Packaging and unpacks one. CreateZip opens or
 * creates the package, so an existing file keeps its other parts and same-named parts are
 * replaced. Each folder is walked subfolders first. Each file becomes a part named from the folder
 * in the archive plus the file name. Extract writes every part under a destination folder and
 * recreates its subfolders.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Collections.Generic;

namespace Ixdalin.Ace.BugReporter.Helper
{
  public class ZipArchive
  {
    #region Methods: Static

    /// <summary>
    ///   Creates a zip package with the name passed as argument
    /// </summary>
    /// <param name="zipFileName">Name of the package to be created</param>
    /// <param name="directory">Directory to be added to the package compress</param>
    public static void CreateZip (string zipFileName, string directory, string directoryInArchive, bool recursive = true)
    {
      // OpenOrCreate adds to an existing package instead of starting a new one.
      using (var zip = Package.Open (zipFileName, FileMode.OpenOrCreate))
      {
        AddDirectoryToZip (zip, directory, directoryInArchive, recursive);
      }
    }

    /// <summary>
    /// Each pair maps a source directory (Key) to its folder name inside the archive (Value), and
    /// all of them go into one package.
    /// </summary>
    public static void CreateZip (string zipFileName, IEnumerable<KeyValuePair<string, string>> folders, bool recursive = true)
    {
      using (var zip = Package.Open (zipFileName, FileMode.OpenOrCreate))
      {
        foreach (KeyValuePair<string, string> folder in folders)
        {
          AddDirectoryToZip (zip, folder.Key, folder.Value, recursive);
        }
      }
    }

    /// <summary>
    ///   Extracts a zip file to the destination path using System.IO.Packaging API
    /// </summary>
    public static void Extract (string zipFileName, string destinationPath)
    {
      using (var zip = Package.Open (zipFileName, FileMode.Open, FileAccess.Read))
      {
        ExtractPackage (zip, destinationPath);
      }
    }

    #endregion

    #region Methods: Private

    private static void AddDirectoryToZip (Package zip, string directory, string directoryInArchive = null, bool recursive = true)
    {
      if (recursive)
      {
        // For directory "C:\Logs" with subfolder "Old" and archive folder "Logs", the files of Old
        // go under "Logs\Old". With recursive false, only the top-level files are added.
        var subDirs = Directory.GetDirectories (directory);

        foreach (var subDir in subDirs)
        {
          var frontPath = Path.GetFileName (subDir);

          // A null or empty archive folder yields "\Old" here, and AddFilesToZip strips that
          // leading backslash.
          AddDirectoryToZip (zip, subDir, directoryInArchive + "\\" + frontPath, true);
        }
      }

      var files = Directory.GetFiles (directory);

      AddFilesToZip (zip, files, directoryInArchive);
    }

    private static void AddFilesToZip (Package zip, IEnumerable<string> filesToAdd, string directoryInArchive = null)
    {
      if (!string.IsNullOrEmpty (directoryInArchive))
      {
        directoryInArchive = directoryInArchive.StartsWith ("\\") ? directoryInArchive.Substring (1) : directoryInArchive;
      }

      foreach (var file in filesToAdd)
      {
        // For example, archive folder "Logs\AC" and file "C:\x\a.log" give ".\Logs\AC\a.log". With
        // no archive folder, the part sits at the package root.
        var strUriName = string.IsNullOrEmpty (directoryInArchive)
          ? Path.GetFileName (file)
          : @".\" + directoryInArchive + @"\" + Path.GetFileName (file);

        var uri = PackUriHelper.CreatePartUri (new Uri (strUriName, UriKind.Relative));

        // A part with the same name, from an earlier run or another folder mapped to the same
        // archive path, is deleted first, so the last file wins.
        if (zip.PartExists (uri))
        {
          zip.DeletePart (uri);
        }

        // Parts get an empty content type, and their bytes are compressed with the Normal option.
        var part = zip.CreatePart (uri, "", CompressionOption.Normal);
        using (var fileStream = new FileStream (file, FileMode.Open, FileAccess.Read))
        using (var dest = part.GetStream ())
        {
          CopyStream (fileStream, dest);
        }
      }
    }

    private static void ExtractPackage (Package package, string destinationPath)
    {
      foreach (PackagePart part in package.GetParts ())
      {
        // The part Uri is unescaped (%20 back to a space), its leading "/" is trimmed, and it is
        // combined with the destination. GetFullPath then normalizes the result into one absolute
        // file path.
        var fileName = Path.GetFullPath (Path.Combine (destinationPath, Uri.UnescapeDataString (part.Uri.OriginalString).TrimStart ('/')));

        // The folder to create for the part, whichever separator the full path holds.
        var filePath = Path.GetDirectoryName (fileName);

        if (!Directory.Exists (filePath))
        {
          Directory.CreateDirectory (filePath);
        }

        // FileMode.Create overwrites any existing file of the same name.
        using (var fileStream = new FileStream (fileName, FileMode.Create, FileAccess.ReadWrite))
        using (var source = part.GetStream (FileMode.Open, FileAccess.Read))
        {
          CopyStream (source, fileStream);
        }
      }
    }

    private static void CopyStream (Stream source, Stream target)
    {
      // A 2048-byte buffer is used; the loop ends when Read returns 0 at the end of the stream.
      const int bufSize = 0x800;
      var buf = new byte[bufSize];
      int bytesRead;
      while ((bytesRead = source.Read (buf, 0, bufSize)) > 0)
        target.Write (buf, 0, bytesRead);
    }

    #endregion
  }
}
