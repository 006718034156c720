/*
 * Holds the state of one node: a GUID id, name, position, rotation, scale, size, age, speed,
 * health, hunger, a lifecycle state, a movement target, a leaf texture and animation frame
 * counters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace nodes
{
    class znode
    {
        private Guid _id;
        private String nodename;
        private float posx;
        private float posy;
        private float rot;
        private float scale;
        private int width;
        private int height;
        private float age;
        private float speed;

        private float health;
        private float hunger;

        public nodestate currentstate;
        private Vector2 currenttarget;
        bool attarget;

        public Texture2D leaftexture;

        //animation related
        private int framecount=1;
        private int animframe;

        private int goal;

        /// <summary>
        /// Lifecycle stages of a node, in the order growing, mature, dead.
        /// </summary>
        public enum nodestate { growing, mature, dead }
        public znode()
        {
            
            
        }
        public void findtarget()
        {

        }
        public void navtarget()
        {

        }
        public void processtarget()
        {

        }
        public void spawn()
        {
        }
        public void updatenode()
        {

        }
        public void drawnode()
        {

        }
    }
}
