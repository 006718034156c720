using System;
using System.Drawing;
using System.Windows.Forms;

namespace nodes
{
    /// <summary>
    /// The settings window. Each setting is stored as soon as its control changes: Game1 reads the
    /// counts and switches at every start and reset, and Leaf reads the birth settings at each birth.
    /// Reset and Pause drive the running game, and the readout shows Game1's text of the last
    /// simulation step.
    /// </summary>
    public class mainform : Form
    {
        public static int leafcount = 20;
        public static int vegcount = 30;
        public static int healthdecay = 100;
        public static int birthtime = 30;
        public static int birthrate = 2;
        public static bool randomveg = true;
        public static bool randombirth = true;

        private int top = 10;

        public mainform()
        {
            Text = "nodes settings";
            ClientSize = new Size(420, 640);
            addnumber("Bugs", leafcount, 200, v => leafcount = v);
            addnumber("Plants", vegcount, 200, v => vegcount = v);
            addnumber("Health decay", healthdecay, 10000, v => healthdecay = v);
            addnumber("Birth time", birthtime, 1000, v => birthtime = v);
            addnumber("Birth rate", birthrate, 20, v => birthrate = v);
            addcheck("Random plants", randomveg, v => randomveg = v);
            addcheck("Random birth", randombirth, v => randombirth = v);

            Button resetbutton = new Button { Name = "Reset", Text = "Reset", Location = new Point(10, top) };
            resetbutton.Click += (s, e) => Game1.reset = true;
            Button pausebutton = new Button { Name = "Pause", Text = "Pause", Location = new Point(130, top) };
            pausebutton.Click += (s, e) => Game1.paused = !Game1.paused;
            TextBox readout = new TextBox { Name = "readout", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            readout.Location = new Point(10, top + 35);
            readout.Size = new Size(400, ClientSize.Height - top - 45);
            Controls.AddRange(new Control[] { resetbutton, pausebutton, readout });

            Timer refresh = new Timer { Interval = 500 };
            refresh.Tick += (s, e) => readout.Text = Convert.ToString(Game1.DebugBuilder);
            refresh.Start();
        }

        private void addnumber(string label, int value, int maximum, Action<int> store)
        {
            NumericUpDown box = new NumericUpDown { Maximum = maximum, Value = value };
            box.ValueChanged += (s, e) => store((int)box.Value);
            addrow(label, box);
        }

        private void addcheck(string label, bool value, Action<bool> store)
        {
            CheckBox box = new CheckBox { Checked = value };
            box.CheckedChanged += (s, e) => store(box.Checked);
            addrow(label, box);
        }

        /// <summary>Adds the control under the label's name, so it can be found by it.</summary>
        private void addrow(string label, Control control)
        {
            Controls.Add(new Label { Text = label, Location = new Point(10, top + 3), AutoSize = true });
            control.Name = label;
            control.Location = new Point(130, top);
            Controls.Add(control);
            top += 30;
        }
    }
}
