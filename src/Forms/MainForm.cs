/*
 * Builds the window where the user describes a problem, picks which configured sources to collect,
 * attaches files and chooses the zip file. The form is passed as all four arguments to
 * BugReportCreator. The Create report button starts BugReportCreator.CreateReport on a background
 * thread, and that worker calls back into this form. The methods it uses to show messages, write
 * to the info box or open the progress dialog marshal onto the UI thread through Invoke and wait
 * for it. The sourceList items share their indexes with sources, and attachmentList shares its
 * indexes with Attachments, so each pair must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ixdalin.Ace.BugReporter.Configurations;
using Ixdalin.Ace.BugReporter.Helper;
using Ixdalin.Ace.BugReporter.Interfaces;
using Ixdalin.Ace.BugReporter.Other;

namespace Ixdalin.Ace.BugReporter.Forms
{
  /// <summary>
  /// The main window: the description, the sources and the attachments of a report.
  /// </summary>
  public class MainForm : Form, IUIServices, IReportDescription, IReportConfiguration, IReportAttachments, IWindowsApplicationEvents
  {
    #region Fields

    /// <summary>
    /// This object is shared with the caller, and GetCurrentConfiguration writes the user's source
    /// choices into it before returning it.
    /// </summary>
    private readonly BugReporterConfiguration configuration;
    /// <summary>
    /// The order matches the items of sourceList, since the constructor adds one item per element,
    /// and code that pairs them by index relies on that.
    /// </summary>
    private readonly List<ReportSpecification> sources;
    private readonly TableLayoutPanel layout = new TableLayoutPanel {Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding (8)};
    private readonly Button dateButton = new Button ();
    private readonly Button timeButton = new Button ();
    private readonly Button createButton = new Button {Text = "Create report"};
    /// <summary>
    /// The date and time of the problem start as the moment the window was created and are edited
    /// in two halves through DateDlg.
    /// </summary>
    private DateTime bugDateTime = DateTime.Now;

    /// <summary>
    /// These controls are internal so tests can fill them directly.
    /// </summary>
    internal readonly TextBox titleBox = new TextBox ();
    internal readonly TextBox descriptionBox = new TextBox {Multiline = true, Height = 80, ScrollBars = ScrollBars.Vertical};
    internal readonly TextBox reporterBox = new TextBox {Text = Environment.UserName};
    internal readonly TextBox clientBox = new TextBox {Text = Environment.MachineName};
    internal readonly TextBox passwordBox = new TextBox {UseSystemPasswordChar = true};
    internal readonly TextBox outputBox = new TextBox ();
    internal readonly CheckedListBox sourceList = new CheckedListBox {CheckOnClick = true, Height = 160};
    internal readonly ListBox attachmentList = new ListBox {Height = 60};
    internal readonly TextBox infoBox = new TextBox {Multiline = true, ReadOnly = true, Height = 100, ScrollBars = ScrollBars.Vertical};

    #endregion

    #region Constructors

    public MainForm (BugReporterConfiguration configuration)
    {
      this.configuration = configuration;
      // ToList copies the references, so setting Enabled on these elements changes the sources
      // held by configuration.
      sources = configuration.Sources.Values.ToList ();
      Text = AppConstants.DisplayName;
      ClientSize = new Size (640, 720);
      // The default output is a zip in the user's Documents folder.
      outputBox.Text = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments), AppConstants.DefaultOutputName + AppConstants.ZipExtension);
      foreach (var source in sources)
      {
        // Each item starts checked when its source is enabled in the configuration.
        sourceList.Items.Add ($"{source.Name} ({source.GetCategoryName ()})", source.Enabled);
      }

      // The first column sizes to the labels, and the second takes the remaining width.
      layout.ColumnStyles.Add (new ColumnStyle (SizeType.AutoSize));
      layout.ColumnStyles.Add (new ColumnStyle (SizeType.Percent, 100));
      // With two columns, every AddRow adds a left and a right control and so fills one row, which
      // makes the call order here the top-to-bottom order on screen.
      AddRow ("Title", titleBox);
      AddRow ("Description", descriptionBox);
      AddRow ("Reporter", reporterBox);
      AddRow ("Client", clientBox);
      AddRow ("Date, time", Flow (dateButton, timeButton));
      AddRow ("Zip password", passwordBox);
      AddRow ("Sources", sourceList);
      AddRow ("Attachments", attachmentList);
      AddRow (string.Empty, Flow (NewButton ("Attach...", AddAttachments), NewButton ("Remove", RemoveAttachment)));
      AddRow (NewButton ("Report file...", ChooseOutput), outputBox);
      AddRow ("Info", infoBox);
      AddRow (string.Empty, createButton);
      Controls.Add (layout);

      dateButton.Click += (sender, e) => EditDateTime (DateDlgMode.eDateDlg);
      timeButton.Click += (sender, e) => EditDateTime (DateDlgMode.eTimeDlg);
      createButton.Click += (sender, e) => CreateReport ();
      // This sets the date and time button texts from bugDateTime for the first time.
      ShowDateTime ();
    }

    #endregion

    #region IUIServices

    public virtual void ShowInformation (string title, string message)
    {
      ShowMessageBox (title, message, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public virtual void ShowInformationEx (string title, Exception ex)
    {
      ShowMessageBox (title, ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    public virtual UserAcknowledgmentResults ShowQuestion (string title, string message, UserAcknowledgmentOptions options)
    {
      // Any option other than YesNo gets a Cancel button as well.
      var buttons = options == UserAcknowledgmentOptions.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel;
      switch (ShowMessageBox (title, message, buttons, MessageBoxIcon.Question))
      {
        case DialogResult.Yes:
          return UserAcknowledgmentResults.Yes;
        case DialogResult.No:
          return UserAcknowledgmentResults.No;
        // Cancel, or any other result, maps to Cancel.
        default:
          return UserAcknowledgmentResults.Cancel;
      }
    }

    public IDisplayProgressUI CreateDisplayProgressUI ()
    {
      // This is called from the report thread, so the dialog is created and shown on the UI
      // thread, and Invoke returns it once shown.
      return (IDisplayProgressUI) Invoke (new Func<ProgressDialog> (() =>
      {
        var progress = new ProgressDialog (this);
        // The Create report button stays disabled while a progress dialog is open, so no second
        // report can be started from it meanwhile.
        progress.ProgressCreated += sender => createButton.Enabled = false;
        progress.ProgressClosed += sender => createButton.Enabled = true;
        progress.Show ();
        return progress;
      }));
    }

    #endregion

    #region IReportDescription

    /// <summary>
    /// Each interface has its own IsValid, hence the explicit implementations, and BugReportCreator
    /// checks description, configuration and attachments in that order.
    /// </summary>
    bool IReportDescription.IsValid () => !string.IsNullOrWhiteSpace (BugTitle) && !string.IsNullOrWhiteSpace (BugDescription);

    public string BugDescription => descriptionBox.Text;

    public string BugTitle => titleBox.Text;

    public string ReporterUserName
    {
      get => reporterBox.Text;
      set => reporterBox.Text = value;
    }

    public string ClientName
    {
      get => clientBox.Text;
      set => clientBox.Text = value;
    }

    public string BugDate => bugDateTime.ToString (AppConstants.DateFormat);

    public string BugTime => bugDateTime.ToString (AppConstants.TimeFormat);

    public string ZipPassword => passwordBox.Text;

    #endregion

    #region IReportConfiguration

    /// <summary>
    /// The configuration is valid when an output path is given and at least one source is checked.
    /// </summary>
    bool IReportConfiguration.IsValid () => !string.IsNullOrWhiteSpace (BugReportPathFileName) && sourceList.CheckedIndices.Count > 0;

    public void AddInfo (string info, params object[] Params)
    {
      // The text is formatted like string.Format, for example ("Failed: {0}: {1}", name, message),
      // then a line break is added, and the caller waits until the UI thread has appended it.
      Invoke ((MethodInvoker) (() => infoBox.AppendText (string.Format (info, Params) + Environment.NewLine)));
    }

    public void ClearInfo ()
    {
      Invoke ((MethodInvoker) infoBox.Clear);
    }

    public string BugReportPathFileName
    {
      get => outputBox.Text;
      set => outputBox.Text = value;
    }

    public BugReporterConfiguration GetCurrentConfiguration ()
    {
      // Index i of sourceList is the i-th element of sources, so each check state is copied onto
      // its own source.
      for (var i = 0; i < sources.Count; i++)
      {
        sources[i].Enabled = sourceList.GetItemChecked (i);
      }

      // This is the same instance passed to the constructor, now with updated Enabled flags.
      return configuration;
    }

    public bool IsDataBaseActionSelected ()
    {
      // The Where overload with an index keeps only sources whose list item is checked, and either
      // a database category or a database source kind counts.
      return sources.Where ((source, i) => sourceList.GetItemChecked (i))
        .Any (source => source.Category == ReportCategory.Database || source.Source == ReportSource.Database);
    }

    #endregion

    #region IReportAttachments

    /// <summary>
    /// This is true for an empty list and false once any attached file no longer exists.
    /// </summary>
    bool IReportAttachments.IsValid () => Attachments.All (attachment => File.Exists (attachment.FilePath));

    public void CopyAttachments (string targetPath, IReportConfiguration uiBugConfiguration, IDisplayProgressUI uiProgress)
    {
      // The folder and its parents are created even when nothing is attached.
      Directory.CreateDirectory (targetPath);
      // The loop stops early once the progress dialog reports Cancel, and files already copied
      // stay.
      for (var i = 0; i < Attachments.Count && !uiProgress.Cancel; i++)
      {
        var file = Attachments[i].FilePath;
        uiBugConfiguration.AddInfo ("Attachment: {0}", file);
        // The position is the share of files already copied: the second of four files shows 100 *
        // 1 / 4 = 25.
        uiProgress.UpdateProgressDisplay (new UpdateProgressArgs ("Copying attachments", file, 100 * i / Attachments.Count));
        // Only the file name is kept, so two attachments with the same name from different folders
        // end as one file, with the later one overwriting the earlier.
        File.Copy (file, Path.Combine (targetPath, Path.GetFileName (file)), true);
      }
    }

    public List<AttachmentItem> Attachments { get; } = new List<AttachmentItem> ();

    #endregion

    #region IWindowsApplicationEvents

    public event ActivateAppHandler ActivateAppEvent;

    protected override void OnActivated (EventArgs e)
    {
      base.OnActivated (e);
      // The event is raised after the form's own activation handling.
      ActivateAppEvent?.Invoke (this, e);
    }

    #endregion

    #region Methods: Private

    private void CreateReport ()
    {
      // As a background thread it does not keep the process alive once the window closes, and the
      // window stays responsive while the report is built.
      new Thread (new BugReportCreator (this, this, this, this).CreateReport) {IsBackground = true}.Start ();
    }

    private DialogResult ShowMessageBox (string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      // Invoke makes the box modal to this form from either thread, and the caller waits for the
      // user's answer.
      return (DialogResult) Invoke (new Func<DialogResult> (() => MessageBox.Show (this, message, title, buttons, icon)));
    }

    private void EditDateTime (DateDlgMode mode)
    {
      using (var dateDlg = new DateDlg (mode, bugDateTime))
      {
        if (dateDlg.ShowDialog (this) == DialogResult.OK)
        {
          // Only the edited half comes from the dialog, so editing the date keeps the current time
          // of day, and setting the time to 09:15 keeps the current day.
          bugDateTime = mode == DateDlgMode.eDateDlg ? dateDlg.Value.Date + bugDateTime.TimeOfDay : bugDateTime.Date + dateDlg.Value.TimeOfDay;
          ShowDateTime ();
        }
      }
    }

    private void ShowDateTime ()
    {
      dateButton.Text = BugDate;
      timeButton.Text = BugTime;
    }

    private void AddAttachments ()
    {
      using (var dialog = new OpenFileDialog {Multiselect = true})
      {
        // Cancelling the file dialog leaves the attachments unchanged.
        if (dialog.ShowDialog (this) != DialogResult.OK)
        {
          return;
        }

        foreach (var file in dialog.FileNames)
        {
          // The model and the visible list grow together to keep their indexes equal, which
          // RemoveAttachment relies on.
          Attachments.Add (new AttachmentItem (file));
          attachmentList.Items.Add (file);
        }
      }
    }

    private void RemoveAttachment ()
    {
      var index = attachmentList.SelectedIndex;
      // SelectedIndex is -1 when nothing is selected, and then nothing is removed.
      if (index >= 0)
      {
        Attachments.RemoveAt (index);
        attachmentList.Items.RemoveAt (index);
      }
    }

    private void ChooseOutput ()
    {
      // The dialog starts at the current output path and lists only files with the zip extension.
      using (var dialog = new SaveFileDialog {FileName = outputBox.Text, Filter = "Zip files|*" + AppConstants.ZipExtension})
      {
        if (dialog.ShowDialog (this) == DialogResult.OK)
        {
          outputBox.Text = dialog.FileName;
        }
      }
    }

    private void AddRow (string label, Control control)
    {
      AddRow (new Label {Text = label, AutoSize = true, Anchor = AnchorStyles.Left}, control);
    }

    private void AddRow (Control left, Control right)
    {
      // Anchored left and right, the control stretches across the second column.
      right.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      layout.Controls.Add (left);
      layout.Controls.Add (right);
    }

    private static Button NewButton (string text, Action click)
    {
      var button = new Button {Text = text, AutoSize = true};
      // The lambda drops sender and arguments so callers can pass a parameterless method.
      button.Click += (sender, e) => click ();
      return button;
    }

    private static FlowLayoutPanel Flow (params Control[] controls)
    {
      var panel = new FlowLayoutPanel {AutoSize = true};
      panel.Controls.AddRange (controls);
      return panel;
    }

    #endregion
  }
}
