/*
 * Drives single bugs with updateleaf against hand-built lists of bugs and plants in Game1, without
 * running the game loop. The tests check which state health selects, walking to food and eating
 * it, sleeping, births, building crops from dead bugs, gathering crops into food, hunting,
 * retargeting and the collision flag. The constructor gives each test empty lists and no health
 * decay, so health changes only through what the test is about. Private health and attack strength
 * are read and set by reflection. UpdateUntil bounds every walk, so a bug that never finishes
 * fails its test instead of looping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

namespace nodes.Tests
{
    public class LeafTests
    {
        public LeafTests()
        {
            Game1.leaves = new List<Leaf>();
            Game1.vegs = new List<Vegetation>();
            // With decay off, the health values asserted below come only from eating, sleeping or
            // being attacked. Only the first test turns decay back on.
            Game1.healthdecay = 0;
        }

        static void SetField(object owner, string name, object value) { owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value); }
        static float Health(Leaf bug) { return (float)typeof(Leaf).GetField("health", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bug); }

        static Leaf Bug(Leaf.LeafJob job, float health, float x, float y)
        {
            // Sets PosX, posy and posV to one point and adds the bug to Game1.leaves, where the
            // other bugs' searches find it.
            Leaf bug = new Leaf { currentjob = job, PosX = x, posy = y, posV = new Vector2(x, y) };
            SetField(bug, "health", health);
            Game1.leaves.Add(bug);
            return bug;
        }

        static Vegetation Plant(Vegetation.vegtype type, float x, float y)
        {
            Vegetation plant = new Vegetation { currenttype = type, currentpos = new Vector2(x, y) };
            Game1.vegs.Add(plant);
            return plant;
        }

        /// <summary>Updates the bug until done says so, at most 500 times, and returns how many updates it took.</summary>
        static int UpdateUntil(Leaf bug, System.Func<bool> done)
        {
            int updates = 0;
            while (!done() && updates < 500) { bug.updateleaf(); updates++; }
            Assert.True(done(), "the bug never finished its job");
            return updates;
        }

        [Fact]
        public void StateFollowsHealthBeforeJob()
        {
            // Decay is on here, so a single update lowers health: values just above 0 and just
            // above 40 end up dead and asleep.
            Game1.healthdecay = 100;
            Leaf dying = Bug(Leaf.LeafJob.breeder, 0.05f, 100, 100);
            dying.updateleaf();
            Assert.Equal(Leaf.leafstate.dead, dying.currentstate);
            // Health is clamped at 0 rather than going negative.
            Assert.Equal(0f, Health(dying));
            dying.updateleaf();
            // A dead bug does not move on later updates.
            Assert.Equal(new Vector2(100, 100), dying.posV);

            Leaf tired = Bug(Leaf.LeafJob.breeder, 40.05f, 100, 100);
            tired.updateleaf();
            Assert.Equal(Leaf.leafstate.sleep, tired.currentstate);

            var expected = new Dictionary<Leaf.LeafJob, Leaf.leafstate>
            {
                { Leaf.LeafJob.breeder, Leaf.leafstate.breed }, { Leaf.LeafJob.builder, Leaf.leafstate.build },
                { Leaf.LeafJob.gatherer, Leaf.leafstate.gather }, { Leaf.LeafJob.hunter, Leaf.leafstate.attack },
            };
            foreach (var job in expected)
            {
                // Health 19.9 gives Eat for every job, while 60 gives the job's own state, so
                // hunger is checked before the job.
                Leaf hungry = Bug(job.Key, 19.9f, 100, 100);
                hungry.updateleaf();
                Assert.Equal(Leaf.leafstate.Eat, hungry.currentstate);
                Leaf working = Bug(job.Key, 60f, 100, 100);
                working.updateleaf();
                Assert.Equal(job.Value, working.currentstate);
            }
        }

        [Fact]
        public void HungryBugWalksToNearestFoodAndEatsIt()
        {
            // The crop is nearer than either food but is not eaten. Of the two foods, the one at
            // distance 200 is chosen over the one at 400.
            Plant(Vegetation.vegtype.crop, 150, 100);
            Vegetation far = Plant(Vegetation.vegtype.food, 100, 500);
            Vegetation near = Plant(Vegetation.vegtype.food, 300, 100);
            Leaf bug = Bug(Leaf.LeafJob.gatherer, 10, 100, 100);
            UpdateUntil(bug, () => !Game1.vegs.Contains(near));
            Assert.True(Vector2.Distance(bug.posV, near.currentpos) < 20, "ate from " + bug.posV);
            Assert.Contains(far, Game1.vegs);
            // Eating restores health to 100, and with decay off nothing lowers it afterwards.
            Assert.Equal(100f, Health(bug));
        }

        [Fact]
        public void HungryBugIsHealedOnlyByFoodItEats()
        {
            Plant(Vegetation.vegtype.crop, 150, 100);
            Leaf bug = Bug(Leaf.LeafJob.gatherer, 10, 100, 100);
            // With only a crop present, the hungry bug stays where it is.
            for (int n = 0; n < 200; n++) bug.updateleaf();
            Assert.Equal(new Vector2(100, 100), bug.posV);

            Vegetation food = Plant(Vegetation.vegtype.food, 300, 100);
            for (int n = 0; n < 10; n++) bug.updateleaf();
            Game1.vegs.Remove(food);
            // The food vanishes mid-walk and health stays at 10, so walking toward food gives
            // nothing by itself.
            for (int n = 0; n < 200; n++) bug.updateleaf();
            Assert.Equal(10f, Health(bug));
        }

        [Fact]
        public void SleepingBugGainsHealthWhereItLies()
        {
            // At health 30 with decay off, six updates leave the bug asleep on the spot and 4
            // health higher.
            Leaf bug = Bug(Leaf.LeafJob.hunter, 30, 200, 200);
            for (int n = 0; n < 6; n++) bug.updateleaf();
            Assert.Equal(Leaf.leafstate.sleep, bug.currentstate);
            Assert.Equal(new Vector2(200, 200), bug.posV);
            Assert.Equal(34f, Health(bug));
        }

        [Fact]
        public void BreederGivesBirthAfterTheBirthTime()
        {
            // Births read these shared static fields. randombirth is turned off so that the
            // children's jobs are predictable, and it is set back at the end.
            mainform.birthtime = 20;
            mainform.birthrate = 3;
            mainform.randombirth = false;
            Leaf parent = Bug(Leaf.LeafJob.breeder, 100, 100, 100);
            Bug(Leaf.LeafJob.breeder, 100, 140, 100);
            // The partner 40 pixels away is a second breeder. The birth comes only after more
            // updates than birthtime.
            int updates = UpdateUntil(parent, () => Game1.leaves.Count > 2);
            Assert.True(updates > mainform.birthtime, "born after " + updates);
            // Two parents plus birthrate 3 children gives 5.
            Assert.Equal(5, Game1.leaves.Count);
            Assert.All(Game1.leaves.Skip(2), child => Assert.Equal(Leaf.LeafJob.breeder, child.currentjob));
            mainform.randombirth = true;
        }

        [Fact]
        public void BuilderTurnsTheNearestDeadBugIntoACrop()
        {
            Leaf body = Bug(Leaf.LeafJob.hunter, 0, 250, 120);
            Leaf farbody = Bug(Leaf.LeafJob.hunter, 0, 700, 500);
            // The bodies at health 0 are updated once, so they take the dead state before the
            // builder searches.
            body.updateleaf();
            farbody.updateleaf();
            Leaf builder = Bug(Leaf.LeafJob.builder, 38, 100, 100);
            UpdateUntil(builder, () => Game1.vegs.Count > 0);
            // The builder picks the body about 151 away over the one about 721 away, and builds
            // within 20 pixels of it.
            Assert.True(Vector2.Distance(builder.posV, body.posV) < 20, "built from " + builder.posV);
            Vegetation crop = Game1.vegs.Single();
            Assert.Equal(Vegetation.vegtype.crop, crop.currenttype);
            Assert.Equal(body.posV, crop.currentpos);
            // The body is only flagged here; Game1's update does the removal, as the trimming test
            // shows.
            Assert.True(body.remove);
            Assert.False(farbody.remove);
        }

        [Fact]
        public void GathererTurnsACropIntoFood()
        {
            Vegetation crop = Plant(Vegetation.vegtype.crop, 250, 100);
            Leaf gatherer = Bug(Leaf.LeafJob.gatherer, 100, 100, 100);
            // The crop is flagged rather than removed. The food is appended at the gatherer's
            // position, so it is the last plant in the list.
            UpdateUntil(gatherer, () => crop.remove);
            Vegetation food = Game1.vegs.Last();
            Assert.Equal(Vegetation.vegtype.food, food.currenttype);
            Assert.Equal(gatherer.posV, food.currentpos);
        }

        [Fact]
        public void HunterAttacksTheNearestBreederUntilItDies()
        {
            Leaf prey = Bug(Leaf.LeafJob.breeder, 30, 180, 100);
            Leaf other = Bug(Leaf.LeafJob.breeder, 30, 700, 500);
            Leaf hunter = Bug(Leaf.LeafJob.hunter, 100, 100, 100);
            // Attack strength is fixed by reflection, so the damage per attack is known.
            SetField(hunter, "attackstrength", 4f);
            UpdateUntil(hunter, () => Health(prey) <= 0);
            // Health reaching 0 does not change the state at once; the prey's own next update
            // makes it dead.
            prey.updateleaf();
            Assert.Equal(Leaf.leafstate.dead, prey.currentstate);
            Assert.Equal(30f, Health(other));
        }

        [Fact]
        public void HunterAttacksTheBreederItWalkedTo()
        {
            Leaf passer = Bug(Leaf.LeafJob.breeder, 30, 700, 500);
            Leaf prey = Bug(Leaf.LeafJob.breeder, 30, 400, 100);
            Leaf hunter = Bug(Leaf.LeafJob.hunter, 100, 100, 100);
            SetField(hunter, "attackstrength", 4f);
            // One update lets the hunter pick its target: the prey at distance 300 rather than the
            // passer at about 721.
            hunter.updateleaf();
            // Before each update, the passer is moved onto the hunter, and the loop stops at the
            // first damage to either bug. The passer's untouched health shows that the hunter
            // keeps the target it chose.
            UpdateUntil(hunter, () => { passer.posV = hunter.posV; return Health(prey) + Health(passer) < 60; });
            Assert.Equal(30f, Health(passer));
        }

        [Fact]
        public void ResetWhileWalkingTakesTheNewTargetsPath()
        {
            Leaf prey = Bug(Leaf.LeafJob.breeder, 30, 400, 100);
            Leaf hunter = Bug(Leaf.LeafJob.hunter, 100, 100, 100);
            SetField(hunter, "attackstrength", 4f);
            // Twenty updates put the hunter partway along its walk toward the prey at distance
            // 300.
            for (int n = 0; n < 20; n++) hunter.updateleaf();
            // The new breeder is placed at the hunter's current X, at y 250, nearer than the prey.
            Leaf nearer = Bug(Leaf.LeafJob.breeder, 30, hunter.PosX, 250);
            // resettargets makes the hunter search again, so its path turns to the nearer breeder.
            // As the test above shows, it would otherwise keep its old target.
            hunter.resettargets();
            UpdateUntil(hunter, () => Health(nearer) < 30);
            Assert.True(Vector2.Distance(hunter.posV, nearer.posV) < 20, "attacked from " + hunter.posV);
            Assert.Equal(30f, Health(prey));
        }

        [Fact]
        public void CollisionFlagShowsWhetherAnyOtherBugOverlaps()
        {
            Leaf bug = Bug(Leaf.LeafJob.breeder, 30, 100, 100);
            // Offset by 20 and 10 from the first bug, this one overlaps it, while the far one does
            // not.
            Leaf overlapping = Bug(Leaf.LeafJob.breeder, 30, 120, 110);
            Leaf far = Bug(Leaf.LeafJob.breeder, 30, 600, 400);
            overlapping.updateleaf();
            far.updateleaf();
            bug.updateleaf();
            bug.updateleaftext();
            Assert.Contains("collide=True", bug.DebugText.ToString());

            // Once the overlapping bug leaves Game1.leaves the flag turns false, so only bugs in
            // that list count.
            Game1.leaves.Remove(overlapping);
            bug.updateleaf();
            bug.updateleaftext();
            Assert.Contains("collide=False", bug.DebugText.ToString());
        }
    }
}
