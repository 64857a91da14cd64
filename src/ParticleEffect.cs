/*
 * Runs a fixed pool of 700 reusable sprite particles that share one texture sheet, plus preset
 * effects (explosions, smoke, fire, ice, sparkles, dust) that each spawn a batch of them. Init
 * must run first: it loads the sheet, fills the pool and puts every slot index in a free queue.
 * Each Create method calls NewParticle or NewGUIParticle, which takes a free index and activates
 * that particle, or drops the request when none is free. Update advances every active particle by
 * one frame, re-queues the index of each one that expires and resets the shared draw-order
 * counter. Draw and DrawGUI then render world and GUI particles in separate passes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Starcrossed
{
public static class ParticleEffect
{
	/// <summary>
	/// A single pooled sprite that is never reallocated. Activate and ActivateGUI set every field,
	/// so nothing carries over from an earlier use.
	/// </summary>
	public class Particle
	{
		//Particle Variables
		Vector2 position, movement;
		/// <summary>
		/// Fraction of the remaining movement removed on each Update: 0.1 leaves 90% of the speed
		/// each frame, and 1.0 stops the particle after its first step.
		/// </summary>
		float slowdownrate;
		/// <summary>
		/// lifetime counts frames up from 0 to endlifetime, and their ratio is the interpolation
		/// factor for angle, scale and colour.
		/// </summary>
		int lifetime, endlifetime;
		float startangle, angle, endangle;
		float startscale, scale, endscale;
		Color startcolour, colour, endcolour;
		/// <summary>
		/// Centre of the clip rectangle, used as the pivot for rotation and scaling.
		/// </summary>
		Vector2 origin;
		Rectangle cliprectangle;
		/// <summary>
		/// Visibility radius before scaling, 0.75 of the larger half-size of the clip; for a 32x32
		/// cell that is 12.
		/// </summary>
		float size;

		/// <summary>
		/// Taken from the shared counter at activation. The counter rises by one per activation and
		/// returns to 0 after each pool Update, so it numbers the particles spawned since the last
		/// update.
		/// </summary>
		int draworderindex;
		static int draworderindexmax = 0;

		/// <summary>
		/// Shared by all particles. ParticleEffect.Init must load it before any draw and before any
		/// activation with a null clip.
		/// </summary>
		public static Texture2D texturesheet;

		bool active;
		/// <summary>
		/// Selects which of the pool's two draw passes renders this particle.
		/// </summary>
		bool gui;

		public bool IsActive
		{
			get { return active; }
		}
		public bool IsGUI
		{
			get { return gui; }
		}
		public static void ResetDrawOrder()
		{
			draworderindexmax = 0;
		}
		public Particle()
		{
			this.active = false;
		}
	
		/// <summary>
		/// Only clears the flag. The slot index is not returned to the free queue here, so the
		/// caller has to re-queue it, as Reset does.
		/// </summary>
		public void Deactivate()
		{
			if (active)
			{
				active = false;
			}
		}
		/// <summary>
		/// Starts a world-space particle whose angle, scale and colour begin at their start values
		/// and reach the end values after Lifetime frames.
		/// </summary>
		public void Activate(Vector2 Position, int Lifetime, Vector2 Movement, float SlowDownRate, float Scale, float EndScale, float Angle, float EndAngle, Rectangle? Clip, Color Colour, Color EndColour)
		{
			draworderindex = draworderindexmax;
			draworderindexmax++;
			active = true;
			gui = false;

			position = Position;

			movement = Movement;
			slowdownrate = SlowDownRate;

			lifetime = 0;
			endlifetime = Lifetime;

			startangle = Angle;
			angle = startangle;
			endangle = EndAngle;

			startscale = Scale;
			scale = startscale;
			endscale = EndScale;

			this.startcolour = Colour;
			this.colour = startcolour;
			this.endcolour = EndColour;

			// A null clip uses the whole texture sheet as the sprite.
			if (Clip == null)
			{
				cliprectangle = texturesheet.Bounds;
			}
			else
			{
				cliprectangle = (Rectangle)Clip;
			}
			origin = new Vector2((cliprectangle.Width / 2f), (cliprectangle.Height / 2f));
			size = Math.Max(origin.X, origin.Y) * 0.75f;
		}
		/// <summary>
		/// Same setup as Activate, except the particle is flagged for the GUI pass, which draws it
		/// without the camera visibility test.
		/// </summary>
		public void ActivateGUI(Vector2 Position, int Lifetime, Vector2 Movement, float SlowDownRate, float Scale, float EndScale, float Angle, float EndAngle, Rectangle? Clip, Color Colour, Color EndColour)
		{
			draworderindex = draworderindexmax;
			draworderindexmax++;
			active = true;
			gui = true;

			position = Position;

			movement = Movement;
			slowdownrate = SlowDownRate;

			lifetime = 0;
			endlifetime = Lifetime;

			startangle = Angle;
			angle = startangle;
			endangle = EndAngle;

			startscale = Scale;
			scale = startscale;
			endscale = EndScale;

			this.startcolour = Colour;
			this.colour = startcolour;
			this.endcolour = EndColour;

			if (Clip == null)
			{
				cliprectangle = texturesheet.Bounds;
			}
			else
			{
				cliprectangle = (Rectangle)Clip;
			}
			origin = new Vector2((cliprectangle.Width / 2f), (cliprectangle.Height / 2f));
			size = Math.Max(origin.X, origin.Y) * 0.75f;
		}
		/// <summary>
		/// Advances one frame and returns true only on the frame the particle expires. The factor
		/// lifetime/endlifetime is taken before the increment, so with Lifetime 10 the calls at
		/// lifetime 0 to 9 use factors 0 to 0.9 and return false. The eleventh call applies factor
		/// 1, deactivates the particle and returns true, so the end values are reached just as it
		/// stops being drawn.
		/// </summary>
		public bool Update()
		{
			position += movement;
			// Lerp toward zero by slowdownrate, applied after this frame's move: with 0.05, a
			// speed of 20 becomes 19, then 18.05.
			movement = Vector2.Lerp(movement, Vector2.Zero, slowdownrate);
			angle = MathHelper.Lerp(startangle, endangle, ((float)lifetime / endlifetime));
			scale = MathHelper.Lerp(startscale, endscale, ((float)lifetime / endlifetime));
			colour = Color.Lerp(startcolour, endcolour, ((float)lifetime / endlifetime));
			if (lifetime < endlifetime)
			{
				lifetime++;
				return false;
			}
			else
			{
				active = false;
				return true;
			}
		}
		public void Draw(SpriteBatch spritebatch)
		{

			// Culls against the camera with radius size*scale, for example 12*3 = 36 for a 32x32
			// clip at scale 3.
			if (Camera.IsVisible(position, size * scale))
			{
				// Depth falls by 0.00001 per draw-order step, so the particle with index 9 draws
				// at 0.10991. Particles spawned in the same frame get distinct depths instead of
				// tying.
				spritebatch.Draw(texturesheet, position,
					cliprectangle, colour,
					angle, origin,
					scale,
					SpriteEffects.None, 0.11f - (draworderindex * 0.00001f)); //adding to draw depth to help with the z buffering issue
			}

		}
		/// <summary>
		/// Draws without camera culling, for particles placed in screen space.
		/// </summary>
		public void DrawGUI(SpriteBatch spritebatch)
		{
			spritebatch.Draw(texturesheet, position,
				cliprectangle, colour,
				angle, origin,
				scale,
				SpriteEffects.None, 0.11f - (draworderindex * 0.00001f)); //adding to draw depth to help with the z buffering issue
		}
	}

	/// <summary>
	/// Fixed capacity: at most 700 particles are alive at once.
	/// </summary>
	private static Particle[] ParticlePool = new Particle[700];
	/// <summary>
	/// Indices of inactive slots. An index is dequeued on spawn and re-enqueued by Update when its
	/// particle expires, so ActiceCount is the pool size minus this queue's length.
	/// </summary>
	private static Queue<int> FreeParticles = new Queue<int>(700);

	/// <summary>
	/// Source cells on the particle sheet: four 32x32 cells along the top row, then the snowflake
	/// cell and a 16x16 debris cell at x 160.
	/// </summary>
	private static Rectangle explosionRect = new Rectangle(0, 0, 32, 32);
	private static Rectangle smokeRect = new Rectangle(32, 0, 32, 32);
	private static Rectangle coinringRect = new Rectangle(64, 0, 32, 32);
	private static Rectangle coinsparkleRect = new Rectangle(96, 0, 32, 32);

	private static Rectangle snowflakeRect = new Rectangle(128, 0, 32, 32);

	private static Rectangle deprisRect = new Rectangle(160, 0, 16, 16);
	
	private static Color orange = new Color(255, 200, 0, 255);
	/// <summary>
	/// FromNonPremultiplied scales RGB by alpha, so alpha 0 gives fully transparent black. Lerping
	/// orange toward it fades the sprite out under premultiplied blending.
	/// </summary>
	private static Color transparentorange = Color.FromNonPremultiplied(255, 200, 0, 000);

	private static Color darkorange = new Color(255, 128, 0, 255);

	/// <summary>
	/// Capacity of the pool, not the number of particles alive.
	/// </summary>
	public static int ParticleCount
	{
		get { return ParticlePool.Length; }
	}
	public static int ActiceCount
	{
		get { return ParticlePool.Length - FreeParticles.Count; }
	}
	/// <summary>
	/// Must run once before any other member. It loads the sheet and creates all 700 particles with
	/// every index free.
	/// </summary>
	public static void Init()
	{
		Particle.texturesheet = ContentHandler.GetTexture2D("Graphics/particles_sheet");
		for (int i = 0; i < ParticlePool.Length; i++)
		{
			ParticlePool[i] = new Particle();
			FreeParticles.Enqueue(i);
		}
	}

	/// <summary>
	/// Makes the whole pool free again. Clearing the queue first stops any index from being queued
	/// twice, because free indices are already in it and active ones are not.
	/// </summary>
	public static void Reset()
	{
		FreeParticles.Clear();
		for (int i = 0; i < ParticlePool.Length; i++)
		{
			ParticlePool[i].Deactivate();
			FreeParticles.Enqueue(i);
		}
	}

	/// <summary>
	/// The queue is first-in first-out, so the slot freed longest ago is reused first.
	/// </summary>
	private static void NewParticle(Vector2 Position, int Lifetime, Vector2 Movement, float SlowDownRate, float Scale, float EndScale, float Angle, float EndAngle, Rectangle? Clip, Color Colour, Color EndColour)
	{
		if (FreeParticles.Count == 0) return; //every particle is in use: leave this one out
		int newparticlenumber = FreeParticles.Dequeue();
		ParticlePool[newparticlenumber].Activate(Position, Lifetime, Movement, SlowDownRate, Scale, EndScale, Angle, EndAngle, Clip, Colour, EndColour);
	}
	private static void NewGUIParticle(Vector2 Position, int Lifetime, Vector2 Movement, float SlowDownRate, float Scale, float EndScale, float Angle, float EndAngle, Rectangle? Clip, Color Colour, Color EndColour)
	{
		if (FreeParticles.Count == 0) return; //every particle is in use: leave this one out
		int newparticlenumber = FreeParticles.Dequeue();
		ParticlePool[newparticlenumber].ActivateGUI(Position, Lifetime, Movement, SlowDownRate, Scale, EndScale, Angle, EndAngle, Clip, Colour, EndColour);
	}

	/// <summary>
	/// Called once per frame. An expired particle's index is re-queued in the same pass, so the
	/// next spawn can reuse it.
	/// </summary>
	public static void Update()
	{
		for (int i = 0; i < ParticlePool.Length; i++)
		{
			if (ParticlePool[i].IsActive)
			{
				if (ParticlePool[i].Update())
				{
					FreeParticles.Enqueue(i);
				}
			}
		}
		// Reset after the pass, so particles spawned before the next Update get draw-order indices
		// starting again from 0.
		Particle.ResetDrawOrder();
	}

	/// <summary>
	/// Draws world particles only; GUI particles need a separate DrawGUI call.
	/// </summary>
	public static void Draw(SpriteBatch sb)
	{
		for (int i = 0; i < ParticlePool.Length; i++)
		{
			if (ParticlePool[i].IsActive && !ParticlePool[i].IsGUI)
			{
				ParticlePool[i].Draw(sb);
			}
		}
	}

	public static void DrawGUI(SpriteBatch sb)
	{
		for (int i = 0; i < ParticlePool.Length; i++)
		{
			if (ParticlePool[i].IsActive && ParticlePool[i].IsGUI)
			{
				ParticlePool[i].DrawGUI(sb);
			}
		}
	}

	/// <summary>
	/// Requests 132 particles in this order: smoke, orange smoke fire, pebbles, debris, fast orange
	/// sparks, a growing orange back flash, white sparks and a white front flash. Spawn order sets
	/// each particle's draw-order index and so its depth. ExplosionSize scales both speeds and
	/// sizes.
	/// </summary>
	public static void CreateNewExplosion(Vector2 Position, Vector2 Direction, float ExplosionSize)
	{
		// One angle is shared by the back and front flashes so they line up.
		float RandomAngle = Utils.RandomAngle;
		// Normalised so that debris speed comes only from RandomInt times ExplosionSize.
		Direction.Normalize();
		for (int i = 0; i < 25; i++)
		{ //draw smoke
			NewParticle(Position, Utils.RandomInt(30, 35), Utils.RandomDirection * Utils.RandomInt(1, 10) * ExplosionSize, 0.1f, 3 * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(92, 46, 0, 255), new Color(92, 46, 0, 255));
			NewParticle(Position, Utils.RandomInt(30, 35), Utils.RandomDirection * Utils.RandomInt(15, 20) * ExplosionSize, 0.1f, 3 * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(92, 46, 0, 255), new Color(92, 46, 0, 255));
		}
		for (int i = 0; i < 25; i++)
		{ //draw smoke fire
			NewParticle(Position, Utils.RandomInt(25, 30), Utils.RandomDirection * Utils.RandomInt(1, 10) * ExplosionSize, 0.05f, 2 * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, orange, darkorange);
		}
		for (int i = 0; i < 25; i++)
		{ //draws pebbles
			NewParticle(Position, Utils.RandomInt(17, 20), Utils.RandomDirection * Utils.RandomInt(2, 12) * ExplosionSize, 0.05f, 2.5f * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, orange, darkorange);
		}

		for (int i = 0; i < 10; i++)
		{
			// Rotates Direction by a random factor times π minus π/2. Factor 0 gives −90°, 0.5
			// points straight along Direction and 1 gives +90°, so the debris flies into the
			// half-plane facing Direction.
			Vector2 deprisdirection = Vector2.Transform(Direction, Matrix.CreateRotationZ(Utils.RandomFloat(0, 1) * MathHelper.Pi - MathHelper.PiOver2));
			NewParticle(Position, Utils.RandomInt(30, 35), deprisdirection * Utils.RandomInt(10, 20) * ExplosionSize, 0.01f, Utils.RandomInt(10, 20) * 0.1f * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, deprisRect, new Color(255, 255, 255, 255), new Color(255, 255, 255, 255));
		}

		for (int i = 0; i < 10; i++)
		{
			NewParticle(Position, Utils.RandomInt(6, 8), Utils.RandomDirection * Utils.RandomInt(20, 25) * ExplosionSize, 0.05f, 2.5f * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, orange, orange);
		}
		// Stationary flash that grows from 5 to 7 times ExplosionSize over 10 frames while fading
		// to transparent. Its end angle is only 0.01 radians past the start, so it barely turns.
		NewParticle(Position, 10, Vector2.Zero, 1.0f, 5 * ExplosionSize, 7 * ExplosionSize, RandomAngle, RandomAngle + 0.01f, explosionRect, orange, transparentorange);//draw explosion back
		for (int i = 0; i < 10; i++)
		{
			//draw explosion 
			NewParticle(Position, Utils.RandomInt(6, 8), Utils.RandomDirection * Utils.RandomInt(10, 12) * ExplosionSize, 0.05f, 1.5f * ExplosionSize, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, new Color(255, 255, 255, 255), new Color(255, 255, 255, 255));
		}
		NewParticle(Position, 10, Vector2.Zero, 1.0f, 2 * ExplosionSize, 5 * ExplosionSize, RandomAngle, RandomAngle, explosionRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));//draw explosion front
	}
	public static void CreateRocketTrail(Vector2 Position, Vector2 Direction)
	{
		// Five particles per call: two lingering smoke puffs, a dark-orange puff that cools to
		// smoke brown, a short orange flame and a white spark lasting 2 to 3 frames.
		NewParticle(Position, Utils.RandomInt(18, 20), Utils.RandomDirection * Utils.RandomInt(1, 3), 0.05f, 1.5f, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(92, 46, 0, 255), new Color(92, 46, 0, 255));
		NewParticle(Position, Utils.RandomInt(18, 20), Utils.RandomDirection * Utils.RandomInt(1, 2), 0.01f, 1.5f, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(92, 46, 0, 255), new Color(92, 46, 0, 255));
		NewParticle(Position, Utils.RandomInt(10, 12), Utils.RandomDirection * Utils.RandomInt(1, 3), 0.05f, 1.5f, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, darkorange, new Color(92, 46, 0, 255));
		NewParticle(Position, Utils.RandomInt(5, 6), Utils.RandomDirection * Utils.RandomInt(2, 3), 0.05f, 1.5f, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, orange, darkorange);
		NewParticle(Position, Utils.RandomInt(2, 3), Utils.RandomDirection * Utils.RandomInt(5, 6), 0.05f, 0.5f, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, new Color(255, 255, 255, 255), new Color(255, 255, 255, 255));

	}
	public static void CreateSpaceShipSmoke(Vector2 Position)
	{
		// Starts at scale 0 and grows to 3.1 while drifting up 3 units per frame and fading from
		// white to transparent.
		NewParticle(Position, Utils.RandomInt(30, 40), Utils.RandomDirection * Utils.RandomInt(1, 2) + new Vector2(0, -3), 0.005f, 0, 3.1f, Utils.RandomAngle, Utils.RandomAngle, smokeRect, Color.White, Color.FromNonPremultiplied(128, 128, 128, 0));
	}
	public static void CreateGUISpaceShipSmoke(Vector2 Position)
	{
		// The GUI version lives 120 to 130 frames and starts up to 30 units right of Position. It
		// drifts left 3 per frame with a small random upward part.
		NewGUIParticle(Position + new Vector2(Utils.RandomFloat(0, 30), 0), Utils.RandomInt(120, 130), Utils.RandomDirection * 0.25f + new Vector2(-3, -Utils.RandomFloat(0, 1)), 0.005f, 2, 3.1f, Utils.RandomAngle, Utils.RandomAngle, smokeRect, Color.FromNonPremultiplied(255, 255, 255, 64), Color.FromNonPremultiplied(128, 128, 128, 0));
	}
	public static void CreateChimneySmoke(Vector2 Position)
	{
		// Drifts right 2 and up 1 per frame with slight random jitter, growing from 1 to 3.1 as it
		// fades out.
		NewParticle(Position, Utils.RandomInt(60, 80), Utils.RandomDirection * Utils.RandomFloat(0, 0.25f) + new Vector2(2, -1), 0.005f, 1, 3.1f, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(128, 128, 128, 255), Color.FromNonPremultiplied(128, 128, 128, 0));
	}
	public static void CreateGUIChimneySmoke(Vector2 Position)
	{
		// Same motion as CreateChimneySmoke but drawn in the GUI pass and smaller, scaling from
		// 0.5 to 2.325 instead of 1 to 3.1.
		NewGUIParticle(Position, Utils.RandomInt(60, 80), Utils.RandomDirection * Utils.RandomFloat(0, 0.25f) + new Vector2(2, -1), 0.005f, 0.5f, 2.325f, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(128, 128, 128, 255), Color.FromNonPremultiplied(128, 128, 128, 0));
	}

	public static void CreateFireExplosion(Vector2 Position, float explosionsize)
	{ //creates explosion of fire like from the cannon

		float RandomAngle = Utils.RandomAngle;

		// Repeats only the two spark rings of CreateNewExplosion, with no smoke, debris or
		// flashes.
		for (int i = 0; i < 10; i++)
		{
			NewParticle(Position, Utils.RandomInt(6, 8), Utils.RandomDirection * Utils.RandomInt(20, 25) * explosionsize, 0.05f, 2.5f * explosionsize, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, orange, orange);
		}
		for (int i = 0; i < 10; i++)
		{
			NewParticle(Position, Utils.RandomInt(6, 8), Utils.RandomDirection * Utils.RandomInt(10, 12) * explosionsize, 0.05f, 1.5f * explosionsize, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, new Color(255, 255, 255, 255), new Color(255, 255, 255, 255));
		}
	}
	public static void CreateFire(Vector2 Position, float scale)
	{
		// The smoke is always spawned at scale 1, whatever the scale argument. It is followed by a
		// larger orange flame and a smaller white core, whose whole velocity, upward push
		// included, is multiplied by scale.
		CreateFireSmoke(Position, 1f);
		NewParticle(Position + Utils.RandomDirection * Utils.RandomInt(2, 32), Utils.RandomInt(18, 20), (Utils.RandomDirection * Utils.RandomInt(2, 6) + new Vector2(0, -10)) * scale, 0.005f, 3.1f * scale, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, orange, darkorange);
		NewParticle(Position + Utils.RandomDirection * Utils.RandomInt(2, 16), Utils.RandomInt(9, 12), (Utils.RandomDirection * Utils.RandomInt(2, 4) + new Vector2(0, -10)) * scale, 0.01f, 1.5f * scale, 0, Utils.RandomAngle, Utils.RandomAngle, explosionRect, Color.White, Color.White);//draw explosion front
	}

	public static void CreateFireSmoke(Vector2 Position, float scale)
	{
		// By operator precedence only the upward (0, −5) term is multiplied by scale, while the
		// random sideways part stays at 1 to 2 units. With scale 2 the smoke rises 10 per frame
		// plus the random part.
		NewParticle(Position + Utils.RandomDirection * Utils.RandomInt(1, 32), Utils.RandomInt(26, 30), Utils.RandomDirection * Utils.RandomInt(1, 2) + new Vector2(0, -5) * scale, 0.01f, 0, 3.5f * scale, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(92, 46, 0, 255), Color.FromNonPremultiplied(92, 46, 0, 0));
	}

	public static void CreateIce(Vector2 Position)
	{
		// An expanding ring from 8 to 12 that fades out, followed by five rounds of three
		// particles.
		NewParticle(Position, 10, Vector2.Zero, 1.0f, 8, 12, 0, 0, coinringRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
		for (int i = 0; i < 5; i++)
		{ //draws a few sparkles around the position
			Vector2 RandomDirection = Utils.RandomDirection;
			// Uses the same direction for offset and velocity, so this sparkle starts 15 units out
			// and flies straight outward while shrinking from 2 to 0.1. The snowflakes below draw
			// fresh random directions for offset and motion.
			NewParticle(Position + RandomDirection * 15, 10, RandomDirection * Utils.RandomInt(25, 30), 0.01f, 2, 0.1f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 128));
			NewParticle(Position + Utils.RandomDirection * 15, 10, Utils.RandomDirection * Utils.RandomInt(25, 35), 0.01f, 1, 2.5f, 0, 0, snowflakeRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
			NewParticle(Position + Utils.RandomDirection * 15, 10, Utils.RandomDirection * Utils.RandomInt(5, 25), 0.01f, 1, 2f, 0, 0, snowflakeRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
		}
	}
	public static void CreateStarSparkles(Vector2 Position, float Strength)
	{ //creates decorative sparkles
		for (int i = 0; i < 5; i++)
		{
			// GUI sparkles; Strength is added directly to each speed.
			NewGUIParticle(Position, 10, Utils.RandomDirection * (Utils.RandomInt(2, 10) + Strength), 0.01f, 0.5f, 0.75f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
			NewGUIParticle(Position, 10, Utils.RandomDirection * (Utils.RandomInt(1, 5) + Strength), 0.01f, 0.25f, 0.5f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
		}

	}

	public static void CreateCollectSparkles(Vector2 Position, float Strength)
	{ //creates decorative sparkles

		// Ring scale runs from 2+0.2·Strength to 2+0.3·Strength, so Strength 10 gives 4 to 5.
		NewParticle(Position, 10, Vector2.Zero, 1.0f, 2 + Strength * 0.2f, 2 + 0.3f * Strength, 0, 0, coinringRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
		for (int i = 0; i < 5; i++)
		{
			NewParticle(Position, 10, Utils.RandomDirection * (Utils.RandomInt(2, 10) + Strength * 0.5f), 0.01f, 2, 0.1f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 128));
			NewParticle(Position, 10, Utils.RandomDirection * (Utils.RandomInt(1, 5) + Strength * 0.5f), 0.01f, 1, 0.1f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 128));
		}

	}
	/// <summary>
	/// Produces the same particles as CreateCollectSparkles with Strength 20: a ring from 6 to 8
	/// and sparkle speeds raised by 10.
	/// </summary>
	public static void CreateBigStarCollectSparkles(Vector2 Position)
	{ //creates decorative sparkles

		NewParticle(Position, 10, Vector2.Zero, 1.0f, 6, 8, 0, 0, coinringRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 0));
		for (int i = 0; i < 5; i++)
		{
			NewParticle(Position, 10, Utils.RandomDirection * (Utils.RandomInt(2, 10) + 10), 0.01f, 2, 0.1f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 128));
			NewParticle(Position, 10, Utils.RandomDirection * (Utils.RandomInt(1, 5) + 10), 0.01f, 1, 0.1f, 0, 0, coinsparkleRect, new Color(255, 255, 255, 255), Color.FromNonPremultiplied(255, 255, 255, 128));
		}

	}

	public static void CreateDustCloud(Vector2 Position, float Size)
	{ //creates a sand colored smoke cloud
		// Stays still for 100 frames, shrinking from Size to 0 as it fades to transparent.
		NewParticle(Position, 100, Vector2.Zero, 1.0f, Size, 0, Utils.RandomAngle, Utils.RandomAngle, smokeRect, new Color(220, 174, 83, 255), Color.FromNonPremultiplied(220, 174, 83, 0));
	}
}
}
