using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace nodes.Tests
{
    /// <summary>Game1 run as Program runs it; frame is called after each update and ends the run when it returns false.</summary>
    class RunningGame : Game1
    {
        private readonly Func<int, bool> frame;
        private int frames;

        public RunningGame(Func<int, bool> frame) { this.frame = frame; }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (!frame(++frames) || frames > 600) Exit();
        }
    }

    public class GameTests
    {
        [Fact]
        public void StartShowsTheFormsPopulationAndItsReadout()
        {
            mainform form = new mainform();
            form.Show();
            Control readout = form.Controls["readout"];
            using (RunningGame game = new RunningGame(n => readout.Text == ""))
            {
                game.Run();
            }
            Assert.Equal(mainform.leafcount, Game1.leaves.Count);
            Assert.Equal(mainform.vegcount, Game1.vegs.Count);
            Assert.StartsWith("Gametime:", readout.Text);
            Assert.Contains("Leaf Count:" + mainform.leafcount, readout.Text);
            form.Close();
        }

        [Fact]
        public void ResetBuildsANewPopulationFromTheChangedForm()
        {
            mainform form = new mainform();
            form.Show();
            ((NumericUpDown)form.Controls["Bugs"]).Value = 7;
            ((NumericUpDown)form.Controls["Plants"]).Value = 4;
            int bugsAtStart = -1;
            using (RunningGame game = new RunningGame(n =>
            {
                if (n == 1)
                {
                    bugsAtStart = Game1.leaves.Count;
                    ((NumericUpDown)form.Controls["Bugs"]).Value = 3;
                    ((NumericUpDown)form.Controls["Plants"]).Value = 5;
                    ((Button)form.Controls["Reset"]).PerformClick();
                }
                return n < 2;
            }))
            {
                game.Run();
            }
            Assert.Equal(7, bugsAtStart);
            Assert.Equal(3, Game1.leaves.Count);
            Assert.Equal(5, Game1.vegs.Count);
            Assert.False(Game1.reset);
            form.Close();
        }

        [Fact]
        public void PauseStopsTheSimulationUntilPressedAgain()
        {
            mainform form = new mainform();
            form.Show();
            Button pause = (Button)form.Controls["Pause"];
            string atPause = null, whilePaused = null, afterPause = null;
            using (RunningGame game = new RunningGame(n =>
            {
                if (n == 10) { pause.PerformClick(); atPause = Game1.DebugBuilder.ToString(); }
                if (n == 50) { whilePaused = Game1.DebugBuilder.ToString(); pause.PerformClick(); }
                if (n == 70) afterPause = Game1.DebugBuilder.ToString();
                return n < 70;
            }))
            {
                game.Run();
            }
            Assert.StartsWith("Gametime:", atPause);
            Assert.Equal(atPause, whilePaused);
            Assert.NotEqual(atPause, afterPause);
            form.Close();
        }
    }
}
