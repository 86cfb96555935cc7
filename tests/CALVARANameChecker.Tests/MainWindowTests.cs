/*
 * Drives the main window through its buttons, combo box and menu as a user would. Each step that
 * opens a modal dialog first registers a UI.Answer for it, because the click only returns once
 * that dialog is closed. The outcome is then read from the colour of the status LED.
 */
using System.Windows.Forms;
using Xunit;

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// The main window as a user drives it; each test opens its own window, so each starts a new
	/// count of the demo reminder.
	/// </summary>
	public class MainWindowTests
	{
		/// <summary>
		/// Shows and disposes the window on UI.Run's STA thread; job runs while the window is open.
		/// </summary>
		static void WithMainWindow(System.Action<frmAutoSARChecker> job)
		{
			UI.Run(() =>
			{
				using (frmAutoSARChecker frm = new frmAutoSARChecker())
				{
					frm.Show();
					job(frm);
				}
			});
		}

		static void Check(frmAutoSARChecker frm, string name, string answer)
		{
			UI.Find<TextBox>(frm, "tbName").Text = name;
			UI.Answer("frmNameChecker", dlg => UI.Click(dlg, answer));
			UI.Click(frm, "btCheckName");
		}

		[Fact]
		public void CheckNameUsesTheChosenCheckerAndLightsTheLed()
		{
			WithMainWindow(frm =>
			{
				UI.Find<ComboBox>(frm, "cbNameBuilder").SelectedItem = "Plain 1.0";
				// The LED stays grey until the first check.
				Assert.Equal(UI.Grey, UI.Led(frm));
				string checker = null;
				UI.Find<TextBox>(frm, "tbName").Text = "Abc1";
				UI.Answer("frmNameChecker", dlg => { checker = UI.Find<ComboBox>(dlg, "cbNameBuilder").Text; UI.Click(dlg, "btOK"); });
				UI.Click(frm, "btCheckName");
				Assert.Equal("Plain 1.0", checker);
				Assert.Equal(UI.Green, UI.Led(frm));

				// Cancel All leaves the name in the text box untouched and lights the LED red.
				Check(frm, "Abc-1", "btCancelAll");
				Assert.Equal(UI.Red, UI.Led(frm));
				Assert.Equal("Abc-1", UI.Find<TextBox>(frm, "tbName").Text);

				// a checker chosen in the result dialog becomes the main window's, and the LED keeps the result
				UI.Find<TextBox>(frm, "tbName").Text = "Eng_Spd";
				UI.Answer("frmNameChecker", dlg => { UI.Find<ComboBox>(dlg, "cbNameBuilder").SelectedItem = "AUTOSAR 4.2"; UI.Click(dlg, "btOK"); });
				UI.Click(frm, "btCheckName");
				Assert.Equal("AUTOSAR 4.2", UI.Find<ComboBox>(frm, "cbNameBuilder").Text);
				Assert.Equal(UI.Green, UI.Led(frm));
			});
		}

		[Fact]
		public void ToleratedAndExceptionNamesLightOrangeWithTheirLabel()
		{
			WithMainWindow(frm =>
			{
				// Eng_Rat contains the obsolete entry Rat, so the name is tolerated. An exception
				// name lights the same orange but changes which label is visible.
				Check(frm, "Eng_Rat", "btOK");
				Assert.Equal(UI.Orange, UI.Led(frm));
				Assert.True(UI.Find<Label>(frm, "lblTolerated").Visible);

				Check(frm, "EngineSpeed", "btOK");
				Assert.Equal(UI.Orange, UI.Led(frm));
				Assert.True(UI.Find<Label>(frm, "lblValidByExecption").Visible);
				Assert.False(UI.Find<Label>(frm, "lblTolerated").Visible);
			});
		}

		[Fact]
		public void BuildNameWritesTheBuiltNameBackAndChecksIt()
		{
			WithMainWindow(frm =>
			{
				UI.Find<TextBox>(frm, "tbName").Text = "Eng_Spd_A";
				UI.Answer("frmNameBuilder", dlg =>
				{
					// The third catalog combo holds the TT suffixes. Its items start with the
					// value followed by a space, so FindString on '_M ' selects that entry and
					// turns _A into _M.
					ComboBox tt = NameBuilderTests.CatalogCombos(dlg)[2];
					tt.SelectedIndex = tt.FindString("_M ");
					UI.Click(dlg, "btOK");
				});
				UI.Click(frm, "btBuildName");
				Assert.Equal("Eng_Spd_M", UI.Find<TextBox>(frm, "tbName").Text);
				Assert.Equal(UI.Green, UI.Led(frm));
			});
		}

		[Fact]
		public void AboutOpensFromTheMenuAndInsteadOfEveryFourthCheck()
		{
			WithMainWindow(frm =>
			{
				string about = null;
				UI.Answer("frmAbout", dlg => { about = dlg.Controls.Find("lblName", true)[0].Text; UI.Click(dlg, "btOK"); });
				frm.Menu.MenuItems[0].MenuItems[2].PerformClick();
				Assert.Equal("CALVARA Name Checker V2.1.0", about);

				// Three checks open the result dialog, but the fourth shows About instead. The
				// result dialog's answer therefore never fires, and opened stays 0 after DoEvents
				// has run the idle handlers.
				for (int i = 0; i < 3; i++)
					Check(frm, "Eng_Spd", "btOK");
				int opened = 0;
				UI.Answer("frmNameChecker", dlg => { opened++; UI.Click(dlg, "btOK"); });
				UI.Answer("frmAbout", dlg => UI.Click(dlg, "btOK"));
				UI.Click(frm, "btCheckName");
				Application.DoEvents();
				Assert.Equal(0, opened);
			});
		}

		[Fact]
		public void HelpOnlyReportsTheMissingViewerUnderMonoAndCloseClosesTheWindow()
		{
			WithMainWindow(frm =>
			{
				int messages = 0;
				// The Help button and the first menu item each lead to exactly one message box.
				// The window stays open until btCancel disposes it.
				UI.Answer("MessageBoxForm", box => { messages++; box.Close(); });
				UI.Click(frm, "btHelp");
				UI.Answer("MessageBoxForm", box => { messages++; box.Close(); });
				frm.Menu.MenuItems[0].MenuItems[0].PerformClick();
				Assert.Equal(2, messages);
				Assert.True(frm.Visible);
				UI.Click(frm, "btCancel");
				Assert.True(frm.IsDisposed);
			});
		}
	}
}
