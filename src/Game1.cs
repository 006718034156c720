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


namespace nodes
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        
        public static SpriteFont spriteFont;
        public static SpriteFont spriteFont2;
        
        public static int width = 900;
        public static int height = 600;
        public static int leafcount = 0;
        public static int vegcount = 0;
        public static int healthdecay = 0;
        public static bool randomveg = false;
        

        //textures 
        
        
        private List<Texture2D> bugtextures;
        private Texture2D pointertexture;
        private Texture2D bug_b; 
        private Texture2D bug_r; 
        private Texture2D bug_g; 
        private Texture2D bug_p; 
        public static Texture2D DeadBugTexture;
        
        public static Texture2D VegTexture1; 
        public static Texture2D VegTexture2; 
        public static Texture2D VegTexture3; 
        public static Texture2D VegTexture4; 
        public static Texture2D VegDeadTexture; 
        public static Texture2D VegPileTexture1; 
        public static Texture2D VegPileTexture2; 
        public static Texture2D FoodTexture;
        public static Texture2D CropTexture1; 
        public static Texture2D CropTexture2; 
        public static Texture2D CropTexture3; 
        public static Texture2D CropTexture4; 
        
        public static Texture2D bgquad;

        private int framecounter;
        public static bool paused;
        public static List<Leaf> leaves;
        public static List<Vegetation> vegs;
        public static List<Point> grid = new List<Point>(height * width);
        public static PlotBackground bgobject;
        public static StringBuilder DebugBuilder; 

        //button inputs from mainform
        public static bool reset = false;

        mainform ui;
        
        /// <summary>
        /// The window size is fixed from the static width and height, 900 by 600.
        /// </summary>
        public Game1()
        {
            framecounter = 0;
            DebugBuilder = new StringBuilder();
            graphics = new GraphicsDeviceManager(this);
            ui = new mainform();
            ui.Activate();
            
            paused = false;
            graphics.IsFullScreen = false;
            graphics.PreferredBackBufferHeight = height;
            graphics.PreferredBackBufferWidth = width;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Restart calls Initialize again, which rebuilds all bugs and vegetation from the form's
        /// current settings.
        /// </summary>
        public void Restart()
        {
            Initialize();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        
        protected override void Initialize()
        {
            //Initial loading from forms
            leaves = new List<Leaf>();
            vegs = new List<Vegetation>(); 
            bgobject = new PlotBackground();
            leafcount = mainform.leafcount;
            vegcount = mainform.vegcount;
            
            randomveg = mainform.randomveg;
            healthdecay = mainform.healthdecay;
            //object and game build
            for (int n= 0; n < leafcount; n++){
                leaves.Add(new Leaf());
            }

            for (int n = 0; n < vegcount; n++)
            {
                Vegetation tempveg = new Vegetation();
                if (!randomveg) 
                {
                    tempveg.currenttype = Vegetation.vegtype.food;
                }
                vegs.Add(tempveg);
            }
            Vegetation pile = new Vegetation();
            pile.currenttype = Vegetation.vegtype.pile;
            pile.currentpos = new Vector2(width / 2, height / 2);
            vegs.Add(pile);
            paused = false;
            base.Initialize();
        }

        
        
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures, after releasing the one
            // an earlier start made
            if (spriteBatch != null)
            {
                spriteBatch.Dispose();
            }
            spriteBatch = new SpriteBatch(GraphicsDevice);

            //load fonts
            spriteFont = Content.Load<SpriteFont>("SpriteFont1");
            spriteFont2 = Content.Load<SpriteFont>("SpriteFont2");

            //load veg textures
            VegTexture1 = Content.Load<Texture2D>("v1"); 
            VegTexture2 = Content.Load<Texture2D>("v2"); 
            VegTexture3 = Content.Load<Texture2D>("v3"); 
            VegTexture4 = Content.Load<Texture2D>("v4");
            CropTexture1 = Content.Load<Texture2D>("vg1");
            CropTexture2 = Content.Load<Texture2D>("vg2");
            CropTexture3 = Content.Load<Texture2D>("vg3");
            CropTexture4 = Content.Load<Texture2D>("vg4"); 
            VegDeadTexture = Content.Load<Texture2D>("vd");
            FoodTexture = Content.Load<Texture2D>("vf"); 
            VegPileTexture1 = Content.Load<Texture2D>("vp1"); 
            VegPileTexture2 = Content.Load<Texture2D>("vp2"); 
           
            //load leaf textures
            bug_b = Content.Load<Texture2D>("bug_b5");
            bug_r = Content.Load<Texture2D>("bug_r5");
            bug_p = Content.Load<Texture2D>("bug_p5");
            bug_g = Content.Load<Texture2D>("bug_g5");
            DeadBugTexture = Content.Load<Texture2D>("bug_d");

            //load bg textures
            bgquad = Content.Load<Texture2D>("bgquad");

            //load pointer
            pointertexture = Content.Load<Texture2D>("pointer");
            
            //load the grid
            grid = buildgrid();
            
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                this.Exit();
            if (Keyboard.GetState().IsKeyDown(Keys.Space))
            {
                Initialize();
            }
            if (!paused)
            {

                // Flagged bugs are removed back to front so that RemoveAt does not shift entries
                // that are still to be checked.
                for (int i = leaves.Count - 1; i >= 0; i--)
                {
                    if (leaves[i].remove)
                    {
                        leaves.RemoveAt(i);
                    }
                }
                // The population is capped by dropping the oldest entry. Only one is removed per
                // frame, so a burst of births can exceed 200 for several frames.
                if (leaves.Count() > 200)
                {
                    leaves.RemoveAt(0);
                }
                framecounter++;

                // The simulation advances only once every six game updates. Rendering still runs
                // every frame.
                if (framecounter > 5 && leaves.Count > 0)
                {
                    DebugBuilder.Clear();
                    DebugBuilder.AppendLine("Gametime:" + (int)gameTime.TotalGameTime.TotalSeconds + " Leaf Count:" + leaves.Count());
                    Random rnd = new Random();
                    // The loop runs in reverse so that bugs added by breeding during it are not
                    // visited in this pass.
                    for (int i = (leaves.Count - 1); i >= 0; i--)
                    {
                        // There is roughly a 3% chance each step that a bug drops its current
                        // target and chooses again.
                        if (rnd.Next(100) > 96)
                        {
                            leaves[i].resettargets();
                        }

                        leaves[i].updateleaf();
                        leaves[i].updateleaftext();
                        DebugBuilder.AppendLine(leaves[i].DebugText.ToString());
                    }
                    
                    // Each plant ages here, and vegetation flagged by eating, gathering or building
                    // is cleared only on simulation steps.
                    for (int i = vegs.Count - 1; i >= 0; i--)
                    {
                        vegs[i].updateveg();
                        if (vegs[i].remove)
                        {
                                        vegs.RemoveAt(i);
                        }
                    }
                    framecounter = 0;
                }
            }
            // The reset flag is set from outside the game loop. It is handled after the update, so
            // the current step finishes first.
            if (reset)
            {
                Restart();
                reset = false;
            }

            base.Update(gameTime);
        }
        
        /// <summary>
        /// The points are stored as (y, x), with y first.
        /// </summary>
        public List<Point> buildgrid(){
            var grid = new List<Point>(height * width);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    grid.Add(new Point(y, x));
                }
            }
            return grid;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            
            spriteBatch.Begin();
            
            bgobject.DrawBackground(spriteBatch, gameTime);
            
            // Vegetation is drawn before bugs so that bugs appear on top of it.
            foreach (Vegetation vtemp in vegs){
                vtemp.drawveg(spriteBatch);    
            }
            
            foreach (Leaf temp in leaves)
            {   
                // Each job has its own sprite sheet. Dead bugs use the dead texture whatever their
                // job.
                if (temp.currentstate == Leaf.leafstate.dead)
                {
                    temp.drawleaf(spriteBatch, DeadBugTexture, gameTime);
                }
                else
                {
                    if (temp.currentjob == Leaf.LeafJob.breeder)
                    {
                        temp.drawleaf(spriteBatch, bug_b, gameTime);
                    }

                    if (temp.currentjob == Leaf.LeafJob.builder)
                    {
                        temp.drawleaf(spriteBatch, bug_p, gameTime);
                    }

                    if (temp.currentjob == Leaf.LeafJob.gatherer)
                    {
                        temp.drawleaf(spriteBatch, bug_g, gameTime);
                    }

                    if (temp.currentjob == Leaf.LeafJob.hunter)
                    {
                        temp.drawleaf(spriteBatch, bug_r, gameTime);
                    }
                
                }
            }
            spriteBatch.Draw(pointertexture, new Vector2(Mouse.GetState().X, Mouse.GetState().Y), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
            
    }
}
