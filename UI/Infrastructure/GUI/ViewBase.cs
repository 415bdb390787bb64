/*
 * Base view that routes hardware key presses to keypad events and manages a terminal-mode panel
 * while it is active. KeyPressed first offers the key to OnKeyPressed; only if that returns false
 * does it raise the matching keypad event, and only when a handler is attached and the matching
 * keypad picture box is assigned and visible. Activation fills an empty TerminalModeWorkspace and
 * pushes input panel settings into nested text boxes, and deactivation clears that workspace
 * again.
 */
using System.Windows.Forms;
using CustomControls;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.IoC;
using OpenNETCF.IoC.UI;
using UI.Infrastructure.IoC;
using UI.Services;
using System.Linq;

namespace UI.Infrastructure.GUI
{
	public partial class ViewBase : OpenNETCF.IoC.UI.SmartPart
	{
		#region Properties

		public Workspace TerminalModeWorkspace { get; set; }

		#endregion

		#region Methods

		public ViewBase()
		{
			this.InitializeComponent();
			// The stack is fetched from the root work item under the view-stack name, so views
			// built this way share the stack registered there; CloseView relies on it.
			this.Stack =  RootWorkItem.Items.Get<FormStack>(UI.Infrastructure.IoC.ItemNames.ViewStack);
		}

		/// <summary>
		/// Walks the control tree depth-first, giving every SmartTextBox the shared input panel and
		/// the auto-show flag; controls of any type are still searched for children.
		/// </summary>
		protected void InitializeInputPanel(Control control, bool autoInputPanel)
		{
			if (control is SmartTextBox)
			{
				((SmartTextBox)control).InputPanel = RootWorkItem.Items.Get<InputPanel>("inputPanel");
				((SmartTextBox)control).AutoInputPanel = autoInputPanel;
			}
			foreach (Control c in control.Controls)
			{
				this.InitializeInputPanel(c, autoInputPanel);
			}
		}

		public virtual void OnDialogClosed(object tag, bool result)
		{
		}

		public virtual bool CanClose()
		{
			return true;
		}
		
		public virtual void OpenHelp()
		{
		}
		
		/// <summary>
		/// Override and return true to consume a key so that KeyPressed raises no keypad event for
		/// it.
		/// </summary>
		protected virtual bool OnKeyPressed(KeyEventArgs e)
		{
			return false;
		}
		
		public override void OnActivated()
		{
			base.OnActivated();

			// Shows the terminal-mode view only if the workspace is empty, so activating again
			// does not add a second copy.
			if ((TerminalModeWorkspace != null) && (TerminalModeWorkspace.SmartParts.Count == 0))
				TerminalModeWorkspace.Show(RootWorkItem.SmartParts.Get(UI.Infrastructure.IoC.ViewNames.TerminalMode));

			// Runs on each activation, so a changed AutoInputPanel preference reaches the text
			// boxes the next time the view is shown.
			InitializeInputPanel(this, RootWorkItem.Services.Get<UserSettingsService>().PreferencesSettings.AutoInputPanel);
		}

		public override void OnDeactivated()
		{
			base.OnDeactivated();
			
			// Only a workspace holding exactly one smart part is cleared, and that part is
			// deactivated before it is closed.
			if ((TerminalModeWorkspace != null) && (TerminalModeWorkspace.SmartParts.Count == 1))
			{
				TerminalModeWorkspace.Deactivate(TerminalModeWorkspace.SmartParts.First());
				TerminalModeWorkspace.Close(TerminalModeWorkspace.SmartParts.First());
			}
		}

		public void CloseView()
		{
			// Overrides of CanClose can veto going back.
			if (this.CanClose())
				this.Stack.Back();
		}

		public void KeyPressed(KeyEventArgs e)
		{
			if (this.OnKeyPressed(e))
				return;

			switch (e.KeyCode)
			{
				case Keys.D0:
					if ((this.KeyPadD0Pressed != null) && (this.KeyPadD0 != null) && (this.KeyPadD0.Visible))
						this.KeyPadD0Pressed();
					break;
				case Keys.D1:
					if ((this.KeyPadD1Pressed != null) && (this.KeyPadD1 != null) && (this.KeyPadD1.Visible))
						this.KeyPadD1Pressed();
					break;
				case Keys.D2:
					if ((this.KeyPadD2Pressed != null) && (this.KeyPadD2 != null) && (this.KeyPadD2.Visible))
						this.KeyPadD2Pressed();
					break;
				case Keys.D3:
					// Shift+3 is treated as F3, raising KeyPadF3Pressed instead of
					// KeyPadD3Pressed; without Shift it behaves like the other digits.
					if (e.Shift)
					{
						if ((this.KeyPadF3Pressed != null) && (this.KeyPadF3 != null) && (this.KeyPadF3.Visible))
							this.KeyPadF3Pressed();
					}
					else if ((this.KeyPadD3Pressed != null) && (this.KeyPadD3 != null) && (this.KeyPadD3.Visible))
						this.KeyPadD3Pressed();
					break;
				case Keys.D4:
					if ((this.KeyPadD4Pressed != null) && (this.KeyPadD4 != null) && (this.KeyPadD4.Visible))
						this.KeyPadD4Pressed();
					break;
				case Keys.D5:
					if ((this.KeyPadD5Pressed != null) && (this.KeyPadD5 != null) && (this.KeyPadD5.Visible))
						this.KeyPadD5Pressed();
					break;
				case Keys.D6:
					if ((this.KeyPadD6Pressed != null) && (this.KeyPadD6 != null) && (this.KeyPadD6.Visible))
						this.KeyPadD6Pressed();
					break;
				case Keys.D7:
					if ((this.KeyPadD7Pressed != null) && (this.KeyPadD7 != null) && (this.KeyPadD7.Visible))
						this.KeyPadD7Pressed();
					break;
				case Keys.D8:
					if ((this.KeyPadD8Pressed != null) && (this.KeyPadD8 != null) && (this.KeyPadD8.Visible))
						this.KeyPadD8Pressed();
					break;
				case Keys.D9:
					if ((this.KeyPadD9Pressed != null) && (this.KeyPadD9 != null) && (this.KeyPadD9.Visible))
						this.KeyPadD9Pressed();
					break;
				case Keys.F1:
					if ((this.KeyPadF1Pressed != null) && (this.KeyPadF1 != null) && (this.KeyPadF1.Visible))
						this.KeyPadF1Pressed();
					break;
				case Keys.F2:
					if ((this.KeyPadF2Pressed != null) && (this.KeyPadF2 != null) && (this.KeyPadF2.Visible))
						this.KeyPadF2Pressed();
					break;
				case Keys.F3:
					if ((this.KeyPadF3Pressed != null) && (this.KeyPadF3 != null) && (this.KeyPadF3.Visible))
						this.KeyPadF3Pressed();
					break;
				case Keys.Escape:
					if ((this.KeyPadEscPressed != null) && (this.KeyPadEsc != null) && (this.KeyPadEsc.Visible))
						this.KeyPadEscPressed();
					break;
				case Keys.Enter:
					if ((this.KeyPadEntPressed != null) && (this.KeyPadEnt != null) && (this.KeyPadEnt.Visible))
						this.KeyPadEntPressed();
					break;
			}
		}

		#endregion
	}
}
