/*
 * A list of attachment items that can be validated and copied to a target folder, using the report
 * configuration and a progress display.
 */
using System.Collections.Generic;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Helper;

namespace Ixdalin.Ace.BugReporter.Interfaces
{
  public interface IReportAttachments
  {
    bool IsValid ();

    void CopyAttachments (string targetPath, IReportConfiguration uiBugConfiguration, IDisplayProgressUI uiProgress);

    List<AttachmentItem> Attachments { get; }
  }
}
