// Stand-in for the phone's touch screen and hardware Back key. MonoGame DesktopGL gives TouchPanel
// nothing and reads GamePad Back only from a game pad, so here the left mouse button is the finger
// (press, drag, release: Tap, FreeDrag and Flick come from MonoGame's own gesture engine) and the
// Escape key is Back, held for exactly one update per key press as the phone reports it.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    public class PhoneInput : GameComponent
    {
        private const string SDL = "libSDL2-2.0.so.0";
        private const int GameControllerType = 1;
        private const int BackButton = 4;
        private const uint LeftMouseButton = 1;

        [DllImport(SDL)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(SDL)]
        private static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(SDL)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(SDL)]
        private static extern void SDL_JoystickUpdate();
        [DllImport(SDL)]
        private static extern uint SDL_GetMouseState(out int x, out int y);

        private static MethodInfo addevent = typeof(TouchPanel).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
            new Type[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        private IntPtr backbutton;
        private bool backheld, escapedown, mousedown;
        private Vector2 mouseposition;

        public PhoneInput(Game game) : base(game)
        {
            TouchPanel.EnableMouseTouchPoint = true;
            TouchPanel.EnableMouseGestures = true;
            backbutton = SDL_JoystickOpen(SDL_JoystickAttachVirtual(GameControllerType, 6, 15, 0));

            //a key press can begin and end between two updates, so Escape is taken from the window's key events
            game.Window.KeyDown += (sender, e) =>
            {
                if (e.Key == Keys.Escape && !escapedown)
                {
                    escapedown = true;
                    PressBack();
                }
            };
            game.Window.KeyUp += (sender, e) =>
            {
                if (e.Key == Keys.Escape)
                {
                    escapedown = false;
                }
            };
        }

        public override void Update(GameTime gameTime)
        {
            if (backheld)
            {
                SetBack(0);
                backheld = false;
            }

            //the mouse as SDL's window events left it: MonoGame's Mouse asks the X server, which under Xvfb misses drags
            int x, y;
            bool pressed = (SDL_GetMouseState(out x, out y) & LeftMouseButton) != 0;
            Vector2 position = new Vector2(x, y);
            if (pressed && !mousedown)
            {
                Touch(TouchLocationState.Pressed, position);
            }
            else if (pressed && position != mouseposition)
            {
                Touch(TouchLocationState.Moved, position);
            }
            else if (!pressed && mousedown)
            {
                Touch(TouchLocationState.Released, position);
            }
            mousedown = pressed;
            mouseposition = position;
        }

        /// <summary>
        /// The finger presses, moves on or leaves the screen at the given position; the game sees it at its next update.
        /// </summary>
        public void Touch(TouchLocationState state, Vector2 position)
        {
            addevent.Invoke(null, new object[] { 0, state, position, true });
        }

        /// <summary>
        /// Back is pressed: the game sees it held at its next update only.
        /// </summary>
        public void PressBack()
        {
            SetBack(1);
            backheld = true;
        }

        private void SetBack(byte value)
        {
            SDL_JoystickSetVirtualButton(backbutton, BackButton, value);
            SDL_JoystickUpdate();
        }
    }
}
