/*
 * Contract for a model editor window. Initialize gives it a ModelManager and its parent
 * EditModelWindow, and Activate and Deactivate toggle it. It exposes editing state such as
 * complexity level, region shape, image, parameters and post-processing. It also accepts
 * background images, progress updates, diagnostic edges and serialized parameter bytes.
 */
using System.Collections.Generic;
using WelreVio.Data;
using BravaRex;
using BravaRex.Designers;
using ZENLEVIO.Common;


namespace TallaRo.Data.Dialogs.TMEditor
{
	interface IModelEditorWindowBase
	{
		void Initialize(ModelManager modelManager, EditModelWindow parentContainer);
		ComplexityLevel ComplexityLevel { get; }
		RegionShape TemplateRegionShape { get; }
		Image Image { get; }
		Point2D? DiagnosticPoint { get; set; }
		BackgroundSelector BackgroundSelector { get; }
		ParametersManager Parameters { get; }
		PostProcessingMethod PostProcessingMethod { get; set; }

		void Activate();
		void Deactivate();
		void ClearEditingTool();
		void ClearBackgroundImages();
		BackgroundImageResource GetUsedBackgroundImage();
		void SetBackgrounds(IEnumerable<BackgroundImageResource> images, bool selectDefault);
		void UpdateProgressBarValue(int? value, string text);
		void DrawDiagnosticData(IEnumerable<Path> edges);
		void LoadParameters(byte[] data);
		void SetLargerEditorPointSnapSize(bool larger);
		void ClearHistory();
	}
}
