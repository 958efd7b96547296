/*
 * Selects every timeline event that ends after the play cursor, either on all tracks or only on
 * selected tracks. The constructor does all the work: it styles and builds a modal WinForms
 * dialog, then shows it. On OK it clears all event selections and applies the chosen scope, all
 * inside one undo block.
 */
using Microsoft.Win32;
using CalsaVel.Vegas;
using System.Windows.Forms;
using CalsaVel.MediaSoftware.Skins;
using System.Drawing;


namespace VegasUtilities
{
    public class SelectAllAfterCursor
    {
        Vegas vegas;
        Project proj;

        Form form1 = new Form();
        Button my_OK = new Button();
        Button my_Cancel = new Button();
        GroupBox groupBox1 = new GroupBox();
        RadioButton button_AllTracks = new RadioButton();
        RadioButton button_SelectedTracks = new RadioButton();

        /// <summary>
        /// The two radio buttons share groupBox1, so checking one unchecks the other, and "all
        /// tracks" starts checked. The buttons' DialogResult values close the dialog, and
        /// AcceptButton and CancelButton map Enter and Esc to them.
        /// </summary>
        void InitializeComponent()
        {
            form1.Text = LRZ("SelectAllAfterCursor.Title");
            form1.StartPosition = FormStartPosition.CenterScreen;
            form1.FormBorderStyle = FormBorderStyle.FixedDialog;
            form1.Size = new System.Drawing.Size(350, 300);

            groupBox1.Location = new System.Drawing.Point(30, 30);
            groupBox1.Size = new System.Drawing.Size(270, 125);
            groupBox1.Text = LRZ("GroupBox.Title");

            button_AllTracks.Text = LRZ("Button.AllTrack");
            button_AllTracks.Location = new System.Drawing.Point(31, 25);
            button_AllTracks.Checked = true;
            button_AllTracks.AutoSize = true;
            groupBox1.Controls.Add(button_AllTracks);

            button_SelectedTracks.Text = LRZ("Button.SelectedTracks");
            button_SelectedTracks.Location = new System.Drawing.Point(31, 60);
            button_SelectedTracks.AutoSize = true;
            groupBox1.Controls.Add(button_SelectedTracks);

            form1.Controls.Add(groupBox1);

            my_OK.Text = LRZ("Button.ok");
            my_OK.Location = new System.Drawing.Point(95, 180);
            my_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
 
            my_Cancel.Text = LRZ("Button.cancel");
            my_Cancel.Location = new System.Drawing.Point(195, 180);
            my_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;

            form1.AcceptButton = my_OK; 
            form1.Controls.Add(my_OK); 
        
            form1.CancelButton = my_Cancel; 
            form1.Controls.Add(my_Cancel);

        }

        public static string LRZ(string id)
        {
            // Adds the namespace prefix before the lookup, so "Button.ok" is looked up as
            // "VegasUtilities.Button.ok".
            return Vegas.LRZ(string.Format("VegasUtilities.{0}", id));
        }



        public SelectAllAfterCursor(Vegas myVegas)
        {
            this.vegas = myVegas;

            this.proj = vegas.Project;

            // The controls already exist from the field initializers, so they can be colored
            // before InitializeComponent lays them out. vegas must be set first for SetupSkins to
            // query it.
            SetupSkins();
            InitializeComponent();

            // Groups every selection change into one undo step, named with the dialog title.
            using (UndoBlock undo = new UndoBlock(proj, LRZ("SelectAllAfterCursor.Title")))
            {
                form1.ShowDialog();
                if (form1.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The cursor is read after the dialog closes.
                    Timecode cursor = vegas.Transport.CursorPosition;
                    // Deselects everything first, so afterwards only the events chosen below
                    // remain selected.
                    foreach (Track trk in vegas.Project.Tracks)
                    {
                        foreach (TrackEvent evt in trk.Events)
                        {
                            evt.Selected = false;
                        }
                    }
                    if (button_AllTracks.Checked)
                    {
                        foreach (Track trk in vegas.Project.Tracks)
                        {
                            foreach (TrackEvent evt in trk.Events)
                            {
                                // Only the end is compared, so an event spanning the cursor is
                                // selected. An event from 2s to 5s is selected with the cursor at
                                // 3s, but not at 5s.
                                if (evt.End > cursor)
                                {
                                    evt.Selected = true;
                                }
                            }
                        }
                    }
                    else if (button_SelectedTracks.Checked)
                    {
                        foreach (Track trk in vegas.Project.Tracks)
                        {
                            if (trk.Selected == true)
                            {
                                foreach (TrackEvent evt in trk.Events)
                                {
                                    if (evt.End > cursor)
                                    {
                                        evt.Selected = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("No Option Was Selected");
                    }
                }
                // Runs on both the OK and the Cancel path.
                form1.Dispose();
            }
        }


        void SetupSkins()
        {
            InterfaceType interfaceType = 0;

            if (vegas != null)
                vegas.GetInterfaceType(out interfaceType);

            // Colors come straight from the shared Skins palette, with no conversion, because
            // these are WinForms controls.
            form1.BackColor               = Skins.Colors.ControlDark ;
            groupBox1.ForeColor           = Skins.Colors.WindowText;
            button_AllTracks.ForeColor    = Skins.Colors.WindowText;
            button_SelectedTracks.ForeColor = Skins.Colors.WindowText;
            my_OK.BackColor               = Skins.Colors.ControlLightLight;
            my_OK.ForeColor               = Skins.Colors.WindowText;
            my_Cancel.BackColor           = Skins.Colors.ControlLightLight;
            my_Cancel.ForeColor           = Skins.Colors.WindowText;


        }
    }
}
