/*
 * Collects touch input once per frame for the rest of the game. Initialize must run first, because
 * it enables tap, free-drag and flick gestures and creates the list. HandleTouchInput then empties
 * the gesture queue into that list each frame, and the getters read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public static class TouchHandler
    {
        private static TouchPanelCapabilities touchCapabilities;
        private static GestureSample gesture;
        private static List<GestureSample> gestureList;
        private static TouchCollection touches;

        public static void Initialize()
        {
            touchCapabilities = TouchPanel.GetCapabilities();
            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.FreeDrag | GestureType.Flick;
            gestureList = new List<GestureSample>();
            gesture = new GestureSample();
        }

        public static void HandleTouchInput()
        {
            // Clearing first means the list holds only gestures read in the current frame.
            gestureList.Clear();

            //Take touch input
            touches = TouchPanel.GetState();

            while (TouchPanel.IsGestureAvailable)
            {
                gesture = TouchPanel.ReadGesture();
                gestureList.Add(gesture);
            }
        }
        public static GestureSample GetGesture
        {
            get 
            {
                // When no gesture arrived this frame, the sample stored last is returned, which
                // may be from an earlier frame or the default sample.
                if (gestureList.Count() > 0)
                {
                    gesture = gestureList.First();
                }
                return gesture; 
            }
        }
        public static List<GestureSample> GestureList
        {
            get { return gestureList; }
        }
        public static TouchCollection GetTouchCollection
        {
            get 
            {
                // Polls again on each access, so two reads in one frame may differ.
                touches = TouchPanel.GetState();
                return  touches;
            }
        }
    }
}
