/*
 * Runs the SelectAllAfterCursor command on a three-track project and checks which events end up
 * selected for each dialog choice. The command blocks on a dialog, so a WinForms timer on the same
 * thread finds the form by its title, sets an option and clicks a button.
 */
using System.Linq;
using System.Windows.Forms;
using CalsaVel.Vegas;
using Xunit;

namespace VegasUtilities.Tests
{
    public class SelectAllAfterCursorTests
    {
        // Cursor at 10: track 1 (selected) ends at 4, exactly 10 and 15; track 2 ends at 11 and 16,
        // its first event already selected; track 3 ends at 4, already selected.
        private const string Project =
            "<project path=\"/tmp/MyEdit.veg\" cursor=\"10\">"
            + "<track selected=\"true\"><event start=\"0\" length=\"4\"/><event start=\"6\" length=\"4\"/><event start=\"12\" length=\"3\"/></track>"
            + "<track><event start=\"2\" length=\"9\" selected=\"true\"/><event start=\"14\" length=\"2\"/></track>"
            + "<track><event start=\"1\" length=\"3\" selected=\"true\"/></track>"
            + "</project>";

        /// <summary>
        /// Runs the command while a timer picks the option in the open dialog and presses a button.
        /// </summary>
        private static Vegas Run(string option, string button)
        {
            Vegas vegas = TestHost.Create(Project);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Ticks that fire before the dialog opens return early and try again 100 ms later.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Select All After Cursor");
                if (form == null)
                    return;
                timer.Stop();
                form.Controls.OfType<GroupBox>().Single().Controls.OfType<RadioButton>().Single(r => r.Text == option).Checked = true;
                form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            timer.Start();
            // Constructing the command shows the dialog and returns only after a button closes it,
            // so the timer is disposed afterwards.
            new SelectAllAfterCursor(vegas);
            timer.Dispose();
            return vegas;
        }

        private static bool[][] Selection(Vegas vegas)
        {
            return vegas.Project.Tracks.Select(t => t.Events.Select(e => e.Selected).ToArray()).ToArray();
        }

        [Fact]
        public void AllTracksSelectsEveryEventEndingAfterTheCursor()
        {
            // The event ending exactly at 10 stays unselected, while those ending at 11, 15 and 16
            // are selected. Track 3's event ends at 4, so its earlier selection is cleared.
            Assert.Equal(new[] { new[] { false, false, true }, new[] { true, true }, new[] { false } },
                         Selection(Run("All tracks", "OK")));
        }

        [Fact]
        public void SelectedTracksSelectsOnlyTheirEventsAndClearsTheRest()
        {
            // Only track 1 contributes, and track 2 loses even its selected event that ends at 11.
            Assert.Equal(new[] { new[] { false, false, true }, new[] { false, false }, new[] { false } },
                         Selection(Run("Selected tracks", "OK")));
        }

        [Fact]
        public void CancelChangesNothing()
        {
            // Cancel leaves exactly the selection written in Project.
            Assert.Equal(new[] { new[] { false, false, false }, new[] { true, false }, new[] { true } },
                         Selection(Run("All tracks", "Cancel")));
        }
    }
}
