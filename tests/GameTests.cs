/*
 * Runs the whole game through the framework loop and checks what the settings form and Game1
 * share: the starting population, Reset, Pause, the trimming of bugs, and the refilling and
 * pictures of plants. Each test drives the game through a RunningGame callback, which sees the
 * frame number after each update and can act on the form or on Game1's static lists between
 * updates. The counts, switches and lists are static, and values set on a form stay in mainform's
 * fields for later tests. Parallel test runs are therefore turned off for the assembly, so that no
 * two games touch this state at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
            // The 600-frame cap ends a run whose callback never returns false. At the loop's
            // roughly 60 ticks a second, that is about ten seconds.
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
            // The form's own 500 ms timer fills the readout, and it ticks inside the game's
            // Application.Run loop. The run therefore lasts until the first refresh of the
            // readout.
            using (RunningGame game = new RunningGame(n => readout.Text == ""))
            {
                game.Run();
            }
            Assert.Equal(mainform.leafcount, Game1.leaves.Count);
            // The start holds one plant more than the Plants setting.
            Assert.Equal(mainform.vegcount + 1, Game1.vegs.Count);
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
                    // Frame 1 comes after the first update, so this count is the population built
                    // at start from the values set before Run.
                    bugsAtStart = Game1.leaves.Count;
                    ((NumericUpDown)form.Controls["Bugs"]).Value = 3;
                    ((NumericUpDown)form.Controls["Plants"]).Value = 5;
                    ((Button)form.Controls["Reset"]).PerformClick();
                }
                // Returning true at frame 1 lets the second update run, and that update takes up
                // the pending reset. The run then ends after frame 2.
                return n < 2;
            }))
            {
                game.Run();
            }
            Assert.Equal(7, bugsAtStart);
            Assert.Equal(3, Game1.leaves.Count);
            Assert.Equal(5 + 1, Game1.vegs.Count);
            // The flag is cleared once Game1 has acted on it, so one click gives one reset.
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
                // The click comes after update 10, so atPause holds that update's text. Updates 11
                // to 50 run paused, which is why whilePaused must equal it.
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
        [Fact]
        public void FlaggedBugsAreRemovedAndTheOldestGoesAbove200()
        {
            // There are 202 bugs, with the one at index 100 flagged. Removing it leaves 201, and
            // trimming to 200 drops the oldest, index 0, so index 1 ends up first.
            List<Leaf> crowd = Enumerable.Range(0, 202).Select(n => new Leaf()).ToList();
            crowd[100].remove = true;
            using (RunningGame game = new RunningGame(n =>
            {
                // The list is swapped in after update 1, so update 2 does both the removal and the
                // trim.
                if (n == 1) Game1.leaves = new List<Leaf>(crowd);
                return n < 2;
            }))
            {
                game.Run();
            }
            Assert.Equal(200, Game1.leaves.Count);
            Assert.DoesNotContain(crowd[100], Game1.leaves);
            Assert.DoesNotContain(crowd[0], Game1.leaves);
            Assert.Same(crowd[1], Game1.leaves[0]);
        }

        [Fact]
        public void PlantsRefillGrowAndShowTheirPicture()
        {
            Vegetation pile = null;
            int afterLoss = 0;
            using (RunningGame game = new RunningGame(n =>
            {
                if (n == 1)
                {
                    pile = Game1.vegs.Single(v => v.currenttype == Vegetation.vegtype.pile);
                    // Three plants are removed after update 1: vegcount + 1 at the start minus 3
                    // gives vegcount - 2. The next five updates must refill to vegcount, one below
                    // the starting count, while keeping the pile at the centre.
                    Game1.vegs.RemoveRange(0, 3);
                    afterLoss = Game1.vegs.Count;
                }
                return n < 6;
            }))
            {
                game.Run();
                Assert.Equal(new Vector2(Game1.width / 2, Game1.height / 2), pile.currentpos);
                Assert.Equal(mainform.vegcount - 2, afterLoss);
                Assert.Equal(mainform.vegcount, Game1.vegs.Count);
                Assert.Contains(pile, Game1.vegs);

                // The batch draws on the game's device, which Dispose releases, so these checks
                // stay inside the using block.
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                // Builds a plant of the given type and age and lets updateveg derive its state. It
                // then optionally overrides that state and returns the texture that drawveg
                // picked.
                Func<Vegetation.vegtype, float, Vegetation.vegstate?, Texture2D> picture = (type, age, state) =>
                {
                    Vegetation plant = new Vegetation { currenttype = type, age = age };
                    plant.updateveg();
                    if (state.HasValue) plant.currentstate = state.Value;
                    plant.drawveg(batch);
                    return plant.currenttexture;
                };
                // Crop ages 0.5, 1.5, 2.5 and 5.5 each pick a different picture, so the crop's
                // stages change between these ages.
                Assert.Same(Game1.CropTexture1, picture(Vegetation.vegtype.crop, 0.5f, null));
                Assert.Same(Game1.CropTexture2, picture(Vegetation.vegtype.crop, 1.5f, null));
                Assert.Same(Game1.CropTexture3, picture(Vegetation.vegtype.crop, 2.5f, null));
                Assert.Same(Game1.CropTexture4, picture(Vegetation.vegtype.crop, 5.5f, null));
                Assert.Same(Game1.VegPileTexture1, picture(Vegetation.vegtype.pile, 8f, null));
                Assert.Same(Game1.FoodTexture, picture(Vegetation.vegtype.food, 0f, null));
                // A weed may show any of three pictures, so only membership is checked.
                Assert.Contains(picture(Vegetation.vegtype.weed, 0f, null), new[] { Game1.VegTexture1, Game1.VegTexture2, Game1.VegTexture3 });
                // A dead state gives the dead picture, whatever the plant's type.
                Assert.Same(Game1.VegDeadTexture, picture(Vegetation.vegtype.food, 0f, Vegetation.vegstate.dead));
            }

            // Outside the game, a crop of age 5 counts as mature while a pile of the same age is
            // still growing.
            Vegetation ripe = new Vegetation { currenttype = Vegetation.vegtype.crop, age = 5f };
            ripe.updateveg();
            Assert.Equal(Vegetation.vegstate.mature, ripe.currentstate);
            Vegetation heap = new Vegetation { currenttype = Vegetation.vegtype.pile, age = 5f };
            heap.updateveg();
            Assert.Equal(Vegetation.vegstate.growing, heap.currentstate);
        }
    }
}
