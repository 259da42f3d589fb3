/*
 * Shows a login form in place of its child controls until a user name and password are checked
 * against a credentials file, then swaps in the children and enables any outside controls
 * registered by access level. Two inner panels fill the client area: a private PasswordBox with
 * the form and a hidden panel that receives every child added at runtime. An unlock goes from the
 * form's button or Enter key to RequestUnlock, which loads the file, checks the password and
 * required level, and calls UnlockPanel. Locks come from Esc, Ctrl+L, the Lock property, or a
 * 1.5-second timer that compares Windows last-input time with AutoLockTimeout and checks
 * visibility. Both lock paths set the shared locked, locking and userLevel fields and then raise
 * the value-changed event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Media;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;

using GarmetraTypeAttribute = HMI.GarmetraTypeAttribute;
using ZENLEVIO.Common;
using HMI.Security;

namespace HMI.Controls
{
	[ ProvideProperty( "UserAccessLevel", typeof( Control ) ), HMITranslatedDescription( "Allows to encapsulate group of controls and protect access to them using user name and password." ), Designer( "HMI.Design.Designers.PasswordPanelDesigner, HMI.Design, Culture=neutral, PublicKeyToken=19e70c3b485211e1" ), ToolboxBitmap( typeof( PasswordPanel ), "PasswordPanel.png" ) ]
	public class PasswordPanel : Panel, ISupportInitialize, IServiceConsumer, IBooleanSourceControl, IExtenderProvider
	{
		#region Structures

		/// <summary>
		/// Layout for the Win32 GetLastInputInfo call: cbSize must hold the struct size and dwTime
		/// receives the tick count of the last input.
		/// </summary>
		[ StructLayout( LayoutKind.Sequential ) ]
		private struct LASTINPUTINFO
		{
			public uint cbSize;
			public uint dwTime;

		} // end of struct LASTINPUTINFO

		#endregion Structures

		#region Constants

		// this constant is returned, when user
		// disconnects pings to remote shared
		// resource is not possible
		private const int HRESAULT_WIN32_ERROR_REM_NOT_LIST = unchecked( ( int )0x80070033 );

		// this constant is returned when I try to access
		// a shared resource which was successfully unmounted
		// (for instance as a result of unplugging network cable)
		// after that, I am unable to reconnect to the network shared drive
		private const int HRESAULT_WIN32_ERROR_BAD_NETPATH = unchecked( ( int )0x80070035 );

		// this constant is returned when the network is so busy
		// there is not may resources to disconnect from the
		// server
		private const int HRESAULT_WIN32_ERROR_NETWORK_BUSY = unchecked( ( int )0x80070036 );

		// this constant is returned when device is either disconnected
		// or was shut down (especially in case of USB devices)
		private const int HRESAULT_WIN32_ERROR_DEV_NOT_EXIST = unchecked( ( int )0x80070037 );

		// this constant is returned when access to a given network
		// resource is denied
		private const int HRESAULT_WIN32_ERROR_NETWORK_ACCESS_DENIED = unchecked( ( int )0x80070041 );

		/// <summary>
		/// Idle seconds used when AutoLockTimeout is not set; the property clamps any value to
		/// 10..3600.
		/// </summary>
		private const int DefaultAutoLockTimeout = 90;

		#endregion Constants

		public enum PasswordFormatType
		{
			AnyCharacters,
			DigitsOnly
		}

		public delegate void UserEventHandler( object sender, UserEventArgs e );

		/// <summary>
		/// Login form that measures and centres itself by hand from font metrics, and forwards
		/// credentials to the owning PasswordPanel.
		/// </summary>
		[ VirtualKeyboardVisibility( VirtualKeyboardControlVisibility.Hidden ) ]
		private class PasswordBox : Panel
		{
			/// <summary>
			/// Owning panel, used to check credentials, to restart idle detection while the user
			/// types and to read its Locking flag.
			/// </summary>
			private PasswordPanel parent;

			/// <summary>
			/// Inner panel holding labels, text boxes and button; its size comes from
			/// UpdatePasswordUILayout and its position from UpdateBoxLayout.
			/// </summary>
			private Panel box;
			private Label lbPrompt;
			private Label lbUserName;
			private Label lbPassword;
			private TextBox txUserName;
			private TextBox txPassword;
			private Button btUnlock;

			private VirtualKeyboardService keyboardService;

			private bool hideUserName = false;
			private PasswordFormatType passwordFormat = PasswordFormatType.AnyCharacters;

			/// <summary>
			/// Width the form would have without squeezing; it is written in UpdatePasswordUILayout
			/// and not read anywhere in this class.
			/// </summary>
			private int defaultBoxWidth;
			/// <summary>
			/// While true, ChildTextChanged ignores edits so that text filled in by code neither
			/// enables the Unlock button nor restarts the idle timer.
			/// </summary>
			private bool updatingTextBox = false;

			/// <summary>
			/// Layout is worked out from font height in UpdatePasswordUILayout, so automatic child
			/// scaling is turned off here and ScaleControl is a no-op.
			/// </summary>
			protected override bool ScaleChildren
			{
				get
				{
					return false;
				}
			}

			private string defaultUserName = String.Empty;

			/// <summary>
			/// Builds the child controls, sizes them from the font and resets the form;
			/// updatingTextBox stays true until the end so text set during setup does not reach the
			/// parent's idle detection.
			/// </summary>
			public PasswordBox( PasswordPanel parent )
			{
				this.parent = parent;

				// create interface controls
				updatingTextBox = true;

				txUserName = new TextBox();
				txUserName.Multiline = false;
				txUserName.MaxLength = 120;
				txUserName.TextChanged += ChildTextChanged;
				txUserName.KeyPress += ChildKeyPress;
				txUserName.KeyUp += ChildKeyUp;
				txUserName.GotFocus += ChildShowKeyboard;
				txUserName.Click += ChildShowKeyboard;

				txPassword = new TextBox();
				txPassword.Multiline = false;
				txPassword.MaxLength = 120;
				txPassword.PasswordChar = '●';
				txPassword.TextChanged += ChildTextChanged;
				txPassword.KeyPress += ChildKeyPress;
				txPassword.KeyUp += ChildKeyUp;
				txPassword.GotFocus += ChildShowKeyboard;
				txPassword.Click += ChildShowKeyboard;

				lbUserName = new Label();
				lbUserName.UseCompatibleTextRendering = true;
				lbUserName.Text = Translator.Tr( "User Name:" );
				lbUserName.AutoSize = true;
				lbUserName.TextAlign = ContentAlignment.MiddleRight;

				lbPassword = new Label();
				lbPassword.UseCompatibleTextRendering = true;
				lbPassword.Text = Translator.Tr( "Password:" );
				lbPassword.AutoSize = true;
				lbPassword.TextAlign = ContentAlignment.MiddleRight;

				btUnlock = new Button();
				btUnlock.UseCompatibleTextRendering = true;
				btUnlock.Text = Translator.Tr( "Unlock" );
				btUnlock.Click += btUnlock_Click;

				lbUserName.TabIndex = 0;
				txUserName.TabIndex = 1;
				lbPassword.TabIndex = 2;
				txPassword.TabIndex = 3;
				btUnlock.TabIndex = 4;

				lbPrompt = new Label();
				lbPrompt.AutoSize = false;
				lbPrompt.UseCompatibleTextRendering = true;
				lbPrompt.TextAlign = ContentAlignment.BottomCenter;
				lbPrompt.Text = string.Empty;

				box = new Panel();
				box.Location = new Point( 0, 0 );
				box.SuspendLayout();
				// lbPrompt goes into box here and is then moved into this panel below, because a
				// control can have only one parent.
				box.Controls.AddRange( new Control[] { lbPrompt, lbUserName, txUserName, lbPassword, txPassword, btUnlock } );
				box.ResumeLayout( false );
				box.PerformLayout();

				lbPrompt.TabIndex = 0;
				box.TabIndex = 1;

				UpdateFonts();
				UpdatePasswordUILayout();
				UpdateBoxLayout();

				Clear();
				// Clear resets the flag to false, so it is raised again while the prompt and box
				// are added to this panel.
				updatingTextBox = true;

				// initialize
				this.AutoScroll = true;
				this.SuspendLayout();

				this.Controls.Add( lbPrompt );
				this.Controls.Add( box );

				this.ResumeLayout( false );

				updatingTextBox = false;
			}

			/// <summary>
			/// Stores the on-screen keyboard service; if the provider has none, keyboardService
			/// stays null and each keyboard call is skipped.
			/// </summary>
			public void SetHMIServiceProvider( IServiceProvider provider )
			{
				keyboardService = ( VirtualKeyboardService )( provider.GetService( typeof( VirtualKeyboardService ) ) );
			}

			public string DefaultUserName
			{
				get
				{
					return defaultUserName;
				}
				set
				{
					defaultUserName = value;
				}
			}

			/// <summary>
			/// Showing the field again fills it with the default name; either change reruns both
			/// layout passes because the password row moves up or down.
			/// </summary>
			public bool HideUserNameField
			{
				get
				{
					return hideUserName;
				}
				set
				{
					if ( hideUserName != value )
					{

						if ( !value )
						{
							txUserName.Text = defaultUserName;
						}

						hideUserName = value;

						lbUserName.Visible = txUserName.Visible = !value;

						UpdatePasswordUILayout();
						UpdateBoxLayout();
					}
				}
			}

			public PasswordFormatType PasswordFormat
			{
				get
				{
					return passwordFormat;
				}
				set
				{
					passwordFormat = value;
				}
			}

			/// <summary>
			/// Relayout happens only when the text changes, since a new prompt can wrap to a
			/// different height; a colour change alone only repaints.
			/// </summary>
			private void SetPrompt( string text, Color color )
			{
				if ( lbPrompt.ForeColor != color )
				{
					lbPrompt.ForeColor = color;
				}
				if ( lbPrompt.Text != text )
				{
					lbPrompt.Text = text;
					UpdateBoxLayout();
				}
			}

			private void SetPrompt( string text )
			{
				SetPrompt( text, this.ForeColor );
			}

			private void SetErrorPrompt( string text )
			{
				SetPrompt( text, Color.DarkRed );
			}

			/// <summary>
			/// Reads the name (the default name when the field is hidden) and the password and
			/// quietly returns if either is blank. The password box is cleared before the check so
			/// the typed password does not stay on screen. The form is disabled, shows
			/// "Checking..." and repaints at once because the file is read synchronously.
			/// LoginError messages become the prompt. The finally block always re-enables the form
			/// and resumes the keyboard. On success focus moves into the unlocked children;
			/// otherwise the focus recorded earlier is restored.
			/// </summary>
			private void RequestUnlock( bool byKeyboard )
			{
				string name, password;

				name = hideUserName ? defaultUserName : txUserName.Text;
				password = txPassword.Text;

				if ( string.IsNullOrWhiteSpace( name ) ||
					 string.IsNullOrWhiteSpace( password ) )
				{
					return;
				}

				bool success = false;
				// Active control recorded before the password box is cleared, so focus can be
				// returned to it if the login fails.
				var parentContainerControl = GetContainerControl();
				var activeControl = parentContainerControl == null ? null : parentContainerControl.ActiveControl;

				try
				{
					if ( keyboardService != null )
					{
						keyboardService.Suspend();
					}

					// reset password text box value
					txPassword.Text = String.Empty;

					// set checking password prompt
					SetPrompt( Translator.Tr( "Checking..." ) );
					Enabled = false;
					Cursor = Cursors.WaitCursor;
					// Forces a repaint now; without it the "Checking..." prompt would not appear
					// until the blocking credentials check had finished.
					Update();

					// check user login credentials
					if ( parent.RequestUnlock( name, password ) )
					{
						success = true;
						Clear();
					}
					else if ( hideUserName )
					{
						SetErrorPrompt( Translator.Tr( "Invalid password." ) );
					}
					else
					{
						SetErrorPrompt( Translator.Tr( "Invalid user name or password." ) );
					}

				} // try
				catch ( LoginError ex ) // on exception
				{
					SetErrorPrompt( Translator.Tr( "Error:" ) + " " + ex.Message );
				}
				finally
				{
					Cursor = DefaultCursor;
					Enabled = true;

					if ( keyboardService != null )
					{
						keyboardService.Resume();
					}
				} // finally

				if ( success )
				{
					// hide keyboard if it was shown this time
					if ( byKeyboard && keyboardService != null )
					{
						keyboardService.Hide();
					}

					// Focus moves to the first tab stop of the unlocked panel and then, if the
					// container tracks an active control, that control is focused explicitly.
					parent.SelectNextControl( null, true, true, true, false );

					if ( parentContainerControl != null && parentContainerControl.ActiveControl != null )
					{
						parentContainerControl.ActiveControl.Focus();
					}
				}
				else
				{
					// try to restore current focus (gets reset by setting password)
					if ( activeControl != null )
					{
						activeControl.Focus();
					}
				}
			}

			private void btUnlock_Click( object sender, EventArgs e )
			{
				RequestUnlock( false );
			}

			/// <summary>
			/// Every real edit in either field re-evaluates the Unlock button and restarts the
			/// parent's idle timer, so typing keeps the form from being reset.
			/// </summary>
			private void ChildTextChanged( object sender, EventArgs e )
			{
				if ( !updatingTextBox )
				{
					btUnlock.Enabled = !string.IsNullOrWhiteSpace( txUserName.Text ) &&
									   !string.IsNullOrWhiteSpace( txPassword.Text );

					parent.StartIdleDetection();
				}
			}

			/// <summary>
			/// Enter is swallowed here and acted on in ChildKeyUp. With DigitsOnly, the password
			/// box rejects anything outside '0'..'9' except backspace (0x08) and beeps; for example
			/// typing "a" beeps while "7" and backspace pass.
			/// </summary>
			private void ChildKeyPress( object sender, KeyPressEventArgs e )
			{
				if ( e.KeyChar == '\r' )
				{
					e.Handled = true;
					return;
				}

				if ( sender == txPassword && passwordFormat == PasswordFormatType.DigitsOnly )
				{
					if ( e.KeyChar < '0' || e.KeyChar > '9' )
					{
						if ( e.KeyChar != 0x08 )
						{
							e.Handled = true;
							SystemSounds.Beep.Play();
						}
					}
				}
			}

			/// <summary>
			/// Enter in the user name field with a name but a blank password moves focus to the
			/// password field, first wiping a whitespace-only password; any other Enter tries to
			/// unlock and marks the attempt as keyboard-driven.
			/// </summary>
			private void ChildKeyUp( object sender, KeyEventArgs e )
			{
				if ( e.KeyCode == Keys.Return )
				{
					if ( sender == txUserName &&
						 !string.IsNullOrWhiteSpace( txUserName.Text ) &&
						 string.IsNullOrWhiteSpace( txPassword.Text ) )
					{
						if ( txPassword.Text != string.Empty )
						{
							txPassword.Text = string.Empty;
						}

						txPassword.Focus();
					}
					else
					{
						RequestUnlock( true );
					}
				}
			}

			/// <summary>
			/// While the parent is in the middle of locking or unlocking, focus changes open no
			/// keyboard unless one is already shown. A DigitsOnly password field gets the numeric
			/// keyboard and every other field the alphanumeric one.
			/// </summary>
			private void ChildShowKeyboard( object sender, EventArgs e )
			{
				TextBox textBox = sender as TextBox;

				if ( textBox == null )
				{
					return;
				}

				if ( keyboardService != null )
				{
					if ( !parent.Locking || keyboardService.IsShown )
					{
						if ( textBox == txPassword &&
							 passwordFormat == PasswordFormatType.DigitsOnly )
						{
							keyboardService.Show( textBox, VirtualKeyboardType.Numeric, false );
						}
						else
						{
							keyboardService.Show( textBox, VirtualKeyboardType.Alphanumeric, false );
						}
					}
				}
			}

			/// <summary>
			/// Resets the form to the default name, an empty password and the "Locked" prompt, and
			/// disables the button; flag suppression keeps these edits away from ChildTextChanged.
			/// </summary>
			public void Clear()
			{
				updatingTextBox = true;

				try
				{
					txUserName.Text = defaultUserName;
					txPassword.Text = String.Empty;
					SetPrompt( Translator.Tr( "Locked" ) );

					btUnlock.Enabled = false;

					// Focus is moved only when the form already holds it, so a lock or reset does
					// not pull focus away from other controls.
					if ( Visible && ContainsFocus )
					{
						SetFocus();
					}
				}
				finally
				{
					updatingTextBox = false;
				}
			}

			/// <summary>
			/// The password field gets focus when the name field is hidden, or when a default name
			/// exists and the name field is filled; otherwise the name field does.
			/// </summary>
			public void SetFocus()
			{
				// try to focus the right text box
				if ( hideUserName ||
					 ( !string.IsNullOrEmpty( defaultUserName ) &&
					   !string.IsNullOrEmpty( txUserName.Text ) ) )
				{
					txPassword.Focus();
				}
				else
				{
					txUserName.Focus();
				}
			}

			/// <summary>
			/// The form is rebuilt before the base handler and repositioned after it, so centring
			/// uses the new size and the current scroll-bar state.
			/// </summary>
			protected override void OnSizeChanged( EventArgs e )
			{
				UpdatePasswordUILayout();
				base.OnSizeChanged( e );
				UpdateBoxLayout();
			}

			protected override void OnFontChanged( EventArgs e )
			{
				base.OnFontChanged( e );
				UpdateFonts();
				UpdatePasswordUILayout();
				UpdateBoxLayout();
			}

			protected override void ScaleControl( SizeF factor, BoundsSpecified specified )
			{
				// do nothing - that's OK
			}

			/// <summary>
			/// Centres the prompt and box in the visible area. Example: client width 400 and
			/// content width 243 give boxX = (400 - 243) / 2 = 78. When the content is wider or
			/// taller than the client, the position comes from the scroll position so AutoScroll
			/// can scroll it. Sizes under 2 pixels are skipped.
			/// </summary>
			private void UpdateBoxLayout()
			{
				var clientWidth = Width;
				var clientHeight = Height;

				if ( VerticalScroll.Visible )
				{
					clientWidth -= SystemInformation.VerticalScrollBarWidth;
				}

				if ( clientWidth < 2 || clientHeight < 2 )
				{
					return;
				}

				// calculate prompt text size
				var promptSize = new Size( Math.Max( 50, Math.Max( box.Width, clientWidth ) - 4 ), 0 );

				const TextFormatFlags promptFlags =
					TextFormatFlags.NoPrefix |
					TextFormatFlags.WordBreak;

				Size prompt = TextRenderer.MeasureText(
					lbPrompt.Text,
					lbPrompt.Font,
					promptSize,
					promptFlags
				);

				// make some extra room
				var promptHeight = lbPrompt.Font.Height + 4;

				prompt.Width = Math.Max( prompt.Width + 2, box.Width );
				prompt.Height += 4;

				var widthSum = Math.Max( prompt.Width, box.Width );
				// reserve some additional spacing between prompt and box
				var heightSize = promptHeight + 1 + box.Height;

				int boxX, boxY, scrollableBoxX;

				if ( clientWidth > widthSum )
				{
					scrollableBoxX = boxX = ( clientWidth - widthSum ) / 2;
				}
				else
				{
					boxX = AutoScrollPosition.X;
					scrollableBoxX = 0;
				}

				int promptY, scrollableBoxY;

				if ( clientHeight > heightSize )
				{
					scrollableBoxY = promptY = ( clientHeight - heightSize ) / 2;
				}
				else
				{
					scrollableBoxY = 0;
					promptY = AutoScrollPosition.Y;
				}

				var promptDX = ( prompt.Width - box.Width ) / 2;
				var boxDY = promptHeight + 1;

				lbPrompt.Size = prompt;
				// The prompt's top is promptY - prompt.Height + promptHeight, so a wrapped prompt
				// grows upward. Example: font height 15 gives promptHeight 19; a two-line measure
				// of 36 becomes 40, and the label starts 21 pixels above promptY.
				lbPrompt.Location = new Point( boxX, promptY - prompt.Height + promptHeight );
				lbPrompt.AutoScrollOffset = new Point( scrollableBoxX - promptDX, scrollableBoxY );

				box.Location = new Point( boxX + promptDX, promptY + boxDY );
				box.AutoScrollOffset = new Point( scrollableBoxX, scrollableBoxY + boxDY );
			}

			/// <summary>
			/// Sizes the form from the font: dpiRatio is the font height over 11.8 and never below
			/// 0.75. Example with ratio 1 and 70-pixel labels: label column 73, button 110, box 73
			/// + 170 = 243. If the client is only 200 wide, the box shrinks to max(110, max(73 +
			/// 60, 200)) = 200; it never goes below 133.
			/// </summary>
			private void UpdatePasswordUILayout()
			{
				double dpiRatio = Math.Max( 0.75, Font.GetHeight() / 11.8 );

				// maximum size of login button
				var boxUserNameWidth = Math.Max( hideUserName ? 0 : lbUserName.Width, lbPassword.Width ) + 3;

				var boxButtonWidth = ( int )Math.Ceiling( 110 * dpiRatio );
				var boxWidth = boxUserNameWidth + ( int )( 170 * dpiRatio );

				defaultBoxWidth = boxWidth;

				if ( boxWidth > ClientSize.Width )
				{
					// make it thinner to fit
					var boxAbsMinWidth = boxUserNameWidth + ( int )( 60 * dpiRatio );
					boxWidth = Math.Max( boxButtonWidth, Math.Max( boxAbsMinWidth, ClientSize.Width ) );
				}

				box.SuspendLayout();

				txUserName.Location = new Point( boxUserNameWidth + 2, 4 );
				txUserName.Width = boxWidth - boxUserNameWidth - 6;

				// With the name row hidden, the password row moves up to the top of the box.
				txPassword.Location = new Point( txUserName.Left, ( hideUserName ? 0 : txUserName.Bottom ) + 4 );
				txPassword.Width = txUserName.Width;

				lbUserName.Location = new Point( txUserName.Left - 2 - lbUserName.Width, txUserName.Top + ( txUserName.Height - lbUserName.Height ) / 2 );
				lbPassword.Location = new Point( txPassword.Left - 2 - lbPassword.Width, txPassword.Top + ( txPassword.Height - lbPassword.Height ) / 2 );

				btUnlock.Size = new Size( boxButtonWidth, ( int )( Math.Ceiling( 24 * dpiRatio ) ) );
				// The button sits under the password field, right-aligned with it, and the box
				// height ends two pixels below the button.
				btUnlock.Location = new Point( txPassword.Right - btUnlock.Width, txPassword.Bottom + 4 );
				box.Size = new Size( boxWidth, btUnlock.Bottom + 2 );

				box.ResumeLayout( false );
			}

			/// <summary>
			/// Prompt font is bold and 1.25 times the parent's size, rounded to a fifth of a point.
			/// Example: 9 pt gives 11.25, then 56.25 rounds to 56, so 11.2 pt.
			/// </summary>
			private void UpdateFonts()
			{
				// calculate prompt font size
				var promptFontSize = parent.Font.Size * 1.25;
				promptFontSize = Math.Round( promptFontSize * 5 ) / 5;

				lbPrompt.Font = new Font( parent.Font.FontFamily, ( float )( promptFontSize ), FontStyle.Bold );
			}
		}

		/// <summary>
		/// Name and access level of the user who just unlocked the panel, passed with the Unlocked
		/// event.
		/// </summary>
		public class UserEventArgs : EventArgs
		{
			public string UserName { get; }
			public int AccessLevel { get; }

			public UserEventArgs( string userName, int accessLevel )
			{
				this.UserName = userName;
				this.AccessLevel = accessLevel;
			}

		} // end of class UserEventArgs

		/// <summary>
		/// Error whose message is shown in the login prompt; RequestUnlock turns load failures into
		/// it.
		/// </summary>
		class LoginError : Exception
		{
			public LoginError( string message ) :
				base( message )
			{ } // end of constructor

		} // end of class LoginError

		/// <summary>
		/// Links an outside control to the access level it needs. While locked, it keeps the
		/// control disabled, and switches it back whenever anything else re-enables it. It unhooks
		/// from the control on Dispose.
		/// </summary>
		private class RemoteControlItem : IDisposable
		{
			private Control control;
			private int userLevel;
			private bool isLocked;
			private bool isUpdating;

			/// <summary>
			/// A null control throws, and a negative level is stored as 0.
			/// </summary>
			public RemoteControlItem( Control control, int level )
			{
				if ( control == null )
				{
					throw new ArgumentNullException( "control" );
				}
				if ( level < 0 )
				{
					level = 0;
				}

				this.control = control;
				this.userLevel = level;
				this.isLocked = false;
				this.isUpdating = false;

				this.control.EnabledChanged += Control_EnabledChanged;
			}

			public void Dispose()
			{
				if ( control != null )
				{
					control.EnabledChanged -= Control_EnabledChanged;
					control = null;
				}
			}

			/// <summary>
			/// Writes the enabled state and is skipped in the designer; isUpdating marks the change
			/// as self-made so the EnabledChanged handler ignores it.
			/// </summary>
			private void UpdateControlState()
			{
				if ( control == null ||
					 ( control.Site != null && control.Site.DesignMode ) )
				{
					return;
				}

				isUpdating = true;

				try
				{
					control.Enabled = !isLocked;
				}
				finally
				{
					isUpdating = false;
				}
			}

			/// <summary>
			/// Reacts only to outside changes while locked, re-disabling the control if something
			/// enabled it.
			/// </summary>
			private void Control_EnabledChanged( object sender, EventArgs e )
			{
				if ( isUpdating || !isLocked )
				{
					return;
				}

				UpdateControlState();
			}

			public Control Control
			{
				get
				{
					return control;
				}
			}

			public int UserLevel
			{
				get
				{
					return userLevel;
				}
				set
				{
					if ( value < 0 )
					{
						userLevel = 0;
					}
					else
					{
						userLevel = value;
					}
				}
			}

			public void Lock()
			{
				isLocked = true;
				UpdateControlState();
			}

			/// <summary>
			/// Locks when the user level is below the required one. Example: an item needing 3
			/// stays disabled for level 2 and is enabled for level 5. No change means no write.
			/// </summary>
			public void Unlock( int level )
			{
				bool newLocked = level < userLevel;
				if ( isLocked == newLocked )
				{
					return;
				}

				isLocked = newLocked;
				UpdateControlState();
			}
		}

		/// <summary>
		/// Panel state shared by the lock and unlock paths: locked starts true, locking is true
		/// only inside LockPanel or UnlockPanel, and userLevel is -1 whenever nobody is logged in.
		/// </summary>
		private int autoLockTimeout = DefaultAutoLockTimeout;
		private bool lockAfterTimeout = true;
		private bool escToLock = true;
		private bool lockWhenHidden = true;
		private int requiredAccessLevel = 0;
		private string credentialsFileName = string.Empty;

		private bool initializing;
		private bool locked = true;
		private bool locking = false;

		private int userLevel = -1;

		private PasswordBox passwordBox;
		private Panel controlsPanel;
		private Timer timer;
		/// <summary>
		/// Created on the first registration through SetUserAccessLevel, so it may be null.
		/// </summary>
		private List<RemoteControlItem> remoteControls;

		/// <summary>
		/// Raised at the end of LockPanel and UnlockPanel, and exposed as the value-changed event
		/// of IBooleanSourceControl.
		/// </summary>
		private event EventHandler lockedChanged;

		[DllImport( "User32.dll" )]
		static extern uint GetLastInputInfo( ref LASTINPUTINFO plii );

		[ Category( "Action" ), Browsable( true ), HMIBrowsable( true ) ]
		public event EventHandler Locked;

		[ Category( "Action" ), Browsable( true ), HMIBrowsable( true ) ]
		public event UserEventHandler Unlocked;

		/// <summary>
		/// Starts locked: the login form fills the client area and the children's panel is hidden.
		/// Both panels exist before any child is added, so OnControlAdded can tell them apart from
		/// user children.
		/// </summary>
		public PasswordPanel()
		{
			locked = true;
			locking = false;

			passwordBox = new PasswordBox( this );
			passwordBox.Bounds = ClientRectangle;

			controlsPanel = new Panel();
			controlsPanel.Visible = false;
			controlsPanel.Bounds = ClientRectangle;

			this.SuspendLayout();

			Controls.Add( passwordBox );
			Controls.Add( controlsPanel );

			this.ResumeLayout( false );
			this.PerformLayout();
		}

		private void InitializeDesignMode()
		{
			this.SuspendLayout();

			Controls.Remove( passwordBox );
			Controls.Remove( controlsPanel );

			this.ResumeLayout( false );

			locked = false;
			locking = false;
		}

		/// <summary>
		/// Registrations can be made before the handle exists, so once it does every registered
		/// control is forced into the locked state.
		/// </summary>
		protected override void OnHandleCreated( EventArgs e )
		{
			base.OnHandleCreated( e );

			// make sure all remote controls reflect the locked state
			if ( locked && remoteControls != null && remoteControls.Count > 0 )
			{
				foreach ( RemoteControlItem item in remoteControls )
				{
					item.Lock();
				}
			}
		}

		/// <summary>
		/// Stops the idle timer so no tick runs against a destroyed window.
		/// </summary>
		protected override void OnHandleDestroyed( EventArgs e )
		{
			StopIdleDetection();
			base.OnHandleDestroyed( e );
		}

		/// <summary>
		/// Disposes the timer and detaches every registered control's EnabledChanged handler before
		/// clearing the list.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( timer != null )
				{
					timer.Dispose();
					timer = null;
				}

				if ( remoteControls != null && remoteControls.Count > 0 )
				{
					foreach ( RemoteControlItem item in remoteControls )
					{
						item.Dispose();
					}

					remoteControls.Clear();
				}
			}

			base.Dispose( disposing );
		}

		#region Properties

		[ DefaultValue( true ), HMITranslatedDescription( "When set to true allows user to lock password panel by clicking Esc button." ), Browsable( true ), Category( "Behavior" ), HMIBrowsable( true ), HMIPortProperty( HMIPortDirection.Input ) ]
		public bool UseEscToLock
		{
			get
			{
				return escToLock;
			}
			set
			{
				escToLock = value;
			}
		}

		[ DefaultValue( true ), HMITranslatedDescription( "When set to true causes the password panel to lock automatically after specified user idle time." ), Browsable( true ), Category( "Behavior" ), HMIBrowsable( true ), HMIPortProperty( HMIPortDirection.Input ) ]
		public bool LockAfterTimeout
		{
			get
			{
				return lockAfterTimeout;
			}
			set
			{
				lockAfterTimeout = value;
			}
		}

		[ DefaultValue( true ), HMITranslatedDescription( "When set to true causes the password panel to be lock when it is hidden (e.g. when tab page is switched hiding password panel)." ), Browsable( true ), Category( "Behavior" ), HMIBrowsable( true ), HMIPortProperty( HMIPortDirection.Input ) ]
		public bool LockWhenHidden
		{
			get
			{
				return lockWhenHidden;
			}
			set
			{
				lockWhenHidden = value;
			}
		}

		/// <summary>
		/// Any value is clamped to 10..3600 seconds; for example 5 becomes 10 and 5000 becomes
		/// 3600.
		/// </summary>
		[ DefaultValue( DefaultAutoLockTimeout ), HMITranslatedDescription( "Specifies user idle time in seconds after which panel will be automatically locked." ), Browsable( true ), Category( "Behavior" ), HMIBrowsable( true ), GarmetraType( "Integer", Min = 10, Max = 3600 ), HMIPortProperty( HMIPortDirection.Input ) ]
		public int AutoLockTimeout
		{
			get
			{
				return autoLockTimeout;
			}
			set
			{
				autoLockTimeout = Math.Max( 10, Math.Min( 3600, value ) );
			}
		}

		[ DefaultValue( "" ), HMITranslatedDescription( "Specifies a path to the user credentials file." ), Browsable( true ), Category( "Behavior" ), HMIBrowsable( true ), GarmetraType( "File" ), HMIPortProperty( HMIPortDirection.Input ) ]
		public string CredentialsFileName
		{
			get
			{
				return credentialsFileName;
			}
			set
			{
				// Null becomes empty and surrounding spaces are trimmed; an empty path makes every
				// unlock attempt fail with a LoginError.
				credentialsFileName = ( value ?? string.Empty ).Trim();
			}
		}

		[ DefaultValue( 0 ), HMITranslatedDescription( "Specifies the minimum required access level of a user to be able to unlock this panel." ), Browsable( true ), HMIBrowsable( true ), Category( "Behavior" ), GarmetraType( "Integer", Min = 0, Max = 255 ), HMIPortProperty( HMIPortDirection.Input ) ]
		public int RequiredAccessLevel
		{
			get
			{
				return requiredAccessLevel;
			}
			set
			{
				// Clamped to 0..255; a user whose level is below this cannot unlock.
				requiredAccessLevel = Math.Max( 0, Math.Min( 255, value ) );
			}
		}

		[ DefaultValue( "" ), HMITranslatedDescription( "Specifies an initial value for user name fields in login form." ), Browsable( true ), HMIBrowsable( true ), Category( "Behavior" ), HMIPortProperty( HMIPortDirection.Input ) ]
		public string DefaultUserName
		{
			get
			{
				return passwordBox.DefaultUserName;
			}
			// Outside initialization, clearing the default name also shows the name field, because
			// a hidden field needs a default name to log in with.
			set
			{
				value = ( value ?? string.Empty ).Trim();

				if ( !initializing && string.IsNullOrEmpty( value ) )
				{
					HideUserNameField = false;
				}

				passwordBox.DefaultUserName = value;
			}
		}

		[ DefaultValue( false ), HMITranslatedDescription( "When set to True hides user name field from login form (user will be prompted for password only). Requires DefaultUserName property to specify a user name used to login." ), Browsable( true ), HMIBrowsable( true ), Category( "Behavior" ), HMIPortProperty( HMIPortDirection.Input ) ]
		public bool HideUserNameField
		{
			get
			{
				return passwordBox.HideUserNameField;
			}
			// Hiding the field without a default name throws, except during initialization where
			// properties may arrive in any order; EndInit repairs that case.
			set
			{
				if ( value != passwordBox.HideUserNameField )
				{
					if ( !initializing &&
						 value &&
						 string.IsNullOrEmpty( passwordBox.DefaultUserName ) )
					{
						throw new InvalidOperationException( Translator.Tr( "User name field cannot be hidden without default user name set." ) );
					}

					passwordBox.HideUserNameField = value;
				}
			}
		}

		[ DefaultValue( PasswordFormatType.AnyCharacters ), HMITranslatedDescription( "Determines allowed format of password that can be entered into field on login form." ), Browsable( true ), HMIBrowsable( true ), Category( "Behavior" ), HMIPortProperty( HMIPortDirection.Input ) ]
		public PasswordFormatType PasswordFormat
		{
			get
			{
				return passwordBox.PasswordFormat;
			}
			set
			{
				passwordBox.PasswordFormat = value;
			}
		}

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), HMITranslatedDescription( "Gets the name of a user that unlocked this panel." ), Browsable( false ), GarmetraType( "String", IsNillable = true ), HMIPortProperty( HMIPortDirection.Output ) ]
		public string UserName
		{
			get
			{
				return userName;
			}
		}
		private string userName;

		/// <summary>
		/// Null while locked or when no level is set; otherwise the level of the logged-in user.
		/// </summary>
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), HMITranslatedDescription( "Gets the access level of a user that unlocked this panel." ), Browsable( false ), HMIPortProperty( HMIPortDirection.Output ) ]
		public int? UserAccessLevel
		{
			get
			{
				if ( locked || userLevel < 0 )
				{
					return null;
				}

				return userLevel;
			}
		}

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false ), HMIPortProperty( HMIPortDirection.Internal ) ]
		public bool IsLocked
		{
			get
			{
				return locked;
			}
		}

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false ), HMITranslatedDescription( "Locks the panel when written with True." ), HMIPortProperty( HMIPortDirection.InOut ) ]
		public bool Lock
		{
			get
			{
				return locked;
			}
			// Writing true locks an unlocked panel that is not mid-transition; writing false does
			// nothing, since unlocking always needs credentials.
			set
			{
				if ( value && !locked && !locking )
				{
					RequestLock();
				}
			}
		}

		#endregion Properties

		#region Methods

		#region Remote control related methods

		/// <summary>
		/// Extender getter: null when the control is not registered, otherwise its required level.
		/// </summary>
		[ Category( "Automation" ), DefaultValue( null ), Browsable( true ), HMIBrowsable( true ), HMITranslatedDescription( "Allows this control to automatically change its enable state depending on the access level of the user logged in a PasswordPanel." ), GarmetraType( "Integer", IsNillable = true, Min = 0 ), HMIPortProperty( HMIPortDirection.Input ) ]
		public int? GetUserAccessLevel( Control control )
		{
			if ( remoteControls == null )
			{
				return null;
			}

			RemoteControlItem item = remoteControls.Find(
				delegate ( RemoteControlItem i )
				{
					return i.Control == control;
				}
			);

			if ( item == null )
			{
				return null;
			}
			else
			{
				return item.UserLevel;
			}
		}

		/// <summary>
		/// Extender setter: null or a negative value unregisters the control, disposing every
		/// matching entry. Any other value adds or updates an entry and applies the current state
		/// at once. The state is applied only at runtime: locked disables the control, and unlocked
		/// with a handle enables or disables it by the current user level. LogoutButton and
		/// PasswordPanel instances are ignored, matching CanExtend.
		/// </summary>
		public void SetUserAccessLevel( Control control, int? value )
		{
			if ( control == null ||
				 control is LogoutButton ||
				 control is PasswordPanel )
			{
				return;
			}

			RemoteControlItem item;

			// unregister
			if ( value == null ||
				 value < 0 )
			{
				if ( remoteControls == null ||
					 remoteControls.Count == 0 )
				{
					return;
				}

				for ( int i = remoteControls.Count - 1; i >= 0; i-- )
				{
					if ( remoteControls[ i ].Control == control )
					{
						remoteControls[ i ].Dispose();
						remoteControls.RemoveAt( i );
					}
				}

				return;
			}

			// register

			if ( remoteControls == null )
			{
				remoteControls = new List<RemoteControlItem>();
			}

			item = remoteControls.Find(
				delegate ( RemoteControlItem i )
				{
					return i.Control == control;
				}
			);

			if ( item == null )
			{
				remoteControls.Add( item = new RemoteControlItem( control, value.Value ) );
			}
			else
			{
				item.UserLevel = value.Value;
			}

			if ( !DesignMode )
			{
				if ( locked )
				{
					item.Lock();
				}
				else if ( IsHandleCreated )
				{
					item.Unlock( userLevel );
				}
			}
		}

		public bool CanExtend( Object extendee )
		{
			return extendee is Control &&
				  !( extendee is LogoutButton ) &&
				  !( extendee is PasswordPanel );
		}

		#endregion Remote control related methods

		[ Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				// ignore - this control should never ever set its AutoSize property
			}
		}

		/// <summary>
		/// Lets PasswordBox avoid popping up the keyboard while focus moves during a lock or
		/// unlock.
		/// </summary>
		internal bool Locking
		{
			get
			{
				return locking;
			}
		}

		/// <summary>
		/// Clears the user, stops idle detection and brings the reset login form to the front.
		/// Focus is restored only if the panel held it. The children's panel is hidden and every
		/// registered control disabled. locking stays true for the whole sequence, so timer ticks
		/// and Lock writes are ignored until the event at the end.
		/// </summary>
		private void LockPanel()
		{
			locking = true;
			locked = true;
			userLevel = -1;
			userName = null;

			var focus = ContainsFocus;

			// stop idle detection
			StopIdleDetection();

			// reset internal UI
			passwordBox.Clear();
			passwordBox.BringToFront();
			passwordBox.Visible = true;
			LayoutCurrentPanel();

			// eventually try to restore focus
			if ( focus )
			{
				passwordBox.SetFocus();
			}

			controlsPanel.Visible = false;

			// disable all remote controls
			if ( remoteControls != null )
			{
				foreach ( RemoteControlItem item in remoteControls )
				{
					item.Lock();
				}
			}

			PerformLayout();
			Update();

			locking = false;

			if ( lockedChanged != null )
			{
				lockedChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Stores the user's level and starts the idle timer when either auto-lock or
		/// lock-when-hidden is on, since one timer serves both. Each registered control is updated
		/// against the level before the children's panel is shown. The first child gets focus only
		/// if the login form held it.
		/// </summary>
		private void UnlockPanel( int userAccessLevel )
		{
			locking = true;
			locked = false;
			userLevel = userAccessLevel;

			var focus = ContainsFocus;

			if ( lockAfterTimeout || lockWhenHidden )
			{
				StartIdleDetection();
			}
			else
			{
				StopIdleDetection();
			}

			// update all remote controls
			if ( remoteControls != null )
			{
				foreach ( RemoteControlItem item in remoteControls )
				{
					item.Unlock( userAccessLevel );
				}
			}

			passwordBox.Visible = false;
			controlsPanel.Visible = true;
			LayoutCurrentPanel();

			// eventually focus first available control
			if ( focus )
			{
				SelectNextControl( null, true, true, true, false );
			}

			PerformLayout();

			locking = false;

			if ( lockedChanged != null )
			{
				lockedChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Returns false for a blank name or password, a missing user, a wrong password or a level
		/// below RequiredAccessLevel; each failure with a name is logged. Missing paths and load
		/// failures are thrown as LoginError with a translated message. The file is reloaded on
		/// every attempt. On success the panel is unlocked, the user name stored and Unlocked
		/// raised.
		/// </summary>
		internal bool RequestUnlock( string userName, string password )
		{
			if ( string.IsNullOrWhiteSpace( userName ) ||
				 string.IsNullOrWhiteSpace( password ) )
			{
				return false;
			}

			string fileName = credentialsFileName;

			if ( string.IsNullOrWhiteSpace( fileName ) )
			{
				throw new LoginError( Translator.Tr( "Path to credentials file not specified." ) );
			}

			UsersContainer container = null;

			try
			{
				container = UsersContainer.LoadFromFile( fileName );
			} // try
			catch ( FileNotFoundException )
			{
				throw new LoginError( Translator.Tr( "Credentials file not found." ) );
			}
			catch ( DirectoryNotFoundException )
			{
				throw new LoginError( Translator.Tr( "Credentials file not found." ) );
			}
			catch ( UnauthorizedAccessException )
			{
				throw new LoginError( Translator.Tr( "Access to credentials file is denied." ) );
			}
			catch ( ArgumentException )
			{
				throw new LoginError( Translator.Tr( "Invalid credentials file path specified." ) );
			}
			catch ( NotSupportedException )
			{
				throw new LoginError( Translator.Tr( "Invalid credentials file path specified." ) );
			}
			catch ( InvalidFileFormatException )
			{
				throw new LoginError( Translator.Tr( "Invalid or corrupted credentials file." ) );
			}
			catch ( IOException ex ) // general I/O exception
			{
				// The HRESULT picks a network-specific message; any other I/O code falls through
				// to the general message.
				switch ( Marshal.GetHRForException( ex ) )
				{
					case HRESAULT_WIN32_ERROR_REM_NOT_LIST:
					case HRESAULT_WIN32_ERROR_NETWORK_BUSY:
					case HRESAULT_WIN32_ERROR_DEV_NOT_EXIST:
					case HRESAULT_WIN32_ERROR_NETWORK_ACCESS_DENIED:
						{
							throw new LoginError( Translator.Tr( "Network related error." ) );
						}
					case HRESAULT_WIN32_ERROR_BAD_NETPATH:
						{
							throw new LoginError( Translator.Tr( "Network path not found." ) );
						}
					default:
						{
							break;
						}
				} // switch

				throw new LoginError( Translator.Tr( "General I/O error." ) );
			} // catch
			catch ( Exception ) // unexpected error
			{
				throw new LoginError( Translator.Tr( "Unexpected error occurred." ) );
			}

			if ( container == null )
			{
				return false;
			}

			var user = container.FindUser( userName );

			if ( user != null &&
				 user.VerifyPassword( password ) &&
				 user.AccessLevel >= requiredAccessLevel )
			{
				// reset state
				UnlockPanel( user.AccessLevel );
				this.userName = user.Name;

				HMILogger.FormatInfo( Translator.Tr( "HMI PasswordPanel \"{0}\": User login successful (user name: \"{1}\", access level: {2})." ), Name, user.Name, user.AccessLevel );

				if ( Unlocked != null )
				{
					Unlocked( this, new UserEventArgs( user.Name, user.AccessLevel ) );
				}

				return true;
			}

			HMILogger.FormatInfo( Translator.Tr( "HMI PasswordPanel \"{0}\": User login failed (user name: \"{1}\")." ), Name, userName );
			return false;
		}

		/// <summary>
		/// Logs a logout and the children's values only if someone was logged in, but always
		/// relocks and always raises Locked, so a call while locked also resets the login form.
		/// </summary>
		internal void RequestLock()
		{
			if ( !locked )
			{
				HMILogger.FormatInfo( Translator.Tr( "HMI PasswordPanel \"{0}\": User logged out (user name: \"{1}\")." ), Name, userName );
				LogChildControlValues();
			}

			LockPanel();

			if ( Locked != null )
			{
				Locked( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Visits controls in tab order and writes "Name: value" pairs joined by "; ", for example:
		/// Speed: "12"; Pump: Yes. Unnamed value controls are skipped, and a container is searched
		/// only when it is not a value control itself.
		/// </summary>
		private void LogControlValues( Control.ControlCollection controls, StringBuilder text )
		{
			foreach ( Control control in controls.Cast<Control>().OrderBy( c => c.TabIndex ) )
			{
				if ( control is IValueSourceControl valueControl )
				{
					if ( !string.IsNullOrEmpty( control.Name ) )
					{
						if ( text.Length > 0 ) text.Append( "; " );
						text.AppendFormat( "{0}: \"{1}\"", control.Name, valueControl.GetValue() );
					}
				}
				else if ( control is IBooleanSourceControl booleanControl )
				{
					if ( !string.IsNullOrEmpty( control.Name ) )
					{
						if ( text.Length > 0 ) text.Append( "; " );
						text.AppendFormat( "{0}: {1}", control.Name, booleanControl.GetValue() ? Translator.Tr( "Yes" ) : Translator.Tr( "No" ) );
					}
				}
				else if ( control.Controls.Count > 0 )
				{
					LogControlValues( control.Controls, text );
				}
			}
		}

		/// <summary>
		/// Writes nothing in the designer or when no named value control is found.
		/// </summary>
		private void LogChildControlValues()
		{
			if ( DesignMode )
			{
				return;
			}

			StringBuilder sb = new StringBuilder();
			LogControlValues( controlsPanel.Controls, sb );
			if ( sb.Length == 0 )
			{
				return;
			}

			HMILogger.FormatInfo( Translator.Tr( "HMI PasswordPanel \"{0}\" settings state: {1}" ), Name, sb.ToString() );
		}

		/// <summary>
		/// At runtime each control added to the panel, other than the two inner panels, is moved
		/// into the children's panel so the lock can hide it; in the designer children stay where
		/// they are added.
		/// </summary>
		protected override void OnControlAdded( ControlEventArgs e )
		{
			base.OnControlAdded( e );

			if ( !DesignMode && e.Control != passwordBox && e.Control != controlsPanel )
			{
				Controls.Remove( e.Control );
				controlsPanel.Controls.Add( e.Control );
			}
		}

		/// <summary>
		/// Only the panel in use is resized; during initialization the children's panel is sized
		/// even while locked.
		/// </summary>
		private void LayoutCurrentPanel()
		{
			if ( locked && !initializing )
			{
				passwordBox.Bounds = ClientRectangle;
			}
			else
			{
				controlsPanel.Bounds = ClientRectangle;
			}
		}

		protected override void OnResize( EventArgs eventargs )
		{
			LayoutCurrentPanel();
			base.OnResize( eventargs );
		}

		/// <summary>
		/// Ctrl+L is always consumed and locks if unlocked. Esc is checked only after the base
		/// handling has refused the key, so a child that handles Esc keeps it; otherwise Esc locks
		/// when UseEscToLock is on.
		/// </summary>
		protected override bool ProcessCmdKey( ref System.Windows.Forms.Message msg,
											   Keys keyData )
		{
			// lock this group by CTRL+L shortcut
			if ( keyData == ( Keys.L | Keys.Control ) )
			{
				if ( !locked )
				{
					RequestLock();
				}
				return true;
			}

			// normal key handling
			if ( base.ProcessCmdKey( ref msg, keyData ) )
			{
				return true;
			}

			// lock the panel if enabled
			if ( escToLock &&
				 keyData == ( Keys.Escape ) &&
				 !locked )
			{
				RequestLock();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Creates the timer on first use and starts it with a 1.5-second interval only if it is
		/// not running, so repeated calls from typing do not restart the count.
		/// </summary>
		internal void StartIdleDetection()
		{
			if ( DesignMode )
			{
				return;
			}

			if ( timer == null )
			{
				// disable user idle detection
				timer = new Timer();
				timer.Stop();

				timer.Tick += new EventHandler( timer_Tick );
			}

			if ( !timer.Enabled )
			{
				// one of user events was triggered, lets measure how long will the user be idle
				timer.Interval = 1500;
				timer.Start();
			}
		}

		internal void StopIdleDetection()
		{
			if ( timer != null && timer.Enabled )
			{
				timer.Stop();
			}
		}

		/// <summary>
		/// Each tick reads the system-wide idle time. Example: TickCount 100000 and last input 5000
		/// give 95 s, which exceeds the default 90 and locks. Division truncates, so 90999 ms
		/// counts as 90 and does not lock. When the panel is already locked, a long idle only
		/// resets the login form and stops the timer. Lock-when-hidden is checked on every tick
		/// whatever the idle time.
		/// </summary>
		private void timer_Tick( object sender, EventArgs e )
		{
			if ( locking )
			{
				return;
			}

			// polluted workaround to check if the user was idle for longer
			LASTINPUTINFO lastInputInfo = new LASTINPUTINFO() { cbSize = 8, dwTime = 0 };

			if ( GetLastInputInfo( ref lastInputInfo ) != 0 )
			{
				// Both values come from the same millisecond counter, so subtracting them gives
				// the idle time; a negative or huge result is treated as no idle time.
				int idleTime = Environment.TickCount - ( int )lastInputInfo.dwTime;

				if ( idleTime < 0 || idleTime > 134217728 ) // larger that 2^27 milliseconds - this means that the computer is suspended
				{
					idleTime = 0;
				}

				idleTime /= 1000; // in seconds

				if ( idleTime > autoLockTimeout )
				{
					// ok, user was idle for too long - lets block the idleness of this panel

					if ( !locked )
					{
						if ( lockAfterTimeout )
						{
							RequestLock();
						}
						else if ( !lockWhenHidden )
						{
							// With auto-lock off and LockWhenHidden off there is nothing left to
							// measure, so the timer stops.
							StopIdleDetection();
						}
					}
					else
					{
						// the panel is already locked - just reset the login form

						passwordBox.Clear();
						StopIdleDetection();
					}
				}
			}

			if ( !locked && lockWhenHidden && !Visible )
			{
				RequestLock();
			}
		}

		#region ISupportInitialize implementation

		/// <summary>
		/// Defers layout of the children and relaxes the user-name checks until EndInit.
		/// </summary>
		public void BeginInit()
		{
			initializing = true;

			// child panel layout
			controlsPanel.SuspendLayout();
		}

		/// <summary>
		/// Shows the name field again if it was left hidden without a default name, then resets the
		/// form and sizes both panels to the client area.
		/// </summary>
		public void EndInit()
		{
			initializing = false;

			if ( passwordBox.HideUserNameField &&
				 string.IsNullOrEmpty( passwordBox.DefaultUserName ) )
			{
				passwordBox.HideUserNameField = false;
			}

			passwordBox.Clear();
			passwordBox.Bounds = ClientRectangle;
			controlsPanel.Bounds = ClientRectangle;

			// child panel layout
			controlsPanel.ResumeLayout( false );
			controlsPanel.PerformLayout();
		}

		#endregion ISupportInitialize implementation

		#region IServiceConsumer implementation

		/// <summary>
		/// Only the login form consumes services; it takes the on-screen keyboard from the
		/// provider.
		/// </summary>
		void IServiceConsumer.SetHMIServiceProvider( IServiceProvider provider )
		{
			passwordBox.SetHMIServiceProvider( provider );
		}

		#endregion IServiceConsumer implementation

		event EventHandler IBooleanSourceControl.ValueChanged
		{
			add
			{
				lockedChanged += value;
			}
			remove
			{
				lockedChanged -= value;
			}
		}

		/// <summary>
		/// Reports true while unlocked, so the panel can act as a boolean source for other
		/// controls.
		/// </summary>
		bool IBooleanSourceControl.GetValue()
		{
			return !locked;
		}

		#endregion Methods
	}
}
