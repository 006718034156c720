// Stand-in for the XNA Framework 4.0's Graphics, Content and Input namespaces: only the members that the
// game calls. Sprites and text are drawn with System.Drawing onto a back buffer that Game.Run shows in its
// window; tint, rotation, origin and flips are ignored.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice : IDisposable
    {
        internal readonly Bitmap buffer;
        internal readonly System.Drawing.Graphics canvas;

        internal GraphicsDevice(int width, int height)
        {
            buffer = new Bitmap(width, height);
            canvas = System.Drawing.Graphics.FromImage(buffer);
            canvas.InterpolationMode = InterpolationMode.NearestNeighbor;
        }

        internal static System.Drawing.Color ToDrawing(Color color) { return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B); }

        public void Clear(Color color) { canvas.Clear(ToDrawing(color)); }

        public void Dispose()
        {
            canvas.Dispose();
            buffer.Dispose();
        }
    }

    public class Texture2D
    {
        internal readonly Image image;
        internal Texture2D(Image image) { this.image = image; }
        public int Width { get { return image.Width; } }
        public int Height { get { return image.Height; } }
    }

    public class SpriteFont
    {
        internal readonly Font font;
        internal SpriteFont(Font font) { this.font = font; }
    }

    public enum SpriteEffects { None, FlipHorizontally, FlipVertically }

    public class SpriteBatch
    {
        private readonly GraphicsDevice device;
        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        public void Begin() { }
        public void End() { }
        public void Dispose() { }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            device.canvas.DrawImage(texture.image, position.X, position.Y, texture.Width, texture.Height);
        }

        /// <summary>Draws the source rectangle of the texture at the position, scaled.</summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            RectangleF target = new RectangleF(position.X, position.Y, sourceRectangle.Width * scale, sourceRectangle.Height * scale);
            RectangleF source = new RectangleF(sourceRectangle.X, sourceRectangle.Y, sourceRectangle.Width, sourceRectangle.Height);
            device.canvas.DrawImage(texture.image, target, source, GraphicsUnit.Pixel);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            using (SolidBrush brush = new SolidBrush(GraphicsDevice.ToDrawing(color)))
                device.canvas.DrawString(text, spriteFont.font, brush, position.X, position.Y);
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory { get; set; } = "";

        /// <summary>
        /// Loads a Texture2D from name.png, or a SpriteFont from the FontName and Size of the font
        /// description in name.spritefont, in RootDirectory beside the program.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName);
            if (typeof(T) == typeof(SpriteFont))
            {
                XDocument description = XDocument.Load(path + ".spritefont");
                string name = description.Descendants("FontName").First().Value;
                float size = float.Parse(description.Descendants("Size").First().Value, System.Globalization.CultureInfo.InvariantCulture);
                return (T)(object)new SpriteFont(new Font(name, size, GraphicsUnit.Pixel));
            }
            return (T)(object)new Texture2D(Image.FromFile(path + ".png"));
        }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>The two keys the game reads, with the values that Windows Forms gives them.</summary>
    public enum Keys { Escape = 27, Space = 32 }

    public struct KeyboardState
    {
        private readonly Keys[] down;
        internal KeyboardState(Keys[] down) { this.down = down; }
        public bool IsKeyDown(Keys key) { return down.Contains(key); }
    }

    /// <summary>The keys held down in the game window.</summary>
    public static class Keyboard
    {
        internal static readonly HashSet<Keys> down = new HashSet<Keys>();
        public static KeyboardState GetState() { return new KeyboardState(down.ToArray()); }
    }

    public struct MouseState
    {
        public int X, Y;
    }

    /// <summary>The last mouse position over the game window.</summary>
    public static class Mouse
    {
        internal static Point position;
        public static MouseState GetState() { return new MouseState { X = position.X, Y = position.Y }; }
    }
}
