using AVSSettings = WelreVio.DRAMEVANSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime;
using System.Runtime.Remoting.Messaging;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using TallaRo;
using TallaRo.Controls;
using TallaRo.Drawing;
using TallaRo.ProgramEditor.Drawing;
using TallaRo.Results;
using WelreVio.Controls;
using WelreVio.Controls.ProgramEditor;
using WelreVio.Data;
using WelreVio.Execution;
using WelreVio.Program;
using WelreVio.Repository;
using WelreVio.Resources;
using WelreVio.SandDockDPIAware;
using WelreVio.Source.MainWindow;
using WelreVio.Source.MainWindow.Deploy;
using ZENLEVIO.Common;
using ZENLEVIO.Controls;
using HMI;
using Microsoft.Win32;
using Settings;
using SkinSoft.VisualStyler;
using Logger = ZENLEVIO.Common.Log;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using VisualStylesExtender = SkinSoft.VisualStyler.VisualStylesExtender;
using LicenseException = ZENLEVIO.Common.LicenseException;

namespace WelreVio
{
  public partial class MainWindow : Form, IHMIServiceProvider, ITranslatableControl, IProgramProblemVisualizer, IProgramRunner, IProgramChangeMonitor, ICurrentProgramFilePathProvider
  {
    private ExecutionTime executionTime = new ExecutionTime();
    private readonly List<FilterInstance> delayedRerunChanges = new List<FilterInstance>();
    private List<string> documentationFileNames = new List<string>();
    private object fileChangesLocker = new object();
    private List<Tuple<FileSystemWatcher, string>> fileChanges = new List<Tuple<FileSystemWatcher, string>>();
    private string lastUpdatedProjectDir = string.Empty;
    private string _programToRestore = string.Empty;
    private readonly List<string> _modulesToIgnoreDuringReload = new List<string>();
    
    private DeploySettings _deploySettings = new DeploySettings();

    #region HelpLinks

    private readonly string filterPropertiesUrl = "user_interface/ConnectingAndConfiguringFilters.html#FilterProperties";
    private readonly string hmiControlUrl = "hmi/HmiControls.html";
    private readonly string projectExplorerUrl = "user_interface/ProjectExplorer.html";

    #endregion

    readonly string DefaultProgramName = "Program";

    public MainWindow()
    {
      // Subscribed first so that failures anywhere in the rest of the constructor reach the
      // handler.
      AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;

      // The UI synchronization context is captured here, on the thread that creates the form.
      uiContext = SynchronizationContext.Current;

      KeyPreview = true;

      try
      {
        InitializeSplash();

        string productName = FullProductNameText;

        if (CLILicenser.IsParallelAddon)
        {
          productName += " + Parallel Add-on ";
          if (CLILicenser.ThreadLimit.HasValue)
            productName += string.Format(" ({0})", CLILicenser.ThreadLimit);
        }

        Text = productName;

        highlightService = new HighlightService();

        selectionService = new SelectionService();
        selectionService.Changed += selectionService_Changed;
        dataSourceColorProvider = new DataSourceColorProvider();

        SetSplashText(Translator.Tr("Components initialization..."));

        InitializeComponent();

        rightDockContainer.ContentSize      = 145.Rescale();
        middleDockContainer.ContentSize     = 550.Rescale();
        leftDockContainer.ContentSize       = 305.Rescale();
        startupMacroToolStripComboBox.ComboBox.Width = 126.Rescale();

        VisualStylerInit();

        openTutorialToolStripMenuItem.Visible = false;
        openTutorialToolStripMenuItem1.Visible = false;
        viewTutorialToolStripMenuItem.Visible = false;

        resultRowFactory = new PortRowFactory();
        selectionPortObservers = new ObserverCollection(resultRowFactory);

        // Row layout and layout are suspended while the data source is attached, then resumed in
        // the same pair.
        resultsGrid.SuspendRowLayout();
        resultsGrid.SuspendLayout();

        resultsGrid.DataSource = selectionPortObservers;

        resultsGrid.ResumeRowLayout(false);
        resultsGrid.ResumeLayout();

        Log.Instance.SetLevel(consoleWindow.LogLevel);

        InitMacrofiltersNavigatorFloatingWindow();

        // Enable drag'n'drop
        AllowDrop = true;

        macrofiltersNavigator.CustomDragOver += (sender, e) => OnDragOver(e);
        macrofiltersNavigator.CustomDragDrop += (sender, e) => OnDragDrop(e);

        dataPreviewsPanel.CustomDragOver += (sender, e) => OnDragOver(e);
        dataPreviewsPanel.CustomDragDrop += (sender, e) => OnDragDrop(e);

        dataPreviewsPanel.DataSourceColorProvider = dataSourceColorProvider;

        RefreshLanguageIndicator();
        RefreshUserLevelIndicator();
        RefreshMenuItemsVisibility();
        RefreshUserLevelCheckStates();
        RefreshLanguageCheckStates();

        PrepareLocalDirectories();
        InitExecutionSection();
        PrepareControls();

        InitializeToolbox();
        PrepareContextMenus();

        Translator.RegisterTranslation(this);

        SetSplashText(Translator.Tr("Application initialization..."));

        FiltersLibraryLoader.SetLoadedLibraryCacheDirectory(AVSSettings.LoadedDirectory);

        projectFileManager = new ProjectFileManager(ProjectFileChanged, ProjectFileNameRenamed);

        SetSplashText(Translator.Tr("Loading editors..."));

        DataHandlerManager.Instance.AssemblyLoadFailed += (message) =>
          {
            Log.Instance.WriteMessage(LogLevel.Warning, message);
          };

        // The plug-ins, designers and data views are built into the studio's assembly.
        DataHandlerManager.Instance.TryLoadFromAssembly(typeof(DataHandlerManager).Assembly);

        SetSplashText(Translator.Tr("Loading repositories..."));

        NativeFiltersRepository.InitRepository();
        // Local User Filters Manager should be created AFTER all global repositories are init
        // because of dependency to NativeFiltersRepository.Instance.GetUserFiltersRepositoryById()
        localUserFiltersManager = new LocalUserFiltersManager(this, ReloadCurrentProgram);

        projectExplorer.projectExplorerTree.LocalUserFiltersManager = localUserFiltersManager;

        localUserFiltersManager.UserFiltersLibraryLoaded += NativeFiltersRepository_UserFiltersLibraryLoaded;
        localUserFiltersManager.UserFiltersLibraryUnloaded += NativeFiltersRepository_UserFiltersLibraryUnloaded;
        localUserFiltersManager.UserFiltersLibraryLoadingFailed += NativeFiltersRepository_UserFiltersLibraryLoadingFailed;
        localUserFiltersManager.UserFiltersLibraryPropertiesChanged += NativeFiltersRepository_UserFiltersLibraryPropertiesChanged;
        localUserFiltersManager.UserFiltersLibraryChanged += userFiltersManager_UserFiltersLibraryChanged;
        localUserFiltersManager.UserFiltersLibraryPathChanged += userFiltersManager_UserFiltersLibraryPathChanged;
        localUserFiltersManager.LocalUserFiltersRepositoryModified += localUserFiltersManager_LocalUserFiltersRepositoryModified;

        // Global repositories load after the local user-filters manager and its events are wired,
        // so load events raised here are handled.
        ReloadGlobalRepo();

        NativeFiltersRepository.Instance.GetPossiblePortTypes(true, AssemblyVersion.IsTrunk);

        PrepareWatchers();

        PrepareDataViews();

        UserControlsLoader.AddSourceDir(Application.StartupPath, true);
        UserControlsLoader.AddSourceDir(AVSSettings.LocalDirectory, true);
        UserControlsLoader.AddPredefinedLibrary(typeof(HMI.ShapeDesigners.HmiControlsProvider).Assembly.Location);

        SetSplashText(Translator.Tr("Loading hint image resources..."));
        ToolTipRenderer.RegisterResources<Resources.ProgramEditor>();

        SetSplashText(Translator.Tr("Loading hints..."));
        LoadHints();

        SetSplashText(Translator.Tr("Reading previous settings..."));
        ApplySettings();

        PrepareMainWindow();
        PrepareForms();

        projectExplorer.projectExplorerTree.ProblemVisualizer = this;
        projectExplorer.projectExplorerTree.ProgramChangeMonitor = this;

        if (AVSSettings.Instance.Options.CheckDefaultProgram)
        {
          CheckFileAssociation(false);
        }

        // The window is maximized only after settings are applied, so it always opens maximized.
        WindowState = FormWindowState.Maximized;

        Logger.Instance.WriteMessage(LogLevel.Info,
          string.Format(Translator.Tr("WelreVio {0}({1}) is up and running."),
            Application.ProductVersion,
            PlatformInfo.IsWow64_32bitProcess() || !PlatformInfo.Is64BitOperatingSystem ? "x86" : "x64"));

        // Any error logged during startup opens the console so the user sees it.
        if (!string.IsNullOrEmpty(Logger.Instance.GetFirstError(DateTime.MinValue)))
        {
          if (!consoleWindow.IsOpen)
            consoleWindow.Open();

          consoleWindow.ShowConsoleWindow();
        }

        initialTheme = AVSSettings.Instance.Theme;

        Activated += MainWindow_Activated;
        Deactivate += MainWindow_Deactivate;
      }
      catch (LicenseException ex)
      {
        // The splash is torn down before rethrowing, so a failed start does not leave it on
        // screen. Both paths log the error and rethrow.
        DeinitializeSplash();
        Logger.Instance.WriteMessage(LogLevel.Error, Translator.Tr("Application starting") + ": " + ex.Message);
        throw;
      }
      catch (Exception ex)
      {
        DeinitializeSplash();
        Logger.Instance.WriteMessage(LogLevel.Error, "Application starting: " + ex.Message);
        throw;
      }
    }

    void Columns_ColumnRemoving(object sender, GridColumnEventArgs e)
    {
      // Handlers are matched by the same column tests as in Columns_ColumnAdded. This keeps the
      // attach and detach calls paired and stops a removed column from keeping its handlers.
      if (e.Column is CategoryColumn)
      {
        e.Column.RowPaint -= ResultsGrid_RowPaint;
      }
      else if (e.Column.Name == "Type" && e.Column is GridTextColumn)
      {
        ((GridTextColumn)e.Column).ValueRequested -= TypeColumn_ValueRequested;
      }
      else if (e.Column is GridCheckBoxColumn)
      {
        ((GridCheckBoxColumn)e.Column).ValueChanging -= CheckBoxColumn_ValueChanging;
      }
    }

    void Columns_ColumnAdded(object sender, GridColumnEventArgs e)
    {
      if (e.Column is CategoryColumn)
      {
        e.Column.RowPaint += ResultsGrid_RowPaint;
      }
      else if (e.Column.Name == "Type" && e.Column is GridTextColumn)
      {
        ((GridTextColumn)e.Column).ValueRequested += TypeColumn_ValueRequested;
      }
      else if (e.Column is GridCheckBoxColumn)
      {
        ((GridCheckBoxColumn)e.Column).ValueChanging += CheckBoxColumn_ValueChanging;
      }
    }

    void CheckBoxColumn_ValueChanging(object sender, CancelEventArgs e)
    {
      // A checkbox change is cancelled when the running program refuses to stop.
      e.Cancel = !RequestProgramStop();
    }

    void TypeColumn_ValueRequested(object sender, ColumnValueEventArgs<string> e)
    {
      GridObjectRow row = e.Row as GridObjectRow;

      if (row != null)
      {
        PortObserver result = row.RowDescription.Observer as PortObserver;

        if (result != null)
        {
          // instance type could be evaluated
          FilterInstanceOutput port = result.Port as FilterInstanceOutput;

          // Only filters in a valid, non-normal instance mode get a rebuilt type name. In every
          // other case e.Value is left untouched, so the column shows its default value.
          if (port != null && port.ParentFilter.InstanceMode.IsValid && !port.ParentFilter.InstanceMode.IsNormal)
          {
            // data source did not provide instance type and filter is in special mode,
            // correct instance type is created by adding additional data type pattern segments at the end
            // for parallel modes as "(Array, ...)", ignored by other modes
            DataTypePattern pattern = port.ParentFilter.InstanceMode.ToDataTypePattern();

            PinDataType dataType = new PinDataType(row.DataTypeName);

            // The trailing mode pattern is shown apart in parentheses after the core name and the
            // rest of the modifiers. When the row type does not end with that pattern, the raw
            // type name is shown as it is.
            if (dataType.CoreModifierPattern.EndsWith(pattern))
            {
              e.Value = string.Format("{0}{1}({2})", dataType.GetCoreTypeName(), dataType.CoreModifierPattern.TrimEnd(pattern), pattern);
            }
            else
            {
              e.Value = row.DataTypeName;
            }
          }
        }
      }
    }

    /// <summary>
    /// Paints a data-source marker for port rows whose port carries a label. Empty rows,
    /// array-element rows and rows whose observer is not a PortObserver are left to the default
    /// painting.
    /// </summary>
    void ResultsGrid_RowPaint(object sender, CellPaintEventArgs e)
    {
      if (!e.Row.RowDescription.IsEmpty && !e.Row.RowDescription.IsArrayElement && e.Row.RowDescription.Observer is PortObserver)
      {
        Port port = null;

        // first element is an observer name, we cannot search for it - only from the second element
        PropertyPath portPath = e.Row.RowDescription.Path;

        // An empty path means the row is the observed port itself. A non-empty path points at a
        // nested item that has to be resolved to its own port.
        if (portPath.IsEmpty)
        {
          // we are processing a port
          port = ((PortObserver)e.Row.RowDescription.Observer).Port;
        }
        else
        {
          Port observerPort = ((PortObserver)e.Row.RowDescription.Observer).Port;

          if (observerPort is FilterInstanceOutput)
          {
            FilterInstance filterInstance = ((FilterInstanceOutput)observerPort).ParentFilter;

            portPath = e.Row.RowDescription.Path;
            // The first path segment is the observer name, not an output name, so it is dropped
            // before the lookup by path.
            portPath = portPath.TrimStart(1);

            port = filterInstance.FindOutput(portPath.ToString());
          }
          else if (observerPort is MacrofilterVariantInput)
          {
            // Macrofilter inputs are matched by the first path segment against the start-port
            // names. When nothing matches, port stays null and nothing is painted.
            port = (from mfp in ((MacrofilterVariantInput)observerPort).ParentMacro.StartPortProperties
                    where mfp.Port.Name == portPath.Elements.First().PropertyName
                    select mfp).FirstOrDefault()
              ?.Port;
          }
          else if (observerPort is RegisterVariantStartPort)
          {
            port = (from mfp in ((RegisterVariantStartPort)observerPort).ParentMacro.StartPortProperties
                    where mfp.Port.Name == portPath.Elements.First().PropertyName
                    select mfp).FirstOrDefault()
              ?.Port;
          }
        }

        if (port != null)
        {
          ILabelablePort labeledPort;

          if (DataSourceHelper.HasLabel(port, out labeledPort))
          {
            // Hidden observers get a fainter fill (alpha 50 against 120) and silver text, so
            // hidden ports stay visibly dimmed.
            Color portTransparentColor = Color.FromArgb(((PortObserver)e.Row.RowDescription.Observer).IsHidden ? 50 : 120, dataSourceColorProvider.GetLabelColor(labeledPort));
            Color textColor = ((PortObserver)e.Row.RowDescription.Observer).IsHidden ? Color.Silver : Color.Black;

            Rectangle bounds = e.CellRectangle;

            // With labels on, a top-level port row draws the label in place of the port name and
            // stops the default painting. Nested rows fall through to the small icon drawn after
            // the name.
            if (AVSSettings.Instance.Options.ResultsSettings.UseLabels)
            {
              portPath = e.Row.RowDescription.Path;

              if (portPath.IsEmpty)
              {
                var column = sender as CategoryColumn;

                // expansion box should be written before port icon and before offset corresponding to port indentation
                if (column != null)
                {
                  // Because e.Handled is set below, the grid skips its own painting of this cell.
                  // The expansion box therefore has to be drawn here, before the padding offset is
                  // applied.
                  column.PaintExpansionBox(e, e.Row);

                  bounds.X += column.GetRowPadding(e.Row).Left;
                }

                bounds.Size = TextRenderer.MeasureText(e.Graphics, labeledPort.DataSourceLabel, e.Row.ParentGrid.Font);

                // The label box is centred vertically in the cell and placed 20 scaled pixels
                // after the padding to leave room for the port icon. Inflate(1, 2) adds a margin,
                // so the box grows by 2 in width and 4 in height.
                bounds.Y = e.CellRectangle.Top + (e.CellRectangle.Height - bounds.Height) / 2;
                bounds.X = bounds.X + 20.Rescale();
                bounds.Inflate(1, 2);

                PortPainter.PaintPortDataSource(port, bounds, portTransparentColor, e.Row.ParentGrid.Font, e, null, false, textColor);
                e.Handled = true;

                return;
              }
            }

            CategoryColumn categoryColumn = sender as CategoryColumn;
            // when we do not paint a name we simulate the expansion box width at the beginning
            // and an indentation related to a port level
            if (categoryColumn != null)
              bounds.X += categoryColumn.GetRowPadding(e.Row).Left;

            // rescaled 10
            bounds.Width = 10.Rescale();
            bounds.Height = 10.Rescale();

            // The icon goes 20 scaled pixels after the measured row name. For example, a 60 px
            // name at 100% scaling puts it 80 px past the padding.
            bounds.X = bounds.X + TextRenderer.MeasureText(e.Graphics, e.Row.RowDescription.Name, e.Row.ParentGrid.Font).Width + 20.Rescale();
            bounds.Y = e.CellRectangle.Top + (e.CellRectangle.Height - bounds.Height) / 2;
            PortPainter.PaintDataSourceIcon(labeledPort, bounds, e.Graphics, Color.FromArgb((port is IHideablePort && ((IHideablePort)port).IsHidden) ? 75 : 255, dataSourceColorProvider.GetLabelColor(labeledPort)));

            // Only the icon is drawn here; leaving Handled false lets the grid still paint the row
            // name.
            e.Handled = false;
          }
        }
      }
    }

    void ResultsGrid_CellTipText(object sender, GridCellTipTextEventArgs e)
    {
      if (!e.Cell.IsEmpty && e.Cell.Column is CategoryColumn)
      {
        GridObjectRow row = e.Cell.Row as GridObjectRow;

        if (row != null)
        {
          PortObserver po = row.RowDescription.Observer as PortObserver;

          if (!ReferenceEquals(po, null))
          {
            e.ToolTipText = po.Port.ShortLocationDescription;
          }
        }
      }
    }

    /// <summary>
    /// Builds the rich tooltip for a name cell. A top-level port row gets the full port document, a
    /// nested row gets its icon, its type and its path, and anything else gets null.
    /// </summary>
    ToolTipDocument GetResultsGridCellTipDocument(GridCell cell)
    {
      if (cell.Column is CategoryColumn)
      {
        GridObjectRow row = cell.Row as GridObjectRow;

        if (row != null)
        {
          PortObserver po = row.RowDescription.Observer as PortObserver;

          if (!ReferenceEquals(po, null))
          {
            if (row.RowDescription.Path.IsEmpty)
            {
              ToolTipDocumentFactory.PortDocumentParts format = ToolTipDocumentFactory.PreviewPortDocumentFormat;

              // With labels off, the tooltip leaves out the labels as well, so it matches what the
              // grid shows.
              if (!AVSSettings.Instance.Options.ResultsSettings.UseLabels)
                format &= ~ToolTipDocumentFactory.PortDocumentParts.DataSourceLabel;

              return ToolTipDocumentFactory.CreatePortDocument(po.Port, format);
            }

            if (!string.IsNullOrEmpty(row.DataTypeName))
            {
              try
              {
                PinDataType dataType = new PinDataType(row.DataTypeName);
                PropertyPath path = row.RowDescription.Path;

                // A path prefixed with the port location repeats what the icon already shows, so
                // that first segment is removed.
                if (path.ToString().StartsWith(po.Port.ShortLocationDescription))
                  path = path.TrimStart(1);

                return new ToolTipDocument()
                  .AddPortIcon(po.Port)
                  .AddText(" ", FontStyle.Regular)
                  .AddTypeName(dataType)
                  .AddText(" ", FontStyle.Regular)
                  .AddText(string.Format("{0}", path), FontStyle.Regular);
              }
              catch
              {
              }
            }
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Allows a tooltip window only while the pointer is over the painted name or label of a port
    /// row, not anywhere in the cell.
    /// </summary>
    void ResultsGrid_CellTipSupportRequested(object sender, GridCellTipSupportRequestedEventArgs e)
    {
      if (e.Cell.IsEmpty)
      {
        e.Support = GridCellTipSupport.None;
      }
      else
      {
        CategoryColumn column = e.Cell.Column as CategoryColumn;

        if (column != null)
        {
          GridObjectRow row = e.Cell.Row as GridObjectRow;

          if (row != null)
          {
            PortObserver result = row.RowDescription.Observer as PortObserver;

            if (result != null)
            {
              var bounds = e.Cell.GetBounds();

              // rescaled 20
              bounds.X += column.GetRowPadding(e.Cell.Row).Left + 20.Rescale();

              // the observer is returned when location is on header row
              bounds.Y += column.ParentGrid.HeadersRow.Bounds.Height;

              bool boundsMeasured = false;

              if (AVSSettings.Instance.Options.ResultsSettings.UseLabels)
              {
                // measure text of port name or data source
                PropertyPath portPath = e.Cell.Row.RowDescription.Path;

                ILabelablePort labeledPort;
                // Only a top-level port whose label source has a label is measured by its label
                // text, matching what ResultsGrid_RowPaint draws. Every other row is measured by
                // its name.
                if (portPath.IsEmpty && DataSourceHelper.TryGetLabelSource(result.Port, out labeledPort) && labeledPort.HasLabel)
                {
                  var textSize = TextRenderer.MeasureText(labeledPort.DataSourceLabel, e.Cell.Row.ParentGrid.Font);

                  bounds.Y = bounds.Top + (bounds.Height - textSize.Height) / 2;
                  bounds.Size = textSize;
                  bounds.Inflate(1, 2);

                  boundsMeasured = true;
                }
              }

              if (!boundsMeasured)
              {
                // rescaled 15
                var sz = TextRenderer.MeasureText(e.Cell.Row.RowDescription.Name, e.Cell.Row.ParentGrid.Font);
                // The extra 15 scaled pixels widen the hit area past the measured name, to cover
                // the icon drawn after it.
                sz.Width += 15.Rescale();

                bounds.Y = bounds.Top + (bounds.Height - sz.Height) / 2;
                bounds.Size = sz;
              }

              if (bounds.Contains(e.Location))
              {
                e.Support = GridCellTipSupport.Graphic;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The tag pictures of the cell's port; nothing for a row that observes no port.
    /// </summary>
    IEnumerable<KeyValuePair<string, ToolTipRenderer.DrawImageSpan>> GetResultsCellTipResources(GridCell cell)
    {
      var observer = cell.Row.RowDescription.Observer as PortObserver;

      if (observer != null)
      {
        foreach (var pair in ToolTipRenderer.GetTagResources(observer.Port, dataSourceColorProvider, true))
          yield return pair;
      }
    }

    void ResultsGrid_CellTipPopup(object sender, GridCellTipPopupEventArgs e)
    {
      // Defaults to an empty size, so no popup appears when there is no document.
      e.ToolTipSize = Size.Empty;

      if (!e.Cell.IsEmpty)
      {
        var document = GetResultsGridCellTipDocument(e.Cell);

        if (document != null)
        {
          // A screen graphics object from a null HWND is used only to measure text; it is disposed
          // right after.
          using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
          {
            e.ToolTipSize = ToolTipRenderer.Measure(graphics, document, TallaRo.Controls.Drawing.EditorFonts.ToolTip, int.MaxValue, true, GetResultsCellTipResources(e.Cell).ToArray());
          }
        }
      }
    }

    void ResultsGrid_CellTipDraw(object sender, GridCellTipDrawEventArgs e)
    {
      if (!e.Cell.IsEmpty)
      {
        var document = GetResultsGridCellTipDocument(e.Cell);

        if (document != null)
        {
          // The document and its resources are built again here instead of cached, so they have to
          // yield the same result as in ResultsGrid_CellTipPopup or the drawing will not fit the
          // measured size.
          ToolTipRenderer.DrawDocument(e.DrawToolTipEventArgs, document, GetResultsCellTipResources(e.Cell).ToArray());
        }
      }
    }
  }
}
