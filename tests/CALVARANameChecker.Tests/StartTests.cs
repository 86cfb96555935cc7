/*
 * Starts the main window on the configuration embedded in the program and checks its list of
 * checkers in order, the first one preselected, the version in the title and the visible demo
 * label.
 */
using System.Linq;
using System.Windows.Forms;
using ValreRex.NameChecker;
using Xunit;

namespace ValreRex.NameChecker.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainWindowListsTheCheckersOfTheEmbeddedConfiguration()
		{
			UI.Run(() =>
			{
				using (frmAutoSARChecker frm = new frmAutoSARChecker())
				{
					frm.Show();
					ComboBox cb = UI.Find<ComboBox>(frm, "cbNameBuilder");
					Assert.Equal(new[] { "AUTOSAR 4.2", "Plain 1.0" }, cb.Items.Cast<string>().ToArray());
					Assert.Equal("AUTOSAR 4.2", cb.Text);
					Assert.Contains(" V2.1.0 - Xml Creation: 2026-12-13", frm.Text);
					Assert.True(UI.Find<Label>(frm, "lblDemo").Visible);
				}
			});
		}
	}
}
