/*
 * Hosts an editable text control for choosing a pin data type, with a popup suggestion list and a
 * drop-down arrow button docked on the right. PopulateTypes fills two lists: the items the popup
 * shows, and the names used to correct letter case. Each insert, and each delete except removing
 * the whole text, maps the text to a PinDataType through TryApplyCasing and FindDataType, and
 * raises TypeChanged when the result differs. The popup's event handlers supply items, icons and
 * the caret move after a choice. Enter, typed or used to pick from the popup, raises TypeAccepted.
 * Until PopulateTypes runs, both lists are empty, so casing and validity checks fail for
 * everything except unused-type lookups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TallaRo.Controls;
using WelreVio.Resources;
using ZENLEVIO.Common;

namespace WelreVio.Controls
{
	internal class TypeComboBox : AutoTextBox, IAutoCompleteOwnerControl
	{
		/// <summary>
		/// Default names passed as the common types by the three-list overload of PopulateTypes.
		/// </summary>
		private static readonly string[] CommonTypes = new[] {"Bool", "Image", "Integer", "Real", "Region", "String"};

		/// <summary>
		/// Items shown in the popup; also the first source for casing and validity checks; rebuilt
		/// by each PopulateTypes call.
		/// </summary>
		private readonly List<AutoCompleteItem> autoCompleteItems = new ();
		private readonly AutoComplete autoComplete;
		/// <summary>
		/// Filtered names used to case the root part of a name once AccessType has stripped its
		/// suffixes.
		/// </summary>
		private readonly List<string> allTypesToApplyCasing = new();

		private PinDataType currentType;
		/// <summary>
		/// Set in AutoComplete_Accepting and read in AutoComplete_Closed to tell whether the popup
		/// was accepted with Enter.
		/// </summary>
		private AutoCompleteAcceptor lastListAcceptor;

		public event EventHandler TypeChanged;
		public event EventHandler TypeAccepted;

		public bool AllowUnusedTypes { get; set; }

		public PinDataType Type
		{
			get => currentType;
			set
			{
				// Listeners are notified only when the new value differs by !=, so setting the
				// same type again is silent.
				if( currentType != value )
				{
					currentType = value;
					TypeChanged?.Invoke( this, EventArgs.Empty );
				}
			}
		}

		internal bool AllowNillableTypes { get; set; }

		public bool IsTypeValid
		{
			get
			{
				// Blank text is never valid. Any exception from casing or from building the type
				// is caught below and also gives false.
				if( String.IsNullOrWhiteSpace( Text ) )
				{
					return false;
				}

				try
				{
					if( TryApplyCasing( Text, out var cased ) )
					{
						var type = new PinDataType( cased );
						// Example: "Integer?" with "Integer" listed becomes a nillable type; it is
						// valid only when AllowNillableTypes is set, and then it is accepted even
						// when its core name is not among the items. Ranged types are always
						// rejected.
						return type.IsRanged || ( type.IsNillable && !AllowNillableTypes )
								   ? false
								   : autoCompleteItems.Any(
										 item => String.Compare( type.GetCoreTypeName(), item.Text, StringComparison.OrdinalIgnoreCase ) == 0 ) ||
									 ( AllowNillableTypes && type.IsNillable );
					}
					else if( AllowUnusedTypes )
					{
						// This path uses the raw text and the environment's full type list,
						// ignoring the populated lists and any suffixes.
						return Garmetra.Type.Env.GetTypes().Contains( Text, StringComparer.OrdinalIgnoreCase );
					}
				}
				catch
				{
				}

				return false;
			}
		}

		/// <summary>
		/// Exposes the text, popup state, item count and selected item for UI automation, and
		/// reports exactly one child, the drop-down button.
		/// </summary>
		public class TypeComboBoxAccessibleObject : Control.ControlAccessibleObject
		{
			private readonly Control.ControlAccessibleObject buttonAo;

			private TypeComboBox Combo => Owner as TypeComboBox;
			public string Text => Combo.Text;
			public bool IsOpened => Combo.autoComplete.IsOpened;
			public int ItemCount => Combo.autoComplete.Items.Count();
			public string CurrentDropDownSelection => Combo.autoComplete.SelectedItem.Text;

			public TypeComboBoxAccessibleObject( TypeComboBox owner )
				: base( owner )
			{
				// Wraps the first DropDownButton among the owner's child controls.
				buttonAo = new Control.ControlAccessibleObject( owner.Controls.OfType<DropDownButton>().FirstOrDefault() );
			}


			public override string ToString() =>
				string.Format(
					"bounds: {0}, children: {1}, items: {2}, opened: {3}, text: {4}", Bounds, GetChildCount(),
					ItemCount, IsOpened, Text );

			public override int GetChildCount() => 1;

			public override AccessibleObject GetChild( int index )
			{
				if( index == 0 )
				{
					return buttonAo;
				}

				return null;
			}
		}

		/// <summary>
		/// Draws a combo-box arrow, tracks its visual state and opens the shared popup on
		/// mouse-down.
		/// </summary>
		private class DropDownButton : Control
		{
			private readonly AutoComplete autoComplete;
			private readonly TypeComboBox combo;
			private System.Windows.Forms.VisualStyles.ComboBoxState state;
			/// <summary>
			/// Time of the last popup close, used by the 30 ms guard in OnMouseDown.
			/// </summary>
			private DateTime closeTime;

			public DropDownButton( AutoComplete autoComplete, TypeComboBox combo )
			{
				this.autoComplete = autoComplete;
				this.combo = combo;
				this.autoComplete.Closed += AutoComplete_Closed;
				BackColor = Color.White;
				Cursor = Cursors.Default;
				state = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
			}

			private void AutoComplete_Closed( object sender, ToolStripDropDownClosedEventArgs e )
			{
				// Clears the pressed look once the popup closes, however it was closed.
				closeTime = DateTime.Now;
				State = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
			}

			public System.Windows.Forms.VisualStyles.ComboBoxState State
			{
				get => state;
				set
				{
					if( state != value )
					{
						state = value;
						Invalidate();
					}
				}
			}

			/// <summary>
			/// Used only when visual styles are unavailable; the classic button has no hot look, so
			/// Hot draws as Normal.
			/// </summary>
			private ButtonState ClassicButtonState => State switch
			{
				System.Windows.Forms.VisualStyles.ComboBoxState.Pressed  => ButtonState.Pushed,
				System.Windows.Forms.VisualStyles.ComboBoxState.Disabled => ButtonState.Inactive,
				System.Windows.Forms.VisualStyles.ComboBoxState.Normal
				or System.Windows.Forms.VisualStyles.ComboBoxState.Hot   => ButtonState.Normal,
				_                                                        => ButtonState.Normal,
			};

			protected override void OnEnabledChanged( EventArgs e )
			{
				base.OnEnabledChanged( e );
				State = Enabled
							? System.Windows.Forms.VisualStyles.ComboBoxState.Normal
							: System.Windows.Forms.VisualStyles.ComboBoxState.Disabled;
			}

			protected override void OnMouseEnter( EventArgs e )
			{
				base.OnMouseEnter( e );
				if( State == System.Windows.Forms.VisualStyles.ComboBoxState.Normal )
				{
					State = System.Windows.Forms.VisualStyles.ComboBoxState.Hot;
				}
			}

			protected override void OnMouseLeave( EventArgs e )
			{
				base.OnMouseLeave( e );
				// Only Hot goes back to Normal, so leaving the button keeps a Pressed or Disabled
				// state.
				if( State == System.Windows.Forms.VisualStyles.ComboBoxState.Hot )
				{
					State = System.Windows.Forms.VisualStyles.ComboBoxState.Normal;
				}
			}

			protected override void OnPaint( PaintEventArgs e )
			{
				base.OnPaint( e );
				if( ComboBoxRenderer.IsSupported )
				{
					ComboBoxRenderer.DrawDropDownButton( e.Graphics, ClientRectangle, State );
				}
				else
				{
					ControlPaint.DrawComboButton( e.Graphics, ClientRectangle, ClassicButtonState );
				}
			}

			protected override void OnMouseDown( MouseEventArgs e )
			{
				base.OnMouseDown( e );
				// small-time hack
				// without it clicking on dropdown button when dropdown is already open cause button to open it again
				if( ( DateTime.Now - closeTime ).TotalMilliseconds > 30 )
				{
					// Example: the popup closes at time t because of this click, and the
					// mouse-down arrives at t+10 ms, so it is ignored; a click at t+500 ms reopens
					// the popup.
					State = System.Windows.Forms.VisualStyles.ComboBoxState.Pressed;
					autoComplete.Open( 0, false );
					// Preselects the item whose text matches the current text, ignoring case; with
					// no match the selection is set to null.
					var item = autoComplete.Items.Where( i => String.Equals( i.Text, combo.Text, StringComparison.OrdinalIgnoreCase ) ).FirstOrDefault();
					autoComplete.SelectedItem = item;
				}
			}
		}

		public TypeComboBox()
		{
			// AcceptOnClick lets a single click on an item accept it.
			autoComplete = new AutoComplete( this ) {AcceptOnClick = true};
			SetFont( Font );
			BorderStyle = BorderStyle.None;
			BackColor = SystemColors.Window;
			Margins[2].Width = 0;
			ExtraAscent = 3;
			ExtraDescent = 3;

			autoComplete.ItemsRequested += AutoComplete_ItemsRequested;
			autoComplete.AutoCompleteProbed += AutoComplete_AutoCompleteProbed;
			autoComplete.ImageRequested += AutoComplete_ImageRequested;
			autoComplete.Closed += AutoComplete_Closed;
			autoComplete.Accepting += AutoComplete_Accepting;

			// The button takes the right edge; its width is the system scroll-bar thumb width
			// minus one pixel.
			var toolStrip = new DropDownButton( autoComplete, this )
							{
								Dock = DockStyle.Right,
								Width = SystemInformation.HorizontalScrollBarThumbWidth - 1
							};
			Controls.Add( toolStrip );
		}

		/// <summary>
		/// Picks the popup icon from the kind of the core type's root type. Items without a
		/// PinDataType, and other kinds, get no icon.
		/// </summary>
		private Image AutoComplete_ImageRequested( AutoCompleteItem arg )
		{
			if( arg.Object is PinDataType type )
			{
				switch( type.GetCoreType().ToGarmetraType().GetRootType().Kind )
				{
					case Garmetra.TypeKind.ENUM:
						return WelreVio.Resources.ProgramEditor.intellisense_enum;

					case Garmetra.TypeKind.BOOL:
					case Garmetra.TypeKind.INT:
					case Garmetra.TypeKind.FLOAT:
					case Garmetra.TypeKind.STRING:
					case Garmetra.TypeKind.BLOB:
					case Garmetra.TypeKind.UNION:
						return WelreVio.Resources.ProgramEditor.intellisense_member;

					case Garmetra.TypeKind.STRUCT:
					case Garmetra.TypeKind.LIST:
						return WelreVio.Resources.ProgramEditor.intellisense_constructor;
				}
			}

			return null;
		}


		private void AutoComplete_Accepting( object sender, AutoCompleteAcceptingEventArgs e )
		{
			// Accepting closes the popup; the acceptor is kept for the Closed handler.
			e.AcceptBehavior = AutoCompleteAcceptHandler.Close;
			lastListAcceptor = e.Acceptor;
		}

		private void OnTypeAccepted()
		{
			TypeAccepted?.Invoke( this, EventArgs.Empty );
		}

		/// <summary>
		/// After a completed choice by click or Enter, the caret moves to the end of the text. Only
		/// a keyboard close with Enter raises TypeAccepted; a click does not.
		/// </summary>
		private void AutoComplete_Closed( object sender, ToolStripDropDownClosedEventArgs e )
		{
			if( autoComplete.IsSelectionComplete )
			{
				if( ( e.CloseReason == ToolStripDropDownCloseReason.ItemClicked ) ||
					( e.CloseReason == ToolStripDropDownCloseReason.Keyboard && lastListAcceptor == AutoCompleteAcceptor.Enter ) )
				{
					SetEmptySelection( TextLength );
				}
			}

			if( e.CloseReason == ToolStripDropDownCloseReason.Keyboard && lastListAcceptor == AutoCompleteAcceptor.Enter )
			{
				OnTypeAccepted();
			}

			Invalidate();
		}

		private void AutoComplete_AutoCompleteProbed( object sender, AutoCompleteProbeEventArgs e )
		{
			// The text up to and including Position; empty when Position is 0 or at or past the
			// end. Example: "Int?" at Position 3 gives "Int?", so completion starts at index 4,
			// after the '?'.
			var cropText = e.Position > 0 && e.Position < e.Text.Length ? e.Text.Substring( 0, e.Position + 1 ) : String.Empty;
			if( cropText.Contains( '?' ) || cropText.Contains( '*' ) )
			{
				e.StartIndex = cropText.LastIndexOfAny( new[] {'?', '*'} ) + 1;
				e.Type = AutoCompleteActivatorType.Activator;
			}
			else
			{
				e.StartIndex = 0;
				e.Type = AutoCompleteActivatorType.Activator;
			}
		}

		private void AutoComplete_ItemsRequested( object sender, AutoCompleteItemsRequestEventArgs e )
		{
			var cropText = e.Position > 0 && e.Position < e.Text.Length ? e.Text.Substring( 0, e.Position + 1 ) : String.Empty;
			if( cropText.Contains( '?' ) || cropText.Contains( '*' ) )
			{
				// After a '?' or '*' suffix, the only offered completion is "Array".
				e.Items = new[] {new AutoCompleteItem( "Array" )};
			}
			else
			{
				e.Items = autoCompleteItems.ToArray();
			}
		}

		protected override void OnFontChanged( EventArgs e )
		{
			base.OnFontChanged( e );
			SetFont( Font );
		}

		protected override void OnInsert( ScintillaNET.ModificationEventArgs e )
		{
			base.OnInsert( e );
			// Each insert resolves the type again from the whole text.
			Type = FindDataType( Text, AllowUnusedTypes );
		}

		private bool acceptDeleteEvent;

		protected override void OnBeforeDelete( ScintillaNET.BeforeModificationEventArgs e )
		{
			base.OnBeforeDelete( e );
			// When the deletion covers the entire text, OnDelete skips the update, so Type keeps
			// its previous value.
			acceptDeleteEvent = e.Text != Text;
		}

		protected override void OnDelete( ScintillaNET.ModificationEventArgs e )
		{
			base.OnDelete( e );
			if( acceptDeleteEvent )
			{
				Type = FindDataType( Text, AllowUnusedTypes );
			}
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
			// The popup is disposed after the base control.
			autoComplete?.Dispose();
		}

		/// <summary>
		/// Returns null for blank text, for text that casing cannot map, and when the PinDataType
		/// constructor throws.
		/// </summary>
		private PinDataType FindDataType( string text, bool allowUnused )
		{
			if( String.IsNullOrWhiteSpace( text ) )
			{
				return null;
			}

			if( TryApplyCasing( text, out var cased ) )
			{
				try
				{
					return new PinDataType( cased );
				}
				catch
				{
					return null;
				}
			}
			else if( allowUnused )
			{
				// Found names keep the environment's own spelling, not the typed spelling.
				var foundType = Garmetra.Type.Env.GetTypes().FirstOrDefault( t => t.Equals( text, StringComparison.OrdinalIgnoreCase ) );

				if( foundType != null )
				{
					return new PinDataType( foundType );
				}
			}

			return null;
		}

		/// <summary>
		/// The HashSet drops names that match exactly, with case; the filter applies to both the
		/// casing list and the popup items. An item counts as suggested when its own name is among
		/// the recent or common names, ignoring case.
		/// </summary>
		internal void PopulateTypes(
			IEnumerable<string> recentTypes, IEnumerable<string> possibleTypes, IEnumerable<string> userTypes,
			IEnumerable<string> commonTypes, Func<string, bool> filter = null )
		{
			var allTypes = new HashSet<string>();
			allTypes.UnionWith( recentTypes );
			allTypes.UnionWith( possibleTypes );
			allTypes.UnionWith( userTypes );
			allTypes.UnionWith( commonTypes );
			allTypesToApplyCasing.Clear();
			allTypesToApplyCasing.AddRange( allTypes.Where( t => filter == null || filter( t ) ) );

			// Only recent and common names are suggested; possible and user types are listed but
			// not marked.
			var suggestedTypes = recentTypes.Concat( commonTypes ).ToList();
			autoCompleteItems.Clear();
			autoCompleteItems.AddRange(
				allTypes
				.Where( t => filter == null || filter( t ) )
				.Select(
					type =>
					{
						bool IsSuggested( string t )
						{
							return suggestedTypes.Contains( type, StringComparer.OrdinalIgnoreCase );
						}

						return new AutoCompleteItem( type, new PinDataType( type ), IsSuggested );
					} ) );
		}

		internal void PopulateTypes(
			IEnumerable<string> recentTypes, IEnumerable<string> possibleTypes, IEnumerable<string> userTypes,
			Func<string, bool> filter = null )
		{
			PopulateTypes( recentTypes, possibleTypes, userTypes, CommonTypes, filter );
		}

		protected override void OnKeyDown( KeyEventArgs e )
		{
			switch( e.KeyCode )
			{
				case Keys.Tab:
				case Keys.Escape:
				case Keys.Space:
					// Tab, Escape and Space are kept out of the text.
					e.SuppressKeyPress = true;
					break;

				case Keys.Enter:
					e.SuppressKeyPress = true;
					// Enter raises TypeAccepted here, and the base handler still runs afterwards.
					OnTypeAccepted();
					break;
			}

			base.OnKeyDown( e );
		}

		protected override void OnLeave( EventArgs e )
		{
			// Names that casing can map are rewritten in their listed spelling on leave; other
			// text stays as typed.
			if( TryApplyCasing( Text, out var cased ) )
			{
				Text = cased;
			}

			base.OnLeave( e );
		}

		protected override void OnEnter( EventArgs e )
		{
			base.OnEnter( e );
			// Selecting everything on focus lets typing replace the current type.
			SelectAll();
		}

		protected override void OnPainted( EventArgs e )
		{
			base.OnPainted( e );

			using( var g = CreateGraphics() )
			{
				if( string.IsNullOrEmpty( Text ) )
				{
					// Placeholder drawn over the empty control after the base paint.
					TextRenderer.DrawText(
						g, Translator.Tr( "Select type..." ), Font, ClientRectangle,
						SystemColors.GrayText, Color.Transparent, TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter );
				}

				var rect = ClientRectangle;
				// Height is reduced by one so the border's bottom edge stays inside the client
				// area.
				rect.Height--;

				ControlPaint.DrawVisualStyleBorder( g, rect );
			}
		}

		protected override AccessibleObject CreateAccessibilityInstance() => new TypeComboBoxAccessibleObject( this );

		/// <summary>
		/// Strips "*", "?" and "Array" suffixes in any order and repetition. Example: "intArray?*"
		/// passes through "*", then "?", then "Array", giving root "int" and tail "Array?*". The
		/// tail uses the literal suffix spelling, so "intarray" gets the tail "Array".
		/// </summary>
		private static void AccessType( string typeName, out string rootName, out string tail )
		{
			var tails = new[] {"*", "?", "Array"};

			tail = "";
			rootName = "";
			if( string.IsNullOrEmpty( typeName ) )
			{
				return;
			}

			var stillTry = true;

			while( stillTry )
			{
				stillTry = false;
				foreach( var suffix in tails )
				{
					if( typeName.EndsWith( suffix, StringComparison.OrdinalIgnoreCase ) )
					{
						tail = suffix + tail;
						typeName = typeName.Remove( typeName.Length - suffix.Length );
						stillTry = true;
					}
				}
			}

			rootName = typeName;
		}

		/// <summary>
		/// First looks for a whole-name match among the popup items, ignoring case. Otherwise it
		/// cases only the root from the casing list and appends the stripped tail: "int?" with
		/// "Int" listed gives "Int?".
		/// </summary>
		public bool TryApplyCasing(string typeName, out string casedTypeName)
		{
			casedTypeName = autoCompleteItems.Select( item => item.Text )
			                                 .Where( itemText => string.Equals( typeName, itemText, StringComparison.OrdinalIgnoreCase ) )
			                                 .FirstOrDefault();

			if (!string.IsNullOrEmpty(casedTypeName))
			{
				return true;
			}
			
			AccessType(typeName, out var rootName, out var tail );
			var casedRootName = allTypesToApplyCasing.FirstOrDefault(x => x.Equals(rootName, StringComparison.OrdinalIgnoreCase));

			if (!string.IsNullOrEmpty(casedRootName))
			{
				casedTypeName = $"{casedRootName}{tail}";
				return true;
			}

			return false;
		}
	}
}
