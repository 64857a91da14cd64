/*
 * Keeps a set of named sprite-sheet animations and plays one of them at a time. Callers register
 * animations by name, choose one with StartAnimation, call Update once per tick and read
 * ClipRectangle for the current frame's source rectangle. Each Animation counts ticks per frame
 * and steps along a horizontal strip of equally sized frames.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Starcrossed
{
    public class AnimationManager
    {
        private Dictionary<string, Animation> animations;
        /// <summary>
        /// Null until StartAnimation is first called, so CurrentFrame, Update and ClipRectangle
        /// throw before then.
        /// </summary>
        private string current;

        public AnimationManager()
        {
            animations = new Dictionary<string, Animation>();
        }

        public void AddAnimation(Animation animation, string name)
        {
            // Dictionary.Add throws an ArgumentException if the name is already registered.
            animations.Add(name, animation);
        }

        /// <summary>
        /// Current animation's name
        /// </summary>
        public string CurrentAnimation
        {
            get { return current; }
        }

        public int CurrentFrame
        {
            get { return animations[current].CurrentFrame; }
        }

        public int AnimationCount
        {
            get { return animations.Count; }
        }

        public void StartAnimation(string name)
        {
            // An unknown name throws here before current is assigned, so the previous animation
            // stays selected. Begin restarts from frame 0 even if this animation is already
            // playing.
            animations[name].Begin();
            current = name;
        }

        public void Update()
        {
            animations[current].Update();
        }

        public Rectangle ClipRectangle {
            get
            {
                return animations[current].FrameRectangle;
            }
        }

        public class Animation
        {
            private Rectangle firstframe;
            private int framecount;
            private int framedurationmax;
            private int currentframe;
            private int framedurationcounter;
            private bool loop;

            public Animation(Rectangle FirstFrame, int FrameCount, int FrameDuration, bool Loop)
            {
                firstframe = FirstFrame;
                framecount = FrameCount;
                framedurationmax = FrameDuration;
            
                framedurationcounter = 0;
                loop = Loop;
            }

            public void Begin()
            {
                framedurationcounter = 0;
                currentframe = 0;
            }

            /// <summary>
            /// Each frame lasts FrameDuration + 1 calls. With FrameDuration 3, the counter goes 1,
            /// 2, 3 over three calls, and the fourth call advances the frame. On the last frame a
            /// looping animation wraps to 0, while a non-looping one stays there with its counter
            /// at the maximum.
            /// </summary>
            public void Update()
            { 
                if(framedurationcounter < framedurationmax)
                {
                    framedurationcounter++;
                }
                else
                {
                    if(currentframe < framecount-1)
                    {
                        currentframe++;
                        framedurationcounter = 0;
                    }
                    else
                    {
                        if(loop)
                        {
                            currentframe = 0;
                            framedurationcounter = 0;
                        }
                    }
                }

            }
            /// <summary>
            ///  Current frame
            /// </summary>
            public int CurrentFrame
            {
                get { return currentframe; }
            }

            public Rectangle FrameRectangle
            {
                get
                {
                    // Frames sit side by side to the right of the first frame. With a first frame
                    // of (0, 0, 64, 64), frame 2 is (128, 0, 64, 64).
                    return new Rectangle(firstframe.X + firstframe.Width * currentframe, firstframe.Y, firstframe.Width, firstframe.Height);
                }
            }

        }
    }
}
