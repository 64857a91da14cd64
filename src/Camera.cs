/*
 * Keeps one global 2D camera: a world position, a base zoom clamped to 0.01–0.5, an extra zoom-out
 * driven by travel distance, and a short screen shake. These are combined into a matrix that maps
 * world points to screen pixels, with Position landing at the screen centre. Initialize must run
 * first, because the screen centre and screen rectangle come only from it. Move eases the camera
 * toward a target, Rumble sets a shake offset and Update clears it. The matrix is rebuilt lazily
 * when an input changes, and the view-rectangle, visibility and coordinate helpers all read from
 * it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
    public static class Camera
    {
        const float maxZoom = 0.5f;
        const float minZoom = 0.01f;
        const float moveAmount = 0.15f;

        private static Vector3 screencenter;
        private static Vector2 screencenterV2;
        private static Rectangle screenDimensions;

        private static Vector2 position, lastposition;
        private static Vector2 rumble = Vector2.Zero, lastrumble = Vector2.Zero;
        /// <summary>
        /// speedzoom is subtracted from zoom wherever the effective scale is used, so a positive
        /// value widens the view; the last* fields record the inputs the cached matrix was built
        /// from.
        /// </summary>
        private static float zoom, lastzoom, speedzoom = 0, lastspeedzoom = 0;
        private static Matrix Transformation;

        public static void Initialize(int ViewWidth, int ViewHeight)
        {
            screenDimensions = new Rectangle(0, 0, ViewWidth, ViewHeight);
            screencenter = new Vector3(ViewWidth * 0.5f, ViewHeight * 0.5f, 0);
            screencenterV2 = new Vector2(screencenter.X, screencenter.Y);
            position = Vector2.Zero;
            zoom = maxZoom;
        }

        public static Vector2 Position
        {
            get { return position; }
            set 
            { 
                // Assigning a position directly drops the travel zoom-out, so a jump is shown at
                // the base zoom.
                speedzoom = 0; 
                position = value; 
            }
        }

        public static float ZoomLevel
        {
            // Reads the effective zoom, but the setter clamps and stores only the base zoom,
            // leaving speedzoom untouched.
            get { return zoom - speedzoom; }
            set { zoom = MathHelper.Clamp(value, minZoom, maxZoom); }
        }

        public static void Move(Vector2 Destination)
        {
            position = Vector2.Lerp(position, Destination, moveAmount);
            if(Vector2.Distance(position, Destination) > 2)
            {
                // Example: 500 units from the target after the lerp gives 500/2500 = 0.2, capped
                // at zoom - minZoom so the effective scale never drops below 0.01; speedzoom moves
                // 20% of the way to that value on each call. Within 2 units it keeps its current
                // value.
                speedzoom = MathHelper.Lerp(speedzoom, MathHelper.Clamp(Vector2.Distance(position, Destination) / 2500, 0, zoom - minZoom), 0.2f);
            }
        }

        public static void Rumble(float amount)
        {
            // Each axis is RandomFloat(0,1) times amount, shifted down by amount/2, so a 0–1
            // result gives an offset between -amount/2 and amount/2 pixels; it stays until the
            // next Update.
            rumble = new Vector2((Utils.RandomFloat(0,1)*amount) - amount / 2, ((Utils.RandomFloat(0, 1) * amount) - amount / 2));
        }

        public static void Update()
        {
            rumble = Vector2.Zero;
        }


        public static Matrix GetTransformation
        {
            get
            {
                if (position != lastposition || zoom != lastzoom || speedzoom != lastspeedzoom || rumble != lastrumble)
                {
                    // Order matters: move Position to the origin, scale by the effective zoom,
                    // shift the origin to the screen centre, then add the shake in screen pixels
                    // so it is not scaled by zoom.
                    Transformation =
                    Matrix.CreateTranslation(new Vector3(-Position.X, -Position.Y, 0)) *
                                                Matrix.CreateScale(new Vector3(zoom - speedzoom, zoom - speedzoom, 1)) *
                                                Matrix.CreateTranslation(screencenter) *
                                                Matrix.CreateTranslation(new Vector3(rumble, 0));
                    lastposition = position;
                    lastzoom = zoom;
                    lastspeedzoom = speedzoom;
                    lastrumble = rumble;
                }
                return Transformation;
            }
        }

        public static Rectangle MaxViewrectangle
        {
            get
            {
                // Gives the world area visible at the minimum zoom, centred on Position, ignoring
                // shake; an 800-pixel-wide screen covers 800 / 0.01 = 80000 world units.
                Matrix trans = Matrix.CreateScale(new Vector3(minZoom, minZoom, 1));
                trans = Matrix.Invert(trans);
                Vector2 topLeft = new Vector2(screenDimensions.Width,screenDimensions.Height);
                topLeft = Vector2.Transform(topLeft, trans);
                Vector2 topLeftFinal = Position - topLeft * 0.5f;
                return new Rectangle((int)topLeftFinal.X, (int)topLeftFinal.Y, (int)topLeft.X, (int)topLeft.Y);
            }
        }
        public static Rectangle Viewrectangle
        {
            get
            {
                Vector2 topLeft = new Vector2(screenDimensions.Width, screenDimensions.Height);
                topLeft = Vector2.Transform(topLeft, Matrix.Invert(Matrix.CreateScale(new Vector3(zoom - speedzoom, zoom - speedzoom, 1))));
                Vector2 rum = Vector2.Transform(rumble, Matrix.Invert(Matrix.CreateScale(new Vector3(zoom - speedzoom, zoom - speedzoom, 1))));
                // The shake is converted to world units by dividing by the effective zoom and
                // subtracted from Position, matching where the matrix actually centres the screen.
                Vector2 topLeftFinal = -(topLeft * 0.5f) + Vector2.Transform(Position, Matrix.Invert(Matrix.CreateTranslation(new Vector3(rum,0))));
                return new Rectangle((int)Math.Round(topLeftFinal.X), (int)Math.Round(topLeftFinal.Y), (int)Math.Round(topLeft.X), (int)Math.Round(topLeft.Y));
            }
        }
        public static int ScreenWidth { get { return screenDimensions.Width; } }
        public static int ScreenHeight { get { return screenDimensions.Height; } }
        public static Rectangle ScreenRectangle { get { return screenDimensions; } }
        public static Vector2 ScreenCenter { get { return screencenterV2; } }

        public static bool IsVisible(Vector2 ObjPosition, float ObjSize)
        {
            // ObjSize becomes a pixel margin, and the test checks each axis separately against the
            // screen half-extents, so the object counts as visible while its box overlaps the
            // screen.
            ObjSize *= ZoomLevel;
            ObjPosition = Vector2.Transform(ObjPosition, GetTransformation);
            if (System.Math.Abs(ObjPosition.X - screencenter.X) < screencenter.X + ObjSize && System.Math.Abs(ObjPosition.Y - screencenter.Y) < screencenter.Y + ObjSize)
            {
                return true;
            }
            return false;
        }

        public static Vector2 GetWorldPosition(Vector2 screenPosition)
        {
            return Vector2.Transform(screenPosition, Matrix.Invert(GetTransformation));
        }
        public static Vector2 GetScreenPosition(Vector2 worldPosition)
        {
            return Vector2.Transform(worldPosition, GetTransformation);
        }

        public static Vector2 GetClampedScreenPosition(Vector2 worldPosition)
        {
            // A point outside the screen is pushed to the nearest edge or corner, within
            // 0..ScreenWidth and 0..ScreenHeight.
            return Vector2.Clamp(Vector2.Transform(worldPosition, GetTransformation), Vector2.Zero,new Vector2(ScreenWidth,ScreenHeight));
        }
    }
}
