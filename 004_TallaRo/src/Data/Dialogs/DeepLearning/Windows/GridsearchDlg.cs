/*
 * Adapts the generic grid-search form to deep learning training parameters. The parameter type
 * comes from Mode, and the starting values come from the training config. After the base form
 * builds its columns, Init swaps some of them for drop-down columns: nullable booleans become a
 * blank/True/False choice, and each training mode gets its own NetworkType, NetworkApproach and
 * Density choices. PrepareTooltips then collects display names, descriptions, types, defaults and
 * categories from attributes on the config's property facade. It also adds fixed entries for
 * custom parameters and, when one is configured, the score columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WelreVio.GridSearch;
using System.IO;
using TallaRo.GridSearch;
using System.Threading;
using System.Reflection;
using System.ComponentModel;
using TallaRo.Controls;
using Adec = TallaRo.Data.Dialogs.DeepLearning;


namespace TallaRo.Data.Dialogs.DeepLearning.Windows
{
	/// <summary>
	/// Plain pair of a directory path and a class name, with no behaviour of its own.
	/// </summary>
	[global::System.Diagnostics.DebuggerDisplay( "{ClassName} {ClassName}" )]
	public class DirectoryClassPair
	{
		public DirectoryClassPair( string path, string className)	{
			Path = path;
			ClassName = className;
		}
		public string Path { get; set; }
		public string ClassName { get; set; }
	}

	internal class GridSearchForm_DL : GridSearchForm
	{
		/// <summary>
		/// Must be set before Init, because Init picks the parameter element type from it.
		/// </summary>
		public TrainingMode Mode { get; set; }

		/// <summary>
		/// Resolves to a DeepLearningAutomaticSearch folder under the user's Personal (Documents)
		/// folder.
		/// </summary>
		protected override string DefaultSaveDirectory {
			get {
				return Path.GetFullPath( Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ), "DeepLearningAutomaticSearch" ) );
			}
		}

		protected override string[] ColumnsVisibleByDefault {
			get {
				return new string[] { "PatchSize", "NetworkDepth", "Downsample", "FeatureSize" };
			}
		}

		/// <summary>
		/// Matches on the column Name; First throws if no column has that name.
		/// </summary>
		private DataGridViewColumn FindColumn( string name )
		{
			return parametersGrid.Columns.OfType<DataGridViewColumn>().First( c => ( ( c.Name == name ) ) );
		}

		/// <summary>
		/// ElementType and DefaultParameter are assigned before base.Init. The loop that follows
		/// finds columns by header text, so it depends on base.Init having already created one
		/// column for each property.
		/// </summary>
		public void Init( SynchronizationContext context, Adec.Config.TrainingConfig config )
		{

			ElementType = Adec.Windows.Parameters.ParametersTypeFactory.GetTypeFromMode( Mode );
			var initialParameter = (Adec.Windows.Parameters.DLBaseParameter)Activator.CreateInstance( ElementType );


			PropertyFacade dlProperties = config.GetPropertiesFacade();

			initialParameter.ImportFromFacade( dlProperties, false );

			DefaultParameter = initialParameter;


			base.Init( context );
			


			var properties = ElementType.GetProperties();
			for( int i = 0; i < properties.Length; ++i ) {
				var property = properties[ i ];
				var attr = property.GetCustomAttribute<BrowsableAttribute>( inherit: true );
				// Properties with no Browsable attribute are treated as browsable.
				if( attr == null || attr.Browsable == true ) {
					if( property.PropertyType == typeof( Boolean? ) ) {
						var gridColumn = parametersGrid.Columns.OfType<DataGridViewColumn>().First( c => c.HeaderText == property.Name );
						gridColumn.Visible = false;
						// The original column is kept but hidden, and the "#" prefix frees its
						// name for the replacement. Inserting at its index moves the hidden column
						// one place to the right.
						gridColumn.Name = "#" + gridColumn.Name;

						var newColumn = new DataGridViewComboBoxColumn();
						// Display names map to the three states of a nullable boolean; the blank
						// entry stands for null.
						newColumn.DataSource = new List<object> {
							new { Name = "", Value = (Boolean?)null},
							new { Name = "True", Value = (Boolean?)true },
							new { Name = "False", Value = (Boolean?)false },
						};
						newColumn.DataPropertyName = property.Name;
						newColumn.HeaderText = property.Name;
						newColumn.ValueMember = "Value";
						newColumn.DisplayMember = "Name";
						newColumn.Name = property.Name;
						newColumn.Width = HighDPIHelper.Rescale( 75 );
						
						parametersGrid.Columns.Insert( gridColumn.Index, newColumn );
					}
				}
			}


			if( Mode == TrainingMode.Unsupervised ) {
				HideColumn( "NetworkType" );
				HideColumn( "NetworkApproach" );
				HideColumn( "Density" );


				// Replacements are inserted at fixed positions 1, 2 and 3, right after the first
				// column, and each list starts with an empty entry.
				var newColumn = new DataGridViewComboBoxColumn();
				newColumn.DataSource = new List<object> { "", "Global", "Local" };
				newColumn.DataPropertyName = "NetworkType";
				newColumn.HeaderText = "NetworkType";
				newColumn.Name = "NetworkType";
				newColumn.Width = HighDPIHelper.Rescale( 75 );
				parametersGrid.Columns.Insert( 1, newColumn );


				newColumn = new DataGridViewComboBoxColumn();
				newColumn.DataSource = new List<object> { "", "Denoising", "Contextual", "Featurewise"};
				newColumn.DataPropertyName = "NetworkApproach";
				newColumn.HeaderText = "NetworkApproach";
				newColumn.Name = "NetworkApproach";
				newColumn.Width = HighDPIHelper.Rescale( 75 );
				parametersGrid.Columns.Insert( 2, newColumn );

				newColumn = new DataGridViewComboBoxColumn();
				newColumn.DataSource = new List<object> { "", "Low", "Medium", "High" };
				newColumn.DataPropertyName = "Density";
				newColumn.HeaderText = "Density";
				newColumn.Name = "Density";
				newColumn.Width = HighDPIHelper.Rescale( 75 );
				parametersGrid.Columns.Insert( 3, newColumn );
			}

			if( Mode == TrainingMode.Unsupervised2 ) {
				HideColumn( "Density" );
				HideColumn( "NetworkType" );

				{
					var newColumn = new DataGridViewComboBoxColumn();
					newColumn.DataSource = new List<object> { "", "Low", "Medium", "High" };
					newColumn.DataPropertyName = "Density";
					newColumn.HeaderText = "Density";
					newColumn.Name = "Density";
					newColumn.Width = HighDPIHelper.Rescale( 75 );
					parametersGrid.Columns.Insert( 1, newColumn );
				}

				{
					var newColumn = new DataGridViewComboBoxColumn();
					newColumn.DataSource = new List<object> { "", "SingleClass", "GoldenTemplate" };
					newColumn.DataPropertyName = "NetworkType";
					newColumn.HeaderText = "NetworkType";
					newColumn.Name = "NetworkType";
					newColumn.Width = HighDPIHelper.Rescale( 75 );
					parametersGrid.Columns.Insert( 2, newColumn );
				}
			}

			if( Mode == TrainingMode.Supervised ) {
				HideColumn( "NetworkType" );

				// In other builds the NetworkType column stays hidden and gets no replacement.
				if( VersionInformation.IsTrunk ) {
					var newColumn = new DataGridViewComboBoxColumn();
					newColumn.DataSource = new List<object> { "DetectFeatures1", "DetectFeatures2" };
					newColumn.DataPropertyName = "NetworkType";
					newColumn.HeaderText = "NetworkType";
					newColumn.Name = "NetworkType";
					newColumn.Width = HighDPIHelper.Rescale( 115 );
					parametersGrid.Columns.Insert( 1, newColumn );
				}
			}


			// Runs after all column swaps so the final column set is the one it sees.
			SetDefaultVisibility();


			PrepareTooltips( config, dlProperties );
		}


		/// <summary>
		/// Keys are facade property names. A property gets an entry only if it carries at least one
		/// of the six recognised attributes, and each field is filled only from the attribute that
		/// is present.
		/// </summary>
		void PrepareTooltips( Adec.Config.TrainingConfig config, PropertyFacade facade )
		{

			var tt = new Dictionary<string, FieldDescription>();
			foreach( var propInfo in facade.GetType().GetProperties() ) {
				var fd = new FieldDescription();

				Boolean found = false;

				object[] attrs = propInfo.GetCustomAttributes( true );
				var dspl = attrs.OfType<TranslatedDisplayName>().FirstOrDefault();
				if( dspl != null ) {
					fd.Name = dspl.DisplayName;
					found = true;
				}

				var desc = attrs.OfType<DescriptionAttribute>().FirstOrDefault();
				if( desc != null ) {
					fd.Description = desc.Description;
					found = true;
				}

				var type = attrs.OfType<GarmetraType>().FirstOrDefault();
				if( type != null ) {
					fd.Type = type.Definition;
					found = true;
				}

				var def = attrs.OfType<DefaultValueAttribute>().FirstOrDefault();
				if( def != null ) {
					fd.Default = def.Value.ToString();
					found = true;
				}

				var shprt = attrs.OfType<TranslatedShortDisplayName>().FirstOrDefault();
				if( shprt != null ) {
					fd.ShortName = shprt.TranslatedShortName;
					found = true;
				}

				var cateory = attrs.OfType<TranslatedPropertyCategory>().FirstOrDefault();
				if( cateory != null ) {
					fd.Category = cateory.TranslatedTitle;
					found = true;
				}

				if( found ) {
					tt[ propInfo.Name ] = fd;
				}

			}


			var customParamsFD = new FieldDescription() {
				Name = "Custom Parameters",
				ShortName = "Custom"
			};
			// Added unconditionally, so it replaces any entry found for a property named
			// CustomParameters.
			tt[ "CustomParameters" ] = customParamsFD;


			// Both score columns share one description: the score text, a blank line, then the
			// score description.
			if( !string.IsNullOrEmpty( config.AutomaticTrainingScore ) ) {
				var scoreBuilder = new StringBuilder();
				scoreBuilder.AppendLine( config.AutomaticTrainingScore );
				scoreBuilder.AppendLine();
				scoreBuilder.AppendLine( config.AutomaticTrainingScoreDescription );

				tt[ "OverallScore" ] = new FieldDescription() {
					Name = "Score (All)",
					Description = scoreBuilder.ToString(),
				};

				tt[ "TestSetScore" ] = new FieldDescription() {
					Name = "Score (Test)",
					Description = scoreBuilder.ToString(),
				};
			}



			InitTooltips( tt );
		}


		/// <summary>
		/// Throws if no column has the given name. After the rename, a later FindColumn with the
		/// same name finds the inserted replacement, not this hidden column.
		/// </summary>
		void HideColumn( string name )
		{
			var column = FindColumn( name );

			column.Visible = false;
			column.Name = "#" + column.Name;
		}
	}
}
