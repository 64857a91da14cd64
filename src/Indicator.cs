/*
 * On-screen arrow that points from an anchor position toward a target. The target is the averaged
 * active checkpoints or else the end asteroid; during level start it is the asteroid, seen from a
 * point that glides toward the player. Update picks the target by game state and sets the anchor.
 * Rotate and InstantlyRotate turn the arrow, place it along the line to the target and fade it as
 * the target nears. Draw renders it there, clamped to the screen. Both rotate methods take a
 * screen position and convert it back to world space.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
    class Indicator
    {
        #region fields

        Sprite HomeArrow;
        float rotation;
        Vector2 position;
        /// <summary>
        /// Phase kept in [0, π] that drives the bounce while the level-start zoom has not begun.
        /// </summary>
        float startupcounter;

        public Indicator()
        {
            if(HomeArrow == null)
                HomeArrow = new Sprite(Vector2.Zero, "Graphics/arrow_home");
        }

        float scale = 1.2f;
        int alpha = 255;
        /// <summary>
        /// Vector2.Zero means the value is not yet set. Nothing in this class clears it, so it is
        /// computed on the first GameStart update only.
        /// </summary>
        Vector2 levelstartdistance = Vector2.Zero;
        #endregion
        #region get/set

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public void Rotate(Vector2 Pos, float objectsize, bool ignorealpha)
        {
            Vector2 dir = Camera.GetWorldPosition(Pos) - position;
            // Adding π/2 makes the upward offset (0, -d) land on dir once it is rotated by this
            // angle below: the rotated offset is d·(cos φ, sin φ), where φ is dir's angle.
            float angle = (float)(Math.Atan2(dir.Y, dir.X)) + MathHelper.PiOver2;

            // This eases 10% toward the new angle each call, whereas InstantlyRotate assigns the
            // angle directly.
            Rotation = Spinor.Slerp2D(Rotation, angle, 0.1f);

            float max = Camera.ScreenHeight - 32;
            // Distance to the target's edge rather than to its centre.
            float curr = dir.Length() - objectsize;


            // The arrow sits curr units ahead of the anchor, capped at max, so a distant target
            // keeps it max units away.
            Vector2 origin = new Vector2(0, (max - curr) < 0 ? -max : -curr);

            if (!ignorealpha)
                alpha = 255 - (int)MathHelper.Clamp((max - curr) / (max) * 255, 0, 255);
            else alpha = 255;

            Matrix mat = Matrix.CreateRotationZ(Rotation);
            origin = Vector2.Transform(origin, mat);
            // HomeArrow.Position is a world position; Draw converts it to the screen.
            HomeArrow.Position = position + origin;
        }

        /// <summary>
        /// Same placement and fade as Rotate, but without easing, so the arrow faces the target at
        /// once.
        /// </summary>
        public void InstantlyRotate(Vector2 Pos, float objectsize, bool ignorealpha)
        {
            Vector2 dir = Camera.GetWorldPosition(Pos) - position;
            float angle = (float)(Math.Atan2(dir.Y, dir.X)) + MathHelper.PiOver2;

            Rotation = angle;

            float max = Camera.ScreenHeight - 32;
            float curr = dir.Length() - objectsize;


            Vector2 origin = new Vector2(0, (max - curr) < 0 ? -max : -curr);

            if (!ignorealpha)
                alpha = 255 - (int)MathHelper.Clamp((max - curr) / (max) * 255, 0, 255);
            else alpha = 255;

            Matrix mat = Matrix.CreateRotationZ(Rotation);
            origin = Vector2.Transform(origin, mat);
            HomeArrow.Position = position + origin;
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public void Update(Vector2 Position, List<CheckPoint> checkpoints, Asteroid endasteroid, InGameState ingamestate)
        {
            if (ingamestate != InGameState.GameStart)
            {
                // Outside the start sequence the anchor is the player.
                PointToNextCheckPoint(Position, checkpoints, endasteroid, false);
            }
            else
            {
                if (levelstartdistance == Vector2.Zero)
                {
                    // Point on the end asteroid's surface that faces the player.
                    levelstartdistance = endasteroid.Position - Vector2.Normalize(endasteroid.Position - Position) * endasteroid.Size;
                }

                if (LevelStartZoom.IsZoomStarted)
                {
                    // This glides 5% of the remaining distance toward the player each call while
                    // pointing home at full opacity.
                    levelstartdistance = Vector2.Lerp(levelstartdistance, Position, 0.05f);
                    PointHome(levelstartdistance, endasteroid, true);
                    startupcounter = 0f;
                }
                else
                {
                    // 25 steps span π, so Sin stays in [0, 1] and add bounces between 0 and 50,
                    // divided by the zoom level.
                    startupcounter += 0.12566371f;
                    startupcounter = startupcounter > MathHelper.Pi ? startupcounter - MathHelper.Pi : startupcounter;

                    float add = (float)(Math.Sin(startupcounter) * 50) / Camera.ZoomLevel;
                    // Passing Size + add as the object size moves the arrow in and out with the
                    // bounce. The anchor used is still the previous call's levelstartdistance,
                    // since position is assigned only after this.
                    InstantlyRotate(Camera.GetScreenPosition(endasteroid.Position - Vector2.Normalize(Position - position)), endasteroid.Size + add, true);
                }

                // The anchor follows the start point in both branches.
                position = levelstartdistance;
            }
        }

        private void PointToNextCheckPoint(Vector2 Position, List<CheckPoint> checkpoints, Asteroid endasteroid, bool ignorealpha)
        {
            if (checkpoints.Count > 0)
            {
                List<CheckPoint> checks = new List<CheckPoint>();
                for (int i = 0; i < checkpoints.Count; i++)
                {
                    // A checkpoint is active while the player is within its Size of its
                    // CirclePosition.
                    if (Vector2.Distance(checkpoints[i].CirclePosition, Position) < checkpoints[i].Size)
                        checks.Add(checkpoints[i]);
                }
                if (checks.Count > 0)
                {
                    Vector2 avg = Vector2.Zero;

                    for (int i = 0; i < checks.Count; i++)
                        avg += checks[i].Position;

                    // For example, active checkpoints at (0,0) and (100,0) average to (50,0). The
                    // object size of 0 puts the arrow at that point unless it lies beyond max.
                    avg /= checks.Count;

                    this.position = Position;
                    Rotate(Camera.GetScreenPosition(avg), 0, ignorealpha);
                }
                else
                {
                    position = Position;
                    // With no active checkpoint the arrow points at the end asteroid's edge.
                    Rotate(Camera.GetScreenPosition(endasteroid.Position), endasteroid.Size, ignorealpha);
                }

            }
            else
            {
                // An empty list behaves the same as having no active checkpoint.
                position = Position;
                Rotate(Camera.GetScreenPosition(endasteroid.Position), endasteroid.Size, ignorealpha);
            }
        }
        private void PointHome(Vector2 Position, Asteroid endasteroid, bool ignorealpha)
        {
            position = Position;
            Rotate(Camera.GetScreenPosition(endasteroid.Position), endasteroid.Size, ignorealpha);
        }

        #endregion
        #region public methods

        public void Draw(SpriteBatch sb)
        {
            if (HomeArrow != null)
            {
                // Alpha and rotation come from the last Rotate or InstantlyRotate call; only the
                // position is clamped to the screen.
                sb.Draw(HomeArrow.Texture, Camera.GetClampedScreenPosition(HomeArrow.Position), null, Color.FromNonPremultiplied(255, 255, 255, alpha),
                rotation, new Vector2(16, 0), Scale, SpriteEffects.None, 0f);
            }
        }
        #endregion
    }
}
