/*
 * Simulates one bug in the plot: a bug is spawned with traits taken from its Guid, then on each
 * simulation step it picks a state from its health and job, turns that state into a target type,
 * searches the shared Game1.leaves and Game1.vegs lists for the nearest match, walks there along a
 * Bresenham line and performs the action on arrival. Actions change shared state directly: they
 * heal or hurt bugs, add new bugs, add vegetation and flag bugs or vegetation for removal, which
 * Game1.Update carries out later. Game1 calls updateleaf and then updateleaftext on each
 * simulation step and drawleaf every frame, and several settings are read from mainform's static
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

/*
A bug performs different jobs.  It can: eat, sleep, breed, build, gather and attack.

The eat job is: find nearest food, walk towards it, restore health
The breed job is: find nearest breeder, walk towards it, give birth to bugs.
The build job is: find nearest dead bug, walk towards it, turn it into a crop.
The gather job is: find nearest crop, walk to it, drop food there
The attack job is: find nearest breeder, walk to it, attack, decrease health of unit.
 */
namespace nodes
{
    public class Leaf
    {
        //public variables
        public StringBuilder DebugText;
        //private variables
        private String currenttargettext = "no target";
        /// <summary>
        /// Identity used to exclude a bug from its own searches and collision tests; bred offspring
        /// can share their parent's value.
        /// </summary>
        private Guid leafid;
        private string leafname;
        /// <summary>
        /// Index into line for the next step, and reset whenever the path is finished or the
        /// targets are reset.
        /// </summary>
        private int framecount = 0;
        public float PosX;
        public float posy;
        public Vector2 posV;
        public Vector2 posVold;
        private float rot;
        private float scale;
        private int width;
        private int height;
        private float age;
        private float speed;
        private float health;
        private bool attarget = false;
        private bool hastarget = false;
        private float minhealthtoattack = 5.5f;
        private int attackproximity = 10;
        private float attackstrength = 1f;
        public enum LeafJob { builder, breeder, hunter, gatherer };
        public enum leafstate { Eat, sleep, gather, breed, build, attack, dead };
        public enum targettype { food, mate, prey, seed, crop, point, none };
        public leafstate currentstate;
        public LeafJob currentjob;
        public targettype currenttargettype;
        private Vector2 currenttarget;
        private Leaf currenttargetleaf;
        private Vegetation currenttargetveg;
        public bool remove = false;
        public Texture2D leaftexture;
        private Random num;
        private int animframe;
        /// <summary>
        /// Collision sphere, recentred in checkcollision from the current position before each
        /// test.
        /// </summary>
        private BoundingSphere bounds;
        private int timeSinceLastFrame = 0;
        private int millisecondsPerFrame = 70;
        private bool isintersecting = false;
        /// <summary>
        /// Tick counter for performaction: each state waits until goal reaches its threshold before
        /// acting.
        /// </summary>
        private int goal=0;
        /// <summary>
        /// Path still to walk, as produced by findline; empty means no path has been built yet.
        /// </summary>
        private List<Point> line = null;
        
        public void spawnleaf()
        {
            // The Guid is drawn first because the name, scale, speed, attack strength and job
            // below are all derived from it.
            leafid = Guid.NewGuid();
            leafname = utilz.randomNameFromGuid(leafid);
            currentstate = leafstate.sleep;
            currenttargettype = targettype.none;
            PosX = utilz.randomNumberNeg(100, Game1.width - 100);
            posy = utilz.randomNumberNeg(100, Game1.height - 100);
            posV = new Vector2(PosX, posy);

            width = 60;
            height = 60;
            rot = 0f;
            age = utilz.randomNumber(3);
            health = utilz.randomNumber(60);
            // Scale is (value + 1) * 0.1 with a floor of 0.7: a value of 3 gives 0.4, which is
            // raised to 0.7, while 9 gives 1.0.
            scale = (utilz.intfromguid(leafid, 1) + 1) * 0.1f;
            if (scale < .7f) 
            {
                scale = .7f;
            }
            speed = utilz.intfromguid(leafid, 3);
            attackstrength = utilz.intfromguid(leafid, 4);
            int baseNumber = utilz.intfromguid(leafid, 0);
            // The four ranges cover every integer, so a job is always assigned: up to 3 builder, 4
            // to 7 gatherer, 8 to 11 breeder, 12 and above hunter.
            if (baseNumber <= 3) 
            {
                currentjob = LeafJob.builder;
            }

            if (baseNumber >= 4 && baseNumber <= 7)
            {
                currentjob = LeafJob.gatherer;
            }

            if (baseNumber >= 8 && baseNumber <= 11)
            {
                currentjob = LeafJob.breeder;
            }
            
            if (baseNumber >= 12) 
            {
                currentjob = LeafJob.hunter;
            }
            animframe = utilz.randomNumber(8);
            // The sphere is centred on the scaled sprite's middle, but its radius is half the
            // unscaled width, 30.
            Vector3 temp = new Vector3(width * scale / 2 + PosX, height * scale / 2 + posy, 0f);
            bounds = new BoundingSphere(temp, width / 2);
            line = new List<Point>();
        }

        public Leaf()
        {            
            spawnleaf();
            DebugText = new System.Text.StringBuilder();
            
        }

        /// <summary>
        /// Draws one 60 by 60 frame from a horizontal strip at the bug's position, followed by its
        /// name in a colour that matches its job.
        /// </summary>
        public void drawleaf(SpriteBatch insb, Texture2D leaftextureanim, GameTime gt)
        {
            int maxanimframes = 9;
            // A paused, dead or sleeping bug is held on frame 0, because any frame it advances to
            // is larger than 0 and is reset at once.
            if (Game1.paused || currentstate == leafstate.dead || currentstate == leafstate.sleep)
            {
                maxanimframes = 0;
                animframe = 0;
            }
            // The source rectangle is taken before the frame advances, so this call draws the
            // frame chosen on the previous call.
            Rectangle animframerect = new Rectangle(animframe * width, 0, width, height);
            timeSinceLastFrame += gt.ElapsedGameTime.Milliseconds;
            if (timeSinceLastFrame > millisecondsPerFrame)
            {
                   timeSinceLastFrame -= millisecondsPerFrame;

                   // Advance the frame
                   animframe++;
               }
            // With maxanimframes 9 the frames cycle 0 to 9: when frame 9 is passed, animframe
            // becomes 10 and is wrapped back to 0.
            if (animframe > maxanimframes)
            {
                animframe = 0;
            }
            if (currentstate != leafstate.dead)
            {
                insb.Draw(leaftextureanim, new Vector2((int)PosX, (int)posy), animframerect, Color.White * .9f, rot, new Vector2(0, 0), scale, SpriteEffects.None, 0.0f);
            }
            else
            {
                // A dead bug always uses Game1.DeadBugTexture, whatever texture the caller passed
                // in.
                insb.Draw(Game1.DeadBugTexture, new Vector2((int)PosX, (int)posy), animframerect, Color.White * .9f, rot, new Vector2(0, 0), scale, SpriteEffects.None, 0.0f);
            }

                Color textColor = new Color();
                if (currentjob == LeafJob.breeder)
                {
                    textColor = Color.Blue;
                }

                if (currentjob == LeafJob.builder)
                {
                    textColor = Color.Purple;
                }

                if (currentjob == LeafJob.gatherer)
                {
                    textColor = Color.Green;
                }

                if (currentjob == LeafJob.hunter)
                {
                    textColor = Color.Red;
                }

                // The name is offset by 45 pixels on each axis from the sprite's top-left corner.
                Vector2 drawpos = new Vector2((int)PosX, (int)posy) + new Vector2(45, 45);
                // Drawn first, this black copy sits under the coloured name.
                // Color.Black*6 scales every channel, so alpha saturates at fully opaque.
                insb.DrawString(Game1.spriteFont2, leafname, drawpos, Color.Black*6);
                insb.DrawString(Game1.spriteFont, leafname, drawpos, textColor*.9f);
            
        }
        
        /// <summary>
        /// Rebuilds the debug text from scratch on each call; Game1.Update appends it to
        /// Game1.DebugBuilder straight after updateleaf.
        /// </summary>
        public void updateleaftext()
        {
            DebugText.Clear();
            DebugText.AppendLine("");
            DebugText.AppendLine("Name: " + leafname + ", the " + currentjob );
            DebugText.AppendLine("State:" + currentstate + "ing   (collide=" + isintersecting + ")");
            DebugText.AppendLine("pos:" + PosX + " " + posy);
            DebugText.AppendLine("target: " + currenttargettype + " " + currenttargettext + " at " + currenttarget); 
            DebugText.AppendLine("Goal: " + goal + " at target? " + attarget);
            DebugText.AppendLine("Hlth:" + health);
            DebugText.AppendLine("Age: " + age + " Scale: " + scale + " Speed: " + speed);

        }
        
        
        public void updateleaf()
        {
            // A dead bug does nothing here, not even the collision check, and stays in the list
            // until a builder flags it for removal.
            if (currentstate == leafstate.dead) {
            
            }
            else
            {
                // Health decays by healthdecay / 1000 per update and is clamped at zero; a
                // healthdecay of 50 costs 0.05 per update.
                health -= (Game1.healthdecay*.001f);
                if (health < 0f) {
                    health = 0f;
                }
                age += 0.01f;

                

                // The order matters: the state comes first, a target type is chosen only when none
                // is set, a search runs only when there is no target, and only then does the bug
                // move or act.
                choosestate();

                if (currenttargettype == Leaf.targettype.none)
                    choosetargettype();

                if (!hastarget)
                {
                    findatarget();
                }

                // With nothing found the bug waits where it is and searches again next update.
                if (hastarget && !attarget)
                {
                    updatePosition();
                }
                else if (attarget)
                {
                    // The path index is reset before acting, so a path built after resettargets
                    // starts from its first point.
                    framecount = 0;
                    performaction();
                }
                checkcollision();
            }
        }
        
        /// <summary>
        /// Thresholds are checked from the lowest up: 0 or less is dead, under 20 eat, under 40
        /// sleep, and otherwise the job decides; a health of 35 gives sleep whatever the job.
        /// </summary>
        public void choosestate()
        {
            if (health <= 0f)
            {
                currentstate = leafstate.dead;
                return;
            }
            if (health < 20f)
            {
                currentstate = leafstate.Eat;
                return;
            }
            if (health < 40f)
            {
                currentstate = leafstate.sleep;
                return;
            }
            switch (currentjob)
            {
                case LeafJob.breeder:
                    {
                        currentstate = leafstate.breed;
                        return;
                    }
                case LeafJob.builder:
                    {
                        currentstate = leafstate.build;
                        return;
                    }
                case LeafJob.gatherer:
                    {
                        currentstate = leafstate.gather;
                        return;
                    }
                case LeafJob.hunter:
                    {
                        currentstate = leafstate.attack;
                        return;
                    }
                default:
                    {
                        return;
                    }
            }

        }
        
        
        /// <summary>
        /// Maps the state to what it looks for; sleep and dead map to none, which findatarget
        /// treats as targeting the bug's own position.
        /// </summary>
        public void choosetargettype()
        {
            switch (currentstate)
            {
                case leafstate.Eat:
                    {
                        currenttargettype = targettype.food;
                        break;

                    }
                case leafstate.breed:
                    {

                        currenttargettype = targettype.mate;
                        break;

                    }
                case leafstate.attack:
                    {
                        currenttargettype = targettype.prey;
                        break;

                    }
                case leafstate.build:
                    {
                        currenttargettype = targettype.seed;
                        break;

                    }
                case leafstate.gather:
                    {
                        currenttargettype = targettype.crop;
                        break;

                    }
                case leafstate.sleep:
                    {
                        currenttargettype = targettype.none;
                        break;

                    }
                case leafstate.dead:
                    {
                        currenttargettype = targettype.none;
                        break;

                    }
            }

        }

        /// <summary>
        /// Every search keeps the nearest match under 1000 distance and sets hastarget. If nothing
        /// qualifies, hastarget stays false and the target references keep their earlier values.
        /// </summary>
        public void findatarget()
        {
            switch (currenttargettype)
            {
                case targettype.food:
                    {
                        getCloseVegPos(Vegetation.vegtype.food);
                        break;
                    }

                case targettype.mate:
                    {
                        // Both mate and prey search for the nearest live breeder, so hunters and
                        // breeders go after the same kind of bug.
                        getCloseLeaf(LeafJob.breeder);

                        break;
                    }
                
                case targettype.prey:
                    {
                        getCloseLeaf(LeafJob.breeder);
                        break;
                    }

                case targettype.seed:
                    {
                        getCloseLeaf(leafstate.dead);
                        break;
                    }
                case targettype.crop:
                    {
                        getCloseVegPos(Vegetation.vegtype.crop);
                        break;
                    }

                case targettype.none:
                    {
                        // Targeting its own position makes the bug arrive almost at once: the path
                        // has a single point, and the next updatePosition finds it too short and
                        // sets attarget.
                        currenttarget = posV;
                        hastarget = true;
                        break;
                    }
                default:
                    {
                        // Reached by targettype.point: the target is set to the bug's own position
                        // but hastarget is not set, so the search runs again on the next update.
                        currenttarget = posV;
                        break;
                    }
            }
        }

        /// <summary>
        /// isintersecting is true when any other bug's sphere overlaps this one. Its own entry is
        /// excluded by comparing ids.
        /// </summary>
        public void checkcollision()
        {
            // The centre is recomputed because the position may have changed since the last check;
            // other bugs' spheres reflect the positions they had at their own last check.
            bounds.Center = new Vector3(width * scale / 2 + PosX, height * scale / 2 + posy, 0f);
            isintersecting = false;
            foreach (Leaf p1 in Game1.leaves)
            {
                if (bounds.Intersects(p1.bounds) && p1.leafid != leafid)
                {
                    isintersecting = true;
                }

            }
        }

        /// <summary>
        /// The first call after a reset only builds the path and does not move; each later call
        /// takes one step along it.
        /// </summary>
        public void updatePosition()
        {
            if(line.Count == 0){
                line =findline(Game1.grid, (int)PosX, (int)posy, (int)currenttarget.X, (int)currenttarget.Y);
            }
            else{
            // A step reads line[framecount], removes it and then increments framecount, so the bug
            // lands on every second point of the path: from points p0 to p19 it visits p0, p2, p4
            // and so on.
            if (line.Count > 8 && framecount < line.Count)
            {
                //move to point in line
                Point temp = line[framecount];
                PosX = temp.X;
                posy = temp.Y;
                posV.X = PosX;
                posV.Y = posy;
                line.RemoveAt(framecount);
                framecount++;
            }
            else
            {
                // Arrival happens once the path shrinks to 8 points or fewer, or once framecount
                // reaches the remaining count; a 20 point path ends after 10 steps, short of the
                // last point, and a path of 8 points or fewer ends without a single step.
                posVold = posV;
                line.Clear();
                framecount = 0;
                attarget = true;
            }
            }
        }

        /// <summary>
        /// Each state waits a set number of ticks, counted in goal, before acting. Only Eat, breed,
        /// build, gather and sleep reset their targets when they finish. Attack keeps hitting the
        /// same target until it has no health left.
        /// </summary>
        public void performaction()
        {

            switch (currentstate)
            {
                case leafstate.Eat:
                    {
                        //eat the food and remove it from the game state
                        if (goal < 30)
                        {
                            goal++;
                            return;
                        }
                        if (currenttargetveg != null)
                        {
                            // The entry is found again by vegid, because the stored reference may
                            // already have been removed by another bug. If it is gone, the bug is
                            // not healed.
                            Vegetation vegtoremove = Game1.vegs.Find(x => x.vegid == currenttargetveg.vegid);
                            currenttargettext = currenttargettext + "food";
                            if (vegtoremove != null)
                            {
                                Game1.vegs.Remove(vegtoremove);
                                health = 100;
                            }
                        }
                        resettargets();
                        break;
                    }
                case leafstate.breed:
                    {
                        
                        // The breeding delay and the litter size come from mainform.birthtime and
                        // mainform.birthrate.
                        if (goal <mainform.birthtime )
                        {
                            goal++;
                            return;
                        }
                        for (int n = 0; n < mainform.birthrate; n++)
                        {
                            Leaf leaftoadd = new Leaf();
                            if (!mainform.randombirth)
                            {
                                leaftoadd.currentjob = LeafJob.breeder;
                                // Offspring that take the parent's leafid are skipped by the
                                // parent's searches and collision checks, and by each other's,
                                // because those tests compare ids.
                                leaftoadd.leafid = leafid;
                            }
                            Game1.leaves.Add(leaftoadd);
                        }
                        resettargets();
                        break;
                    }
                case leafstate.attack:
                    {
                        // goal is not reset after an attack, so once the 5-tick wait is over the
                        // hunter strikes on every later tick: with strength 4 and target health 10
                        // the target goes to 6, 2 and then -2, and the next tick resets the
                        // targets.
                        if (goal < 5)
                        {
                            goal++;
                            return;
                        }                        
                        if (currenttargetleaf != null && currenttargetleaf.health > 0)
                        {
                            currenttargettext = currenttargettext +  Environment.NewLine + "Target name: " + currenttargetleaf.leafname;
                            // The target's health can go below zero here; the target turns dead
                            // only when its own choosestate runs.
                            currenttargetleaf.health -= attackstrength; //lower the health in lieu of actually attacking
                        }
                        else
                        {
                            resettargets();
                        }

                        
                        break;
                    }
                case leafstate.build:
                    {
                        //turn the dead bug into a crop
                        if (goal < 5)
                        {
                            goal++;
                            return;
                        }
                        // If the chosen bug is no longer dead, or the reference is null, nothing
                        // happens and the targets are kept, so the builder tries again on the next
                        // tick.
                        if (currenttargetleaf != null && currenttargetleaf.currentstate == leafstate.dead)
                        {
                            currenttargettext = currenttargetleaf.leafname;
                            // Flagging the dead bug makes Game1.Update drop it on the next
                            // simulation step, and the new crop is placed where it lay.
                            currenttargetleaf.remove = true;
                            Vegetation newveg = new Vegetation();
                            newveg.currenttype = Vegetation.vegtype.crop;
                            newveg.currentpos = currenttargetleaf.posV;
                            Game1.vegs.Add(newveg);                                
                            resettargets();
                        }
                        break;
                    }
                case leafstate.gather:
                    {
                        if (goal < 5)
                        {
                            goal++;
                            return;
                        }
                        //gather from the crop and drop food
                        if (currenttargetveg != null)
                            {
                                Vegetation newveg = new Vegetation();
                                newveg.currenttype = Vegetation.vegtype.food;
                                // Food is dropped at the gatherer's own position, which is at or
                                // near the crop because arrival ends the walk there.
                                newveg.currentpos = posV;
                                Game1.vegs.Add(newveg);
                                // The crop is only flagged; Game1.Update removes it after its next
                                // updateveg call.
                                currenttargetveg.remove = true;
                                resettargets();
                            }
                        
                        break;
                    }
                case leafstate.sleep:
                    {
                        // Sleeping gains 1 health per tick at the target. choosestate leaves sleep
                        // once health reaches 40, so the targets are cleared for the next job.
                        health += 1;
                        if (health >= 40)
                        {
                            resettargets();
                        }
                        break;
                    }
            }

        }

        /// <summary>
        /// Clears every piece of target state, so the next updateleaf picks a target type, searches
        /// and builds a new path; currenttarget and currenttargettext keep their old values.
        /// </summary>
        public void resettargets()
        {
            goal = 0;
            currenttargetleaf = null;
            currenttargetveg = null;
            currenttargettype = targettype.none;
            hastarget = false;
            attarget = false;
            line.Clear();
            framecount = 0;
        }

        public Boolean closetotarget()
        {
            
            // Uses a closeness margin of 30 between the target and the current position.
            return utilz.aretwovectorsclose(currenttarget, posV, 30);
        }

        /// <summary>
        /// Keeps the nearest live bug with the given job, not counting this bug's own id, whose
        /// distance is under 1000; because the comparison is strict, the first bug found wins a
        /// tie.
        /// </summary>
        public void getCloseLeaf(LeafJob leafjob )
        {
            // Every improvement overwrites the target fields as it goes, so when nothing qualifies
            // the previous target fields stay as they were.
            int nearest = 1000;

            foreach(Leaf temp in Game1.leaves)
            {
                int dist = utilz.distancebetweenvectors(temp.posV, posV);
                if (dist < nearest && temp.leafid != leafid && temp.currentjob == leafjob && temp.currentstate != leafstate.dead)
                {
                    currenttargetleaf = temp;
                    currenttarget = temp.posV;
                    hastarget = true;
                    nearest = dist;
                    currenttargettext = "Target Dist:" + nearest;
                }
            }
        }

        /// <summary>
        /// Same search keyed on state instead of job; there is no separate dead filter, because the
        /// state being searched for is the filter.
        /// </summary>
        public void getCloseLeaf(leafstate leafstate)
        {
            int nearest = 1000;

            foreach (Leaf temp in Game1.leaves)
            {
                int dist = utilz.distancebetweenvectors(temp.posV, posV);
                if (dist < nearest && temp.leafid != leafid && temp.currentstate == leafstate)
                {
                    currenttargetleaf = temp;
                    currenttarget = temp.posV;
                    hastarget = true;
                    nearest = dist;
                    currenttargettext = "TarDist:" + nearest;
                }
            }
        }

        public void getCloseVegPos(Vegetation.vegtype vegtype)
        {
            // The type filter runs before the distance scan, and the same 1000 cap and strict
            // comparison apply.
            IEnumerable<Vegetation> candidates = Game1.vegs.Where(x => x.currenttype == vegtype);
            int nearest = 1000;
            foreach (Vegetation temp in candidates)
            {
                int dist = utilz.distancebetweenvectors(temp.currentpos, posV);
                if (dist < nearest)
                {
                    currenttargetveg = temp;
                    currenttarget = temp.currentpos;
                    hastarget = true;
                    nearest = dist;
                    currenttargettext = "Dist:" + nearest;
                }
            }
        }
        
        /// <summary>
        /// Returns the vegid of the nearest vegetation of that type within 1000, but leaves the
        /// target fields alone apart from the debug text.
        /// </summary>
        public Guid getCloseVeg(Vegetation.vegtype vegtype)
        {
            IEnumerable<Vegetation> candidates = Game1.vegs.Where(x => x.currenttype == vegtype);
            // When nothing qualifies, the id returned belongs to this freshly created Vegetation,
            // not to any entry in Game1.vegs.
            Vegetation thevegtoreturn = new Vegetation();
            int nearest = 1000;
            
            foreach (Vegetation temp in candidates)
            {
                int dist = utilz.distancebetweenvectors(temp.currentpos, posV);
                if (dist < nearest)
                {
                    thevegtoreturn = temp;
                    nearest = dist;
                    currenttargettext = "TarDist:" + nearest;
                }
            }
            return thevegtoreturn.vegid;
        }
        
        public Vector2 moveaimlessly()
        {
            Vector2 returnvect = new Vector2();
            // X and Y come from two separate utilz.randomDirection calls, so the two offsets are
            // drawn independently.
            returnvect.X = (int)PosX + utilz.randomDirection().X;
            returnvect.Y = (int)posy + utilz.randomDirection().Y;
            return returnvect;
        }
        
        /// <summary>
        /// Bresenham's line between two integer points, returning both endpoints and max(dx, dy) +
        /// 1 points in all; (0,0) to (3,1) yields (0,0), (1,0), (2,1), (3,1).
        /// </summary>
        public static List<Point> findline(List<Point> grid, int x0,int y0, int x1,int y1){

            List<Point> returnline = new List<Point>();
            int dx = Math.Abs(x1-x0);
            int dy = Math.Abs(y1-y0);
            int sx = (x0 < x1) ? 1 : -1;
            int sy = (y0 < y1) ? 1 : -1;
            // err tracks the gap between the ideal line and the drawn pixels; dx - dy starts it
            // balanced between the two axes.
            int err = dx-dy;
            int e2;

            int x = x0;
            int y = y0;
            while(true){

                returnline.Add(new Point(x,y));

                if (x == x1 && y ==y1){
                     break;
                }

                e2 = 2*err;
                // Stepping x when e2 > -dy and y when e2 < dx allows a diagonal step when both
                // tests pass, which keeps the path connected and gives exactly one point per step.
                if (e2 > -1 * dy){
                   err = err - dy;
                   x = x + sx;
                }

                if (e2 < dx){
                  err = err + dx;
                  y = y + sy;
                }
            }
            return returnline;
        }
    }
}
