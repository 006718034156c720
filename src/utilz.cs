/*
 * Static helpers for an XNA/MonoGame scene that produce random values (numbers, booleans,
 * directions, points, names, sprite flips), measure and convert between vectors and points, trace
 * a grid line, snap coordinates to a grid and draw text. The class keeps no fields, so calls share
 * no state and may come in any order. Most random helpers go through randomNumber, which seeds a
 * new System.Random from a fresh GUID on each call, while randomboolean reads the clock instead.
 * distance and normalizecoordinates are instance methods and need a utilz object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Globalization;

namespace nodes
{
    public class utilz
    {
        public static bool randomboolean()
        {
            // True when the current millisecond is odd, so calls made within the same millisecond
            // return the same value.
            return !(DateTime.Now.Millisecond % 2 == 0);
        }

        public static int randomNumber(int len)
        {
            // The first 8 hex digits of a new GUID become the seed; values at or above 80000000
            // parse as negative ints, which Random accepts.
            System.Random ran = new System.Random(int.Parse(System.Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            // Result is in [0, len); len 0 gives 0 and a negative len throws
            // ArgumentOutOfRangeException.
            return ran.Next(0, len);
        }
        public static Vector2 randomDirection()
        {
            // Each of the four values picks one unit vector: up (0,-1), down (0,1), right or left.
            int rd = utilz.randomNumber(4);
            Vector2 rv=new Vector2();
            if(rd==0) rv =new Vector2(0f,-1f);
            if(rd==1) rv =new Vector2(0f,1f);
            if(rd==2) rv =new Vector2(1f,0f);
            if(rd==3) rv =new Vector2(-1f,0f);
            return rv;
        }
        public static string randomName(int len)
        {
            string lowercasechars="abcdefghijklmnoprstuvwy";
            string conschars="BCDFGHJKLMNPRSTVWY";
            // Starts with one uppercase consonant, then adds len lowercase letters, so the name is
            // len+1 characters long.
            string newname=conschars.Substring(utilz.randomNumber(conschars.Length),1);
            for(int i=0;i<len;i++)
            {
                newname+=lowercasechars.Substring(utilz.randomNumber(lowercasechars.Length), 1);
            }
            return newname;
        }
        //take a guid and make a text name from it by replacing
        //its digits with letters
        public static string randomNameFromGuid(Guid inputguid)
        {
            // Removing hyphens leaves 32 hex characters; letters a-f pass through the switch
            // unchanged, so "0a1" becomes "AaR".
            string newguid = inputguid.ToString().Replace("-","");
            string newtext="";

            for(int i=0; i<newguid.Length; i++)
            {
                string currchar = newguid.Substring(i,1);
                switch(currchar)
                {
                    case "0":
                        currchar="A";
                        break;
                    case "1":
                        currchar="R";
                        break;
                    case "2":
                        currchar="S";
                        break;
                    case "3":
                        currchar="T";
                        break;
                    case "4":
                        currchar="L";
                        break;
                    case "5":
                        currchar="U";
                        break;
                    case "6":
                        currchar="O";
                        break;
                    case "7":
                        currchar="I";
                        break;
                    case "8":
                        currchar="E";
                        break;
                    case "9":
                        currchar="Y";
                        break;
                }
                newtext += currchar;
            }
            // 32/4 gives randomNumber(8)+1, so the name keeps the first 1 to 8 characters.
            return newtext.Substring(0,utilz.randomNumber(newguid.Length/4)+1);
        }
        public static double randomDouble()
        {
            System.Random ran = new Random(Int32.Parse(System.Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            return ran.NextDouble();
        }
        public static float randomFloat(int precision)
        {
            System.Random ran = new System.Random(int.Parse(System.Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));
            // n is a whole number from 0 to 8; with precision 10 and n 5 the result is 0.5 or
            // -0.5.
            float n = ran.Next(0, 9);
            if (utilz.randomboolean())
            {
                // This is float division, so precision 0 yields an infinity, or NaN when n is 0.
                n = n / precision;
            }
            else
            {
                n = n / -precision;
            }
            return n;
        }
        public static int difftwovalue(int a, int b)
        {
            // Compares magnitudes, so a=-5 and b=3 give |5-3| = 2.
            return Math.Abs(Math.Abs(a) - Math.Abs(b));
        }
        // get random point within the rectangle space
        //requires window dimmentions
        public static Vector2 randomPoint(int width, int height)
        {
            return new Vector2(utilz.randomNumber(width), utilz.randomNumber(height));
        }
        public static int randomNumberNeg(int start, int end)
        {

            Random ran1 = new Random(int.Parse(System.Guid.NewGuid().ToString().Substring(0, 8), System.Globalization.NumberStyles.HexNumber));

            // Averaging two draws from [start, end) makes middle values more likely; integer
            // division truncates toward zero, so -7 and 2 give -2.
            int first = ran1.Next(start, end);
            int second = ran1.Next(start, end);
            return (first + second) / 2;
        }
        public static bool aretwovectorsclose(Vector2 one, Vector2 two, int closeness)
        {
            // Coordinates are compared by absolute value, so (5,0) and (-5,0) count as close; the
            // test below is strictly less than closeness.
            float xdelta = Math.Abs(one.X) - Math.Abs(two.X);
            float ydelta = Math.Abs(one.Y) - Math.Abs(two.Y);
            return Math.Abs(xdelta) < closeness && Math.Abs(ydelta) < closeness;
        }
        public static int distancebetweenvectors(Vector2 one, Vector2 two)
        {
            // Math.Round uses round-half-to-even, so a distance of 2.5 becomes 2.
            return (int)Math.Round( Vector2.Distance(one,two));
        }
        public static void drawnodetext(SpriteBatch insb, SpriteFont insf, StringBuilder sb, Vector2 position)
        {
            // Must run between SpriteBatch.Begin and End.
            insb.DrawString(insf, sb.ToString(), position, Color.WhiteSmoke);
        }


        public static SpriteEffects randomSpriteEffect()
        {
            SpriteEffects spe= SpriteEffects.None;
            // Values 0 and 2 both give None, so None comes up about half the time.
            int rn = utilz.randomNumber(4);
            if (rn == 1)
            {
                spe = SpriteEffects.FlipHorizontally;
            }
            if (rn == 2)
            {
                spe = SpriteEffects.None;
            }
            if (rn == 3)
            {
                spe = SpriteEffects.FlipVertically;
            }
            return spe;
        }

        public Vector4 convertPremultiplied(int r, int g, int b)
        {
            return Vector4.Zero;
        }

        public int distance(Point a, Point b)
        {
            // Squared distance with no square root: (0,0) to (3,4) gives 25.
            return ((a.X - b.X) * (a.X - b.X)) + ((a.Y - b.Y) * (a.Y - b.Y));
        }
        public static List<Point> findline(int x0, int y0, int x1, int y1)
        {
            List<Point> Results = new List<Point>();
            // Bresenham's line: err tracks how far the traced point strays from the true line, and
            // sX, sY step toward the end point.
            int dX = Math.Abs(x1 - x0), dY = Math.Abs(y1 - y0), sX = (x0 < x1) ? 1 : -1, sY = (y0 < y1) ? 1 : -1;
            int err = dX - dY, e2, x2 = x0, y2 = y0;
            while (true)
            {
                // Both end points are included; (0,0) to (3,1) yields (0,0), (1,0), (2,1), (3,1).
                Results.Add(new Point(x2, y2));
                if (x2 == x1 && y2 == y1) { break;}
                e2 = 2 * err;
                if (e2 > -dY) { err -= dY; x2 += sX; }
                if (e2 < dX) { err += dX; y2 += sY; }
            }
            return Results;
        }
        public static Vector2 PointToVector(Point pointin)
        {
            return new Vector2(pointin.X, pointin.Y);
        }
        public static Point VectorToPoint(Vector2 vectorin)
        {
            // The casts truncate toward zero, so -1.7 becomes -1.
            return new Point((int)vectorin.X, (int)vectorin.Y);
        }
        public Vector2 normalizecoordinates(Vector2 coordinates,int offset)
        {
            Vector2 normalizedcoordinates= new Vector2();
            // Snaps each axis to a multiple of offset: with offset 10, 37 becomes 40 and 35
            // becomes 30, because an exact half rounds down; an offset of 0 throws
            // DivideByZeroException.
            int mod = (int)coordinates.X % offset;
            int ret=(int)coordinates.X - mod;
            if (mod > offset / 2) ret += offset;
            normalizedcoordinates.X = ret;
            mod = (int)coordinates.Y % offset;
            ret = (int)coordinates.Y - mod;
            if (mod > offset / 2) ret += offset;
            normalizedcoordinates.Y = ret;
            return normalizedcoordinates;

        }
        public static int intfromguid(Guid inguid, int position)
        {
            // position indexes the hyphenated 36-character GUID string; positions 8, 13, 18 and 23
            // are hyphens, which throw FormatException on parse, and a single hex digit parses to
            // a value from 0 to 15.
            string pindex = inguid.ToString().Substring(position, 1);
            return (int)MathHelper.Clamp(int.Parse(pindex, NumberStyles.HexNumber), 0f, 16f);
        }
    }
}
