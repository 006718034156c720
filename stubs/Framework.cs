// Stand-in for the XNA Framework 4.0 (Microsoft.Xna.Framework), which is not available here: only the
// members that the game calls. Run opens a Windows Forms window and calls Update and Draw from a timer;
// the Audio, Media and GamerServices namespaces exist only for the game's using lines.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Audio { }
namespace Microsoft.Xna.Framework.Media { }
namespace Microsoft.Xna.Framework.GamerServices { }

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        internal GraphicsDeviceManager deviceManager;
        private Form window;

        public ContentManager Content { get; } = new ContentManager();
        public GraphicsDevice GraphicsDevice { get; private set; }

        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Opens the window at the preferred back-buffer size and runs about 60 updates and draws a
        /// second until Exit is called or the window is closed. The loop serves every other form too.
        /// </summary>
        public void Run()
        {
            window = new Form { Text = GetType().Name, KeyPreview = true, FormBorderStyle = FormBorderStyle.FixedSingle };
            window.ClientSize = new System.Drawing.Size(deviceManager.PreferredBackBufferWidth, deviceManager.PreferredBackBufferHeight);
            window.KeyDown += (s, e) => Keyboard.down.Add((Input.Keys)e.KeyCode);
            window.KeyUp += (s, e) => Keyboard.down.Remove((Input.Keys)e.KeyCode);
            window.MouseMove += (s, e) => Mouse.position = new Point(e.X, e.Y);
            GraphicsDevice = new GraphicsDevice(window.ClientSize.Width, window.ClientSize.Height);
            Initialize();
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan last = TimeSpan.Zero;
            using (Timer timer = new Timer { Interval = 16 })
            {
                timer.Tick += (s, e) =>
                {
                    TimeSpan now = clock.Elapsed;
                    // Elapsed time is the real time since the previous tick, so it varies with the
                    // timer. XNA's default fixed time step instead reports a constant 1/60 second
                    // and may call Update several times in a row to catch up.
                    GameTime time = new GameTime(now, now - last);
                    last = now;
                    Update(time);
                    if (window.IsDisposed || !window.Visible) return;
                    Draw(time);
                    using (System.Drawing.Graphics screen = window.CreateGraphics())
                        screen.DrawImageUnscaled(GraphicsDevice.buffer, 0, 0);
                };
                timer.Start();
                Application.Run(window);
            }
            UnloadContent();
        }

        public void Exit() { window.Close(); }

        public void Dispose()
        {
            window?.Dispose();
            GraphicsDevice?.Dispose();
        }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game) { game.deviceManager = this; }
        /// <summary>
        /// This stub stores the value but never reads it, so the window always opens bordered. In
        /// XNA, setting it and applying the change switches to full screen.
        /// </summary>
        public bool IsFullScreen { get; set; }
        public int PreferredBackBufferWidth { get; set; } = 800;
        public int PreferredBackBufferHeight { get; set; } = 480;
    }

    public class GameTime
    {
        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            TotalGameTime = totalGameTime;
            ElapsedGameTime = elapsedGameTime;
        }
        public TimeSpan TotalGameTime { get; }
        public TimeSpan ElapsedGameTime { get; }
    }

    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static float Distance(Vector2 a, Vector2 b) { return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y)); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }

    public struct Vector4
    {
        public static Vector4 Zero { get { return new Vector4(); } }
    }

    public struct Point
    {
        public int X, Y;
        public Point(int x, int y) { X = x; Y = y; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct Color
    {
        public byte R, G, B, A;
        public Color(int r, int g, int b) { R = (byte)r; G = (byte)g; B = (byte)b; A = 255; }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color WhiteSmoke { get { return new Color(245, 245, 245); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Purple { get { return new Color(128, 0, 128); } }

        /// <summary>Scales all four channels, each saturating at 0 and 255.</summary>
        public static Color operator *(Color value, float scale)
        {
            Func<byte, byte> scaled = channel => (byte)Math.Max(0f, Math.Min(255f, channel * scale));
            return new Color { R = scaled(value.R), G = scaled(value.G), B = scaled(value.B), A = scaled(value.A) };
        }
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;
        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        /// <summary>True when the spheres overlap or touch.</summary>
        public bool Intersects(BoundingSphere sphere)
        {
            float x = Center.X - sphere.Center.X, y = Center.Y - sphere.Center.Y, z = Center.Z - sphere.Center.Z;
            return x * x + y * y + z * z <= (Radius + sphere.Radius) * (Radius + sphere.Radius);
        }
    }

    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
    }
}
