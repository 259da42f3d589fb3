/*
 * Records a manually assembled data preview so it can be saved, reloaded, pruned and rebuilt. What
 * it keeps is the view type, the comment, each previewed port with its flags, and the view's state
 * as an XML string. The constructor captures these from a live view. CreateDocument replays them
 * into a new document obtained from the panel, and SaveToXml and LoadFromXml write and read them
 * as a "View" element. The Removed methods drop ports as program parts disappear. The menu classes
 * form a tree of commands, and DocumentToolStripMenuItem converts that tree into WinForms items
 * that call each command's OnClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TallaRo;
using WelreVio.Data;
using WelreVio.Program;
using ZENLEVIO.Common;

namespace WelreVio {
  class ManualDataPreviewDocumentDescriptor : IDataPreviewDocumentDescriptor {
    #region Internal types

    private struct PortItem {
      public InstancedPort Port;
      public PortViewFlags Flags;
    }

    #endregion

    #region Private fields

    private readonly List<PortItem> ports = new List<PortItem>();
    private Type previewType;
    private string comment = string.Empty;
    /// <summary>
    /// The view state is kept as inner XML text rather than as a node, so it does not depend on any
    /// XmlDocument. It stays null when the view saved nothing.
    /// </summary>
    private string viewStateXml;

    #endregion

    #region Constructors

    public ManualDataPreviewDocumentDescriptor() {
    }

    /// <summary>
    /// A null view leaves an empty descriptor. The temporary XmlDocument only serves to create the
    /// element that SaveViewState fills.
    /// </summary>
    public ManualDataPreviewDocumentDescriptor(IDataView view) {
      if (view == null)
        return;
      previewType = view.GetType();
      comment = view.Comment;
      foreach (var port in view.Ports)
        ports.Add(new PortItem { Port = port, Flags = view.GetPortFlags(port) });
      var document = new XmlDocument();
      var viewState = document.CreateElement("ViewState");
      view.SaveViewState(viewState);
      if (!viewState.IsEmpty)
        viewStateXml = viewState.InnerXml;
    }

    #endregion

    #region Private methods
    /// <summary>
    /// Ports whose original is a VariantStartPort match on the parent macro. All other ports match
    /// on their own parent variant. Entries with a null port are never removed.
    /// </summary>
    private bool RemovePortsOfVariants(PortItem portItem, MacrofilterVariant variant) {
      if (portItem.Port == null)
        return false;
      if (portItem.Port.OriginalPort is VariantStartPort)
        return (portItem.Port.ParentMacro == variant.ParentMacro);
      return (portItem.Port.ParentMacroVariant == variant);
    }

    #endregion

    #region IDataPreviewDocumentDescriptor implementation

    public void MacrofilterVariantRemoved(MacrofilterVariant variant) {
      ports.RemoveAll((PortItem p) => {
        return RemovePortsOfVariants(p, variant);
      });
    }

    /// <summary>
    /// Entries with a null port survive this removal and the port removal below.
    /// </summary>
    public void MacrofilterInstanceRemoved(MacrofilterInstance instance) {
      ports.RemoveAll(p => (p.Port != null && p.Port.ParentInstance == instance));
    }

    public void PortRemoved(Port port) {
      ports.RemoveAll(p => (p.Port != null && p.Port.OriginalPort == port));
    }

    public bool ContainsPort(Port port) {
      foreach (var p in ports)
        if (p.Port != null && p.Port.OriginalPort == port)
          return true;
      return false;
    }

    /// <summary>
    /// Ports are appended in up to two passes. The first pass uses the saved view type. If the
    /// document is still empty and a type had been saved, the second pass passes null so the
    /// document chooses the view type. Ports in a locked module inside a macro are skipped in both
    /// passes. Flags are applied only after a successful append to an existing view.
    /// </summary>
    public BasePreviewDocument CreateDocument(DataPreviewsPanel parentPanel) {
      var doc = parentPanel.CreateManualDataPreviewDocument();
      doc.SetComment(comment);
      if (ports.Count > 0) {
        // try to create a view for each port separately
        foreach (var p in ports)
          if (p.Port == null || p.Port.ParentMacro == null || !p.Port.ParentModule.IsLocked) {
            if (doc.AppendPortToView(p.Port, previewType))
              if (doc.View != null)
                doc.View.SetPortFlags(p.Port, p.Flags);
          }
        // view could not be created or created view does not match current value type
        // try to create view

       
        if (doc.IsEmpty && previewType != null) {
          foreach (var p in ports)
            if (p.Port == null || p.Port.ParentMacro == null || !p.Port.ParentModule.IsLocked) {
              if (doc.AppendPortToView(p.Port, null))
                if (doc.View != null)
                  doc.View.SetPortFlags(p.Port, p.Flags);
            }
        }
      }
      // Saved state is restored only into a view of exactly the saved type, so it is never loaded
      // into a different view class.
      if (!string.IsNullOrEmpty(viewStateXml) && doc.View != null && doc.View.GetType() == previewType) {
        var viewDocument = new XmlDocument();
        var viewStateNode = viewDocument.CreateElement("ViewState");
        viewStateNode.InnerXml = viewStateXml;
        doc.View.LoadViewState(viewStateNode);
      }
      return doc;
    }

    /// <summary>
    /// The Type attribute holds only the short type name and is written only when there are ports.
    /// Ports for which SaveInstancedPortToXml returns null are left out of the element.
    /// </summary>
    public XmlElement SaveToXml(XmlDocument parentDocument) {
      var viewNode = parentDocument.CreateElement("View");
      if (previewType != null && ports.Count > 0)
        viewNode.SetAttribute("Type", previewType.Name);
      if (!string.IsNullOrEmpty(comment))
        viewNode.SetAttribute("Comment", comment);

      foreach (var port in ports) {
        var portNode = DataPreviewSaveHelper.SaveInstancedPortToXml(parentDocument, port.Port);
        if (portNode != null) {
          DataPreviewSaveHelper.SavePreviewFlagsToXml(portNode, port.Flags);
          viewNode.AppendChild(portNode);
        }
      }

      // After the port nodes are written, instance ids are updated on the program of the first
      // non-null port. Nothing is updated if every port is null.
      var firstInstance = ports
        .Select(p => p.Port)
        .FirstOrDefault(p => p != null);
      if (firstInstance != null) {
        var programModel = firstInstance.ParentProgram;
        if (programModel != null) {
          programModel.UpdateMacrofilterInstancesId();
        }
      }
      if (!string.IsNullOrEmpty(viewStateXml) && ports.Count > 0) {
        var viewState = parentDocument.CreateElement("ViewState");
        viewState.InnerXml = viewStateXml;
        if (!viewState.IsEmpty)
          viewNode.AppendChild(viewState);
      }
      return viewNode;
    }

    /// <summary>
    /// Clears the ports, type and state first, so a node missing parts never keeps earlier values.
    /// The comment becomes null when the attribute is absent. An unknown type name leaves
    /// previewType null.
    /// </summary>
    public void LoadFromXml(XmlNode node, ProgramModel program) {
      ports.Clear();
      previewType = null;
      viewStateXml = null;
      var viewTypeAttr = node.Attributes["Type"] ?? node.Attributes["type"];
      if (viewTypeAttr != null && !string.IsNullOrEmpty(viewTypeAttr.Value))
        previewType = DataHandlerManager.Instance.LoadedViewTypes.FirstOrDefault(t => t.Name == viewTypeAttr.Value);
      comment = node.Attributes["Comment"]?.Value;
      XmlElement viewStateNode = null;

      // Instance ids are updated before any port is resolved from the XML.
      program.UpdateMacrofilterInstancesId();
      foreach (XmlNode n in node) {
        if (n.NodeType != XmlNodeType.Element)
          continue;
        string elemName = n.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        // "input" and "output" are matched ignoring case, but "ViewState" must match exactly. A
        // port that fails to load is logged and skipped, and the remaining ports still load.
        if (elemName == "output" || elemName == "input") {
          var port = new PortItem();
          try {
            port.Port = DataPreviewSaveHelper.LoadInstancedPortFromXml(n, program);
            port.Flags = DataPreviewSaveHelper.LoadPreviewFlagsFromXml(n);
          }
          catch (Exception ex) {
            ZENLEVIO.Common.Log.Instance.WriteMessage(LogLevel.Error, string.Format("Failed to load port for preview: {0} Preview with data from this port has been removed.", ex.Message), null);
            continue;
          }
          ports.Add(port);
          continue;
        }
        if (n.Name == "ViewState") {
          viewStateNode = n as XmlElement;
          continue;
        }
      }
      if (viewStateNode != null && !viewStateNode.IsEmpty)
        viewStateXml = viewStateNode.InnerXml;
    }

    #endregion
  }

  class RemoveViewMenuItem : DocumentMenuItem {

    private ManualDataPreviewDocument parent;
    public RemoveViewMenuItem(ManualDataPreviewDocument parent)
      : base() {
      this.parent = parent;
      Text = Translator.Tr("Remove All Previewed Data");
    }

    public override void OnClick() {
      parent.RemoveView();
    }

  }

  class PortDocumentMenuItem : DocumentMenuItem {
    protected ManualDataPreviewDocument parent;
    protected InstancedPort port;

    public PortDocumentMenuItem(ManualDataPreviewDocument parent, InstancedPort port)
      : base() {
      this.parent = parent;
      this.port = port;
    }

    /// <summary>
    /// Splits the instance's FullDescription on "::" and puts each further level on its own line,
    /// indented two spaces per depth and marked with "▸ ". For example, "A::B::C" gives "A", "  ▸
    /// B", "    ▸ C". The port's short location is appended directly to the last line.
    /// </summary>
    protected string GenerateToolTip() {
      StringBuilder toolTip = new StringBuilder();
      if (port.ParentInstance != null) {
        var parts = port.ParentInstance.FullDescription.Split(new string[] { "::" }, StringSplitOptions.None);
        toolTip.Append(parts[0]);
        for (int i = 1; i < parts.Length; ++i) {
          toolTip.AppendLine();
          toolTip.Append(new string(' ', i * 2));
          toolTip.Append("▸ ");
          toolTip.Append(parts[i]);
        }
      }
      toolTip.Append(port.OriginalPort.ShortLocationDescription);
      return toolTip.ToString();
    }

    /// <summary>
    /// The tooltip is rebuilt on every read.
    /// </summary>
    public override string ToolTip {
      get { return GenerateToolTip(); }
    }

  }

  class RemovePreviewMenuItem : PortDocumentMenuItem {

    public RemovePreviewMenuItem(ManualDataPreviewDocument parent, InstancedPort port)
      : base(parent, port) {
      Text = port.FullLocationDescription;
    }

    public override void OnClick() {
      parent.RemoveViewsOfPort(port);
    }

  }

  class ShowPortMenuItem : PortDocumentMenuItem {

    public ShowPortMenuItem(ManualDataPreviewDocument parent, InstancedPort port)
      : base(parent, port) {
      Text = string.Format("{0} ({1})", port.FullLocationDescription, port.DataType.GetTypeName());
    }

    public override void OnClick() {
      parent.ShowSourcePort(port);
    }

  }

  class EditCommentMenuItem : DocumentMenuItem {

    private readonly ManualDataPreviewDocument parent;

    public EditCommentMenuItem(string text, ManualDataPreviewDocument parent)
      : base(text) {
      this.parent = parent;
    }

    public override void OnClick() {
      parent.EditComment();
    }
  }

  class DocumentToolStripMenuItem : System.Windows.Forms.ToolStripMenuItem {
    private DocumentMenuItem command;

    /// <summary>
    /// Text, Enabled and ToolTip are copied once here, so later changes to the command are not
    /// shown. Child items are built recursively through Create.
    /// </summary>
    private DocumentToolStripMenuItem(DocumentMenuItem command) {
      this.command = command;
      Enabled = command.Enabled;
      Text = command.Text;
      ToolTipText = command.ToolTip;
      foreach (var item in command.Items)
        DropDownItems.Add(Create(item));
    }

    /// <summary>
    /// The base call raises the Click event before the command runs.
    /// </summary>
    protected override void OnClick(EventArgs e) {
      base.OnClick(e);
      command.OnClick();
    }

    /// <summary>
    /// A command whose Text is "-" becomes a separator. Its children and OnClick are then ignored.
    /// </summary>
    public static System.Windows.Forms.ToolStripItem Create(DocumentMenuItem command) {
      if (command.Text == "-")
        return new System.Windows.Forms.ToolStripSeparator();
      return new DocumentToolStripMenuItem(command);
    }
  }

  /// <summary>
  /// Base menu command. By default it has no action and an empty tooltip, and subclasses override
  /// these.
  /// </summary>
  class DocumentMenuItem {

    /// <summary>
    /// Text stays null here, so subclasses set it themselves.
    /// </summary>
    public DocumentMenuItem() {
      Enabled = true;
    }

    public DocumentMenuItem(string text) {
      Text = text;
      Enabled = true;
    }

    public string Text {
      get;
      set;
    }

    public bool Enabled {
      get;
      set;
    }

    private List<DocumentMenuItem> items = new List<DocumentMenuItem>();
    public List<DocumentMenuItem> Items {
      get { return items; }
    }

    public virtual string ToolTip {
      get { return string.Empty; }
    }

    public virtual void OnClick() {
    }

  }
}
