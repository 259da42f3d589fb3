/*
 * Windows Forms control that builds the program editor. A canvas fills the client area, a variant
 * controller is docked at the top, an execution margin is docked on the left, and an execution
 * progress bar starts hidden and disabled. The constructor stores its four services before
 * InitializeComponent, which passes them to the canvas. The Left and Right arrow keys switch
 * variants through the controller while the canvas has no current session.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreVio.Controls.ProgramEditor
{
	using TallaRo.Controls;
	using WelreVio.Execution;

	public class ProgramEditor : Control
	{
		private readonly IProgramSelectionService selectionService;
		private readonly IProgramHighlightService highlightService;
		private readonly IProgramRunner programRunner;
		private readonly DataSourceColorProvider dataSourceColorProvider;

		public ProgramCanvas Canvas { get; private set; }
		public VariantController VariantController { get; private set; }
		public ExecutionMargin ExecutionMargin { get; private set; }

		private IContainer components = null;
		private ExecutionProgressBar ExecutionAnimator { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool ShowExecutionAnimator
		{
			get { return ExecutionAnimator.Visible; }
			set { ExecutionAnimator.Visible = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool AnimateExecution { get { return ExecutionAnimator.Enabled; } set { ExecutionAnimator.Enabled = value; } }

		/// <summary>
		/// Creates default selection and highlight services and a colour provider, with a null
		/// program runner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ProgramEditor() : this(new SelectionService(), new HighlightService(), null, new DataSourceColorProvider())
		{
		}

		public ProgramEditor(IProgramSelectionService selectionService, IProgramHighlightService highlightService,
			IProgramRunner programRunner, DataSourceColorProvider dataSourceColorProvider)
		{
			this.selectionService = selectionService;
			this.highlightService = highlightService;
			this.programRunner = programRunner;
			this.dataSourceColorProvider = dataSourceColorProvider;
			
			InitializeComponent();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// The controller is four times the font size high, scaled for DPI; a 9-point font
			// gives 36 before scaling. The animator is a strip 5 high across the top.
			VariantController.Height = (int)HighDPIHelper.Rescale(Font.Size * 4);
			ExecutionAnimator.SetBounds(0, 0, Width, HighDPIHelper.Rescale(5));
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Left:
				{
					// While a session is active, the key goes on to the base handling.
					if (Canvas.CurrentSession == null)
					{
						VariantController.PerformLeftClick();
						return true;
					}
					break;
				}
				case Keys.Right:
				{
					if (Canvas.CurrentSession == null)
					{
						VariantController.PerformRightClick();
						return true;
					}
					break;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// In Windows Forms, controls added later dock first. So the variant controller takes the
		/// top and the margin the left before the canvas fills the rest; the animator is not docked
		/// and is placed by OnLayout.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();

			Canvas = new ProgramCanvas(selectionService, highlightService, programRunner, dataSourceColorProvider);
			VariantController = new VariantController(Canvas);
			this.ExecutionAnimator = new ExecutionProgressBar();
			this.ExecutionMargin = new ExecutionMargin(Canvas);
			this.SuspendLayout();

			this.Canvas.Dock = DockStyle.Fill;
			this.Canvas.Padding = new Padding(10);

			this.ExecutionMargin.Dock = DockStyle.Left;

			this.VariantController.Dock = DockStyle.Top;

			this.ExecutionAnimator.Enabled = false;
			this.ExecutionAnimator.Visible = false;

			this.Controls.Add(this.ExecutionAnimator);
			this.Controls.Add(this.Canvas);
			this.Controls.Add(this.ExecutionMargin);
			this.Controls.Add(this.VariantController);

			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
