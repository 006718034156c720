/*
 * Draws a scatter of faint background quads and a set of plants, and ages the plants over time.
 * PlotBackground picks random positions and scales once, then redraws them each frame with a small
 * time-driven shimmer. Each Vegetation gets a random position, kind and age; updateveg ages it and
 * keeps the shared Game1.vegs list topped up, while drawveg picks a texture from kind, state and
 * age.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace nodes
{

    public class PlotBackground
    {
        /// <summary>
        /// The constructor fills plots and plotrandoms in step, so index x pairs a position with
        /// the value that is doubled into its draw scale.
        /// </summary>
        private int maxnumberofplots = 100;
        private Texture2D currenttexture;
        private List<Vector2> plots;
        private List<float> plotrandoms;
        private float rot;
        private float scale;
        private Rectangle sourceR;

        public PlotBackground()
        {
            plots = new List<Vector2>();
            for (int x = 0; x < maxnumberofplots; x++)
            {
                plots.Add(new Vector2(utilz.randomNumberNeg(-(utilz.randomNumberNeg(0, 800)), Game1.width), utilz.randomNumberNeg(-(utilz.randomNumberNeg(0, 800)), Game1.height)));
            }

            plotrandoms = new List<float>();

            for (int x = 0; x < maxnumberofplots; x++)
            {
                plotrandoms.Add(utilz.randomFloat(3));
            }



        }

        public void DrawBackground(SpriteBatch insb, GameTime gt)
        {
            // The texture and its full source rectangle are fetched on every call, so Game1.bgquad
            // must be loaded before the first draw.
            currenttexture = Game1.bgquad;
            sourceR = new Rectangle(0, 0, currenttexture.Width, currenttexture.Height);

            // Milliseconds is only the 0 to 999 part of elapsed time and the integer division
            // happens before conversion, so n steps through 0 to 9 every 100 ms; at 1.25 s, n is 2
            // and shimmer is sin(2), about 0.91.
            double n = gt.TotalGameTime.Milliseconds / 100;

            float shimmer = (float)Math.Sin(n);



            for (int x = 0; x < plots.Count; x++)
            {
                // The offset of shimmer/100 and rotation of shimmer/10000 stay below a pixel and a
                // degree, so plots barely shimmer. Each plot keeps its own scale factor throughout.
                insb.Draw(currenttexture, new Vector2(plots[x].X+(shimmer/100f), plots[x].Y+(shimmer/100f)), sourceR, Color.White*0.4f, shimmer/10000f, new Vector2(), plotrandoms[x]*2f, SpriteEffects.None, 0);
            }

        }

    }

    public class Vegetation
    {
        public enum vegstate { growing, mature, dead }
        public enum vegtype { crop, weed, pile, food}

        public Texture2D WeedTexture1, WeedTexture2, WeedTexture3, WeedTexture4, currenttexture;
        int textureid;
        public Guid vegid;

        private List<Point> vegpoints = new List<Point>();
        public float age;
        public vegtype currenttype;
        public vegstate currentstate;
        public int ageint;
        int width, height;
        public Vector2 currentpos;
        public bool remove=false;

        public Vegetation()
        {
            vegid = Guid.NewGuid();

            height = Game1.height;
            width = Game1.width;

            age = utilz.randomNumber(5);
            currentpos.X = utilz.randomNumber(width - 100);
            currentpos.Y = utilz.randomNumber(height - 100);

            // textureid matters only for weeds, where drawveg maps 0 to 3 onto VegTexture1 to
            // VegTexture4.
            textureid = utilz.randomNumber(3);

            if (utilz.randomboolean()) { currenttype = vegtype.crop; }
            else {  currenttype = vegtype.weed; }

            // This switch sets the final kind: 1 and 3 give crop, 2 gives food, 0 gives weed and
            // any other value gives food, so the constructor never makes a pile.
            switch (utilz.randomNumber(4))
            {
                case 1:
                    currenttype = vegtype.crop;
                    break;
                case 2:
                    currenttype = vegtype.food;
                    break;
                case 3:
                    currenttype = vegtype.crop;
                    break;
                case 0:
                    currenttype = vegtype.weed;
                    break;
                default:
                    currenttype = vegtype.food;
                    break;
            }

            currenttexture = null;

        }

        /// <summary>
        /// Later checks override earlier ones: dead replaces any kind's texture, and a texture that
        /// is still null falls back to FoodTexture. currenttexture persists between calls.
        /// </summary>
        public void drawveg(SpriteBatch insb)
        {
            if (currenttype == vegtype.weed)
            {
                if(textureid==0) { currenttexture = Game1.VegTexture1; }
                if(textureid==1) { currenttexture = Game1.VegTexture2; }
                if(textureid==2) { currenttexture = Game1.VegTexture3; }
                if(textureid==3) { currenttexture = Game1.VegTexture4; }
            }

            if (currenttype == vegtype.crop)
            {
                // A growing crop shows a stage by the whole part of its age, so age 2.7 gives
                // CropTexture3; from age 3, or once mature, it shows CropTexture4.
                if (currentstate == vegstate.growing && (int)age == 0) { currenttexture = Game1.CropTexture1; }
                if (currentstate == vegstate.growing && (int)age == 1) { currenttexture = Game1.CropTexture2; }
                if (currentstate == vegstate.growing && (int)age == 2) { currenttexture = Game1.CropTexture3; }
                if (age >= 3) { currenttexture = Game1.CropTexture4; }
                if (currentstate == vegstate.mature) { currenttexture = Game1.CropTexture4; }
            }

            if(currenttype==vegtype.pile) { currenttexture = Game1.VegPileTexture1; }

            if (currenttype == vegtype.food) { currenttexture = Game1.FoodTexture; }

            if(currentstate==vegstate.dead) { currenttexture = Game1.VegDeadTexture; }

            if (currenttexture == null) { currenttexture = Game1.FoodTexture; }

           
            insb.Draw(currenttexture, new Vector2(currentpos.X, currentpos.Y),  Color.White*0.8f);
        }

        public  void updateveg()
        {
            // At 0.001 per call, going from age 0 past 5 takes over 5000 calls.
            age += 0.001f;
            ageint = (int)age;

            // At age 30 or more this leaves the state unchanged, and it never sets dead; piles
            // stay growing at any age.
            if (age > 5.0f && age < 30f) { currentstate = vegstate.mature; }
            if (age <= 5.0f) { currentstate = vegstate.growing; }

            if(currenttype==vegtype.pile) { currentstate = vegstate.growing; }

            

            // The count includes this plant, and at most one plant is added per call, so a
            // shortfall below Game1.vegcount refills over several calls.
            if (Game1.vegs.Where(x => x.currentstate != vegstate.dead).Count() < Game1.vegcount)
            {
                Game1.vegs.Add(new Vegetation());
            }

        }
    }
}
