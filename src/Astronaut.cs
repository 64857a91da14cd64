/*
 * Simulates and draws the player: it either flies under a velocity vector bent by asteroid
 * gravity, suns and play-area bounds, or is locked to one asteroid and walks around its rim by
 * angle. Update runs once per frame with the level and a game state that it may switch to success
 * or failure. It hands off to per-state steps that share the position, movement, snap and angle
 * fields. Releasing a touch fires a rocket whose blast in UpdateRockets throws the player off the
 * asteroid. A thermometer fed by suns and safe asteroids ends play when it nears either limit.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace Starcrossed
{
	/// <summary>
	/// Main player class
	/// Handles physics, input and rendering
	/// </summary>
	public class Astronaut
	{
		#region Fields

		private Vector2 PointsVector = Vector2.Zero;

		/// <summary>
		/// Counts frames since the last shot, up to rocketShootDelay. Input accepts a release only
		/// when it equals the delay, so starting at the delay lets the first shot fire at once.
		/// </summary>
		private int rocketShootTimer = rocketShootDelay;

		/// <summary>
		/// Source rectangle for the charge bar; Input sets its height from Charge, and the end
		/// states empty it so nothing visible is drawn.
		/// </summary>
		private Rectangle chargerectangle = Rectangle.Empty;

		/// <summary>
		/// Vector from pivotpoint to the first touch; its length sets the charge and its direction
		/// aims the rocket.
		/// </summary>
		private Vector2 touchdir = Vector2.Zero;

		private float Charge;
		/// <summary>
		/// Touch count seen on the last ready frame; a drop from above zero to zero is the release
		/// that fires.
		/// </summary>
		private int previoustouchcount;

		private Vector2 pivotpoint;

		/// <summary>
		/// Lerp factor pulling bazookadir to its resting direction: 0 right after a shot, then it
		/// rises by slowdownrate per frame, so it is back to 1 after about 100 frames.
		/// </summary>
		private float bazookarotationspeed = 1f;

		private Vector2 bazookadir = Vector2.Zero;
		private Rectangle bazookaRect = new Rectangle(704, 000, 064, 064);
		private Rectangle icecubeRect = new Rectangle(704, 064, 064, 064);
		private Rectangle chargeRect = new Rectangle(768, 000, 032, 128);

		private Color color = Color.FromNonPremultiplied (124, 215, 255, 255);

		private Thermometer thermometer;

		private Score myScore;
		private Timer myTimer;
		#endregion

		#region Private variables
		/// <summary>
		/// Stays false until the first rocket or asteroid blast launches the player, which keeps
		/// the timer, sun heating and walking off before that.
		/// </summary>
		private bool CanMove;
		/// <summary>
		/// Signed angle step per frame; its sign picks both walking direction and facing.
		/// </summary>
		private float currentWalkSpeed;
		/// <summary>
		/// Landing momentum multiplier of at least 1, set in SnapTo and decaying toward 1 in
		/// WalkOnSurface.
		/// </summary>
		private float walkSpeedBonus;

		private Vector2 movement = Vector2.Zero;

		/// <summary>
		/// Angle around the snap asteroid; 0 puts the player straight above its centre.
		/// </summary>
		private float snapangle;
		private float drawangle;
		/// <summary>
		/// Extra rotation kept while frozen or burned, so the body rests at a right angle to the
		/// surface.
		/// </summary>
		private float baseangle;
		/// <summary>
		/// Sprite scale, 2 by default; it shrinks toward 0 after a black hole death.
		/// </summary>
		private float drawsize;

		private SpriteEffects spriteEffect;
		private SpriteEffects bazookaEffect;

		private AnimationManager animations;
		private int airtime;

		private int DustTimer = FramesBetweenDustClouds;

		private List<Rocket> rockets = new List<Rocket> (0);

		private Vector2 position;

		/// <summary>
		/// Asteroid the player stands on, or null while flying.
		/// </summary>
		private Asteroid snap;

		private Trail trail;

		private bool drawice;
		private bool drawfire;
		private int firedrawcounter;

		private bool blackholedeath;

		/// <summary>
		/// Tint that fades toward black while the burn effect plays.
		/// </summary>
		private Color burnblack = Color.White;
		#endregion

		#region Constants

		/// <summary>
		/// Collision radius. With Origin at y 48 in a 64-pixel frame and drawsize 2, the 16 pixels
		/// below the origin span 32 units, so the frame's bottom meets the asteroid surface.
		/// </summary>
		const float size = 32;

		/// <summary>
		/// Airborne recoil is touchdir times 0.75 times Charge times 5.5; at Charge 2 that is 8.25
		/// units per frame.
		/// </summary>
		const float rocketShootRecoil = 0.75f;
		const float RecoilMultiplier = 5.5f;
		const int rocketShootDelay = 20;
		const float rocketJumpForce = 17.075f;

		const float midairExplosionPush = 10f;
		const float slowdownrate = 0.01f;

		const float minRocketCharge = 1.0f;
		const float maxRocketCharge = 2.0f;

		/// <summary>
		/// The pull back into the play area is the distance past the circle's edge divided by this
		/// value.
		/// </summary>
		const float outOfBoundsPullDivider = 500f;

		const float SweepLength = 2;
		const float InputSafeZoneSize = 55f;

		const float rocketChargeMultiplier = 0.025f;

		const float walkSpeed = 0.14f;

		const float MomentumSpeedBonusDivider = 13.25f;
		const float MomentumSlowdownRate = 0.02f;

		const float AsteroidExplosionForce = 40f;
		const float SafeAsteroidHealingRate = 0.02f;

		const int FramesBetweenDustClouds = 10;

		const int TimeMultiplier = 100;
		const int LevelCompleteBonus = 100;

		//How many frames the player stays in the air before the air animation starts
		const int airanimation = 75;
		//How many frames the fire effect lasts after the player burns up
		const int firedrawmax = 60;
		#endregion

		#region Inits
		/// <summary>
		/// Initializes the player with given position
		/// </summary>
		/// <param name="Position">Spawning position</param>
		public Astronaut(Vector2 Position)
		{
			// Stops the looping sounds that ReactToAsteroidsAlways and ReactToSuns start.
			AudioHandler.StopSoundEffectInstance ("Sounds/black_hole");
			AudioHandler.StopSoundEffectInstance ("Sounds/sun");
			//data initializations

			thermometer = new Thermometer ();
			position = Position;
			trail = new Trail(color);
			myScore = new Score();
			myScore.Init ();
			myTimer = new Timer();
			// CalculateScores is static, so each new astronaut re-arms EndLevel's single score
			// submission.
			CalculateScores = true;
			CanMove = false;
			drawice = false;
			drawfire = false;
			blackholedeath = false;
			playblackholesound = false;
			drawsize = 2f;
			baseangle = 0f;
			// Touch aim is measured from the screen centre, not from the player's drawn position.
			pivotpoint = Camera.ScreenCenter;
			animations = new AnimationManager ();
			// Clips taken from the shared astronaut texture; SnapTo, UpdateRockets and
			// UpdateAirAnimation switch between them by name.
			animations.AddAnimation (new AnimationManager.Animation (new Rectangle (000, 000, 064, 064), 0, 0, false), "static");
			animations.AddAnimation (new AnimationManager.Animation (new Rectangle (064, 000, 064, 064), 10, 2, true), "walking");
			animations.AddAnimation (new AnimationManager.Animation (new Rectangle (000, 064, 064, 064), 4, 2, false), "launch");
			animations.AddAnimation (new AnimationManager.Animation (new Rectangle (192, 064, 064, 064), 8, 2, true), "air");
			animations.StartAnimation ("static");
		}

		public void EndLevel()
		{
			if (CalculateScores) {
				// The bonus is MaxCoins times 50 minus elapsed seconds times 100, floored at 0;
				// with 10 coins and 3.5 s that is 500 − 350 = 150.
				TimeBonus = (int)(Level.MaxCoins * 50 - myTimer.CurrentTime.TotalSeconds * TimeMultiplier);
				if (TimeBonus < 0) 
				{
					TimeBonus = 0;
				}
				LevelComplete.SortScores (new ScoreObject (myTimer.CurrentTime, myScore.GetCoins, myScore.TotalScore, TimeBonus));
				CalculateScores = false;
			}
		}

		static bool CalculateScores = true;

		#endregion

		#region Gets and Sets
		public bool Snapped 
		{
			get
			{
				return snap != null;
			}
		}

		public int TimeBonus 
		{
			set;
			get;
		}

		Vector2 Center
		{
			// A point 16 units up the body axis, rotated with drawangle; the trail, charge bar and
			// ice cube are placed from it.
			get{ return position + Vector2.Transform (new Vector2 (0, -16), Matrix.CreateRotationZ (drawangle)); }
		}

		Vector2 Origin
		{
			get{ return new Vector2 (size, 48); }
		}

		Vector2 BazookaSpot
		{
			get
			{
				// The hand offset is mirrored to match the body's facing.
				if (spriteEffect == SpriteEffects.None)
				{
					return position + Vector2.Transform (new Vector2 (-28, -35), Matrix.CreateRotationZ (drawangle));
				}
				else
				{
					return position + Vector2.Transform (new Vector2 (28, -35), Matrix.CreateRotationZ (drawangle));
				}
			}
		}
		#endregion

		#region Update functionality
		/// <summary>
		/// Updates the player. Call every update
		/// </summary>
		/// <param name="level">level data for collision checking from other things</param>
		public void Update(ref Level level, ref InGameState ingamestate, TimeSpan gametimer)
		{
			// Before play starts only the bazooka settles; there is no physics and no input.
			if (ingamestate == InGameState.GameStart) {
				//if gamestart State, bazooka rotates but nothing else

				UpdateBazooka ();
				return;
			}

			if (ingamestate == InGameState.GamePlay) {

				animations.Update ();

				thermometer.Update ();
				HeatOverlay.SteppedTransition (thermometer.Temperature, thermometer.Max);

				// A temperature within one degree of either limit ends play, with a freeze or a
				// burn effect.
				if (thermometer.Temperature < thermometer.Min + 1) {
					ingamestate = InGameState.GameEndFailure;
					AudioHandler.PlaySoundEffect ("Sounds/player_freeze");
					ParticleEffect.CreateIce (position);
					drawice = true;
				} else if (thermometer.Temperature > thermometer.Max - 1) {
					ingamestate = InGameState.GameEndFailure;
					AudioHandler.PlaySoundEffectInstance ("Sounds/player_burn");
					ParticleEffect.CreateFireExplosion (position, 1.5f);
					drawfire = true;
				}

				if (blackholedeath) {
					ingamestate = InGameState.GameEndFailure;
				}

				if (rocketShootTimer < rocketShootDelay) {
					rocketShootTimer++;
				}

				if (snap == null) {
					// Velocity is applied and then scaled by 0.99 each frame, because Lerp toward
					// zero at 0.01 does that.
					position += movement;

					UpdateAirAnimation ();

					AerialBonus.AddFlightDistance (new Vector2 (Math.Abs (movement.X), Math.Abs (movement.Y)));

					movement = Vector2.Lerp (movement, Vector2.Zero, slowdownrate);
					// This may snap the player to an asteroid, which switches the next frame to
					// the walking branch.
					ReactToAsteroidsMidair (level.Asteroids);
					OutOfBounds (level.PlayAreaCircles);
				} else {
					if (CanMove) {
						WalkOnSurface ();
					}
					// Standing on the home asteroid wins, unless a failure was already set this
					// frame.
					if (snap.Type == AsteroidType.Home && ingamestate != InGameState.GameEndFailure) {
						myScore.AddWithoutMultiplier (LevelCompleteBonus, new Vector2 (snap.Position.X + 400, snap.Position.Y));
						ingamestate = InGameState.GameEndSuccess;
						AudioHandler.PlaySoundEffect ("Sounds/level_complete_fanfare");
					}
				}

				if (CanMove) {

					myTimer.Run (gametimer);

					ReactToSuns (level.Suns);


				}

				ReactToAsteroidsAlways (level.Asteroids);

				CoinCollisions (level.Coins);

				UpdateRockets (ref level);
				trail.Update (Center, snap == null);

				// Input runs after UpdateRockets, so a rocket fired this frame is first updated on
				// the next frame.
				Input ();

				UpdateBazooka ();

				myScore.Update ();

				return;
			}

			// Success keeps physics and walking but takes no input and no heat changes; movement
			// is halved each frame, so flight stops quickly.
			if (ingamestate == InGameState.GameEndSuccess) {

				animations.Update ();

				HeatOverlay.FadeOut ();

				if (snap == null) {
					position += movement;
					movement = Vector2.Lerp (movement, Vector2.Zero, 0.5f);
					ReactToAsteroidsMidair (level.Asteroids);
					OutOfBounds (level.PlayAreaCircles);
				} else {
					WalkOnSurface ();
				}
				UpdateRockets (ref level);
				trail.Update (Center, snap == null);
				chargerectangle = Rectangle.Empty;
				UpdateBazooka ();

				return;
			}

			if (ingamestate != InGameState.GameEndFailure) {
				return;
			}
				
			// Failure keeps the world moving without input; suns still push the body, and walking
			// slides to a stop.
			HeatOverlay.SteppedTransition (thermometer.Temperature, thermometer.Max);

			if (blackholedeath) {
				drawsize = MathHelper.Lerp (drawsize, 0, 0.05f);
			}

			if (snap == null) {
				position += movement;
				movement = Vector2.Lerp (movement, Vector2.Zero, slowdownrate);
				ReactToAsteroidsMidair (level.Asteroids);
				ReactToSuns (level.Suns);
				OutOfBounds (level.PlayAreaCircles);
				// The body turns to point its head along its velocity.
				drawangle = Spinor.Slerp2D (drawangle, (float)Math.Atan2 (movement.Y, movement.X) + MathHelper.PiOver2, 0.1f);
			} else {
				currentWalkSpeed = MathHelper.Lerp (currentWalkSpeed, 0, 0.05f);
				WalkOnSurface ();
				// Setting this to 0 after each walk step keeps it from ever being below zero at
				// the check, so no dust spawns while sliding.
				DustTimer = 0;
			}

			ReactToAsteroidsAlways (level.Asteroids);
			UpdateRockets (ref level);
			trail.Update (Center, snap == null);
			chargerectangle = Rectangle.Empty;
			UpdateBazooka ();
			if (drawfire) {
				if (firedrawcounter < firedrawmax) {
					// For 60 frames the fire particles shrink, with a size factor of (60 − n) ×
					// 0.033 × drawsize/2, which is 1.98 at n = 0. After that, smoke is emitted on
					// every frame.
					ParticleEffect.CreateFire (position, ((firedrawmax - firedrawcounter) * 0.033f) * (drawsize * 0.5f));
					burnblack = Color.Lerp (burnblack, Color.Black, 0.05f);
					firedrawcounter++;
				} else {
					ParticleEffect.CreateFireSmoke (position, drawsize * 0.5f);
				}
			}
		}

		void UpdateAirAnimation()
		{
			// The air clip starts only after 75 frames in flight; airtime is cleared on landing in
			// SnapTo.
			if (airtime < airanimation) {
				airtime++;
				return;
			}
			if (animations.CurrentAnimation != "air") {
				animations.StartAnimation ("air");
			}
		}
		#endregion

		#region Rendering
		/// <summary>
		/// Draws the player
		/// </summary>
		/// <param name="spritebatch"></param>
		public void Draw(SpriteBatch spritebatch)
		{
			// Only the body parts are culled; rockets and the trail are always drawn.
			if (Camera.IsVisible (position, size)) {
				spritebatch.Draw (
					ContentHandler.GetTexture2D ("Graphics/astronaut"),
					position,
					animations.ClipRectangle,
					drawfire ? burnblack : Color.White,
					drawangle,
					Origin,
					drawsize,
					spriteEffect,
					0.015f
				);

				float bazooka = (float)Math.Atan2 (bazookadir.Y, bazookadir.X);
				spritebatch.Draw (
					ContentHandler.GetTexture2D ("Graphics/astronaut"),
					BazookaSpot,
					bazookaRect,
					drawfire ? burnblack : Color.White,
					bazooka,
					spriteEffect == SpriteEffects.None ? new Vector2 (20, 24) : new Vector2 (20, 40),
					drawsize,
					bazookaEffect,
					0.0125f
				);

				// The bar grows along local +Y from (16,0); rotating by the aim angle minus 90°
				// points it along touchdir.
				float chargebarangle = (float)Math.Atan2 (touchdir.Y, touchdir.X) - MathHelper.PiOver2;
				spritebatch.Draw (
					ContentHandler.GetTexture2D ("Graphics/astronaut"),
					Center,
					chargerectangle,
					Color.White,
					chargebarangle,
					new Vector2 (16, 0),
					1.5f,
					SpriteEffects.None,
					0.02f
				);

				if (drawice) {
					spritebatch.Draw (
						ContentHandler.GetTexture2D ("Graphics/astronaut"),
						Center,
						icecubeRect,
						Color.White,
						drawangle,
						new Vector2 (size, size),
						drawsize + (drawsize / 3),
						SpriteEffects.None,
						0.01f
					);
				}

			}
			for (int c = 0; c < rockets.Count; c++) {

				rockets[c].Draw (spritebatch);
			}

			trail.Draw (spritebatch, drawsize);
		}

		public void DrawHUD(SpriteBatch spritebatch)
		{
			HeatOverlay.Draw (spritebatch);

			myScore.DrawWithShadow (spritebatch);
			myTimer.DrawWithShadow(spritebatch, new Vector2(10, 0));
		}
		#endregion

		#region Control functionality
		/// <summary>
		/// Position of player 
		/// </summary>
		public Vector2 Position { get { return position; } }
		/// <summary>
		/// Average size of the player
		/// </summary>
		public float Size { get { return size; } }
			/// <summary>
		/// Adds momentum to player
		/// </summary>
		/// <param name="dir">Amount of momentum added</param>
		public void Move(Vector2 dir)
		{
			// This only matters while flying, because WalkOnSurface zeroes movement on every step.
			movement += dir;
		}
		#endregion

		#region Physics
		private void SnapTo(Asteroid asteroid)
		{
			// The call is ignored once snapped, so the first asteroid touched in a frame wins.
			if (snap == null) {

				snap = asteroid;

				Vector2 offset = position - asteroid.Position;
				// Adding 90° makes 0 mean "above": an offset of (0,−10) gives atan2 = −90°, and
				// −90° + 90° = 0.
				snapangle = (float)Math.Atan2 (offset.Y, offset.X) + MathHelper.PiOver2;

				if (drawice || drawfire) {
					// The body-to-surface angle is rounded to the nearest 90°, so 100° becomes
					// 90°.
					baseangle = MathHelper.ToRadians((float)Math.Round (MathHelper.ToDegrees (drawangle - snapangle) / 90) * 90);
				}
				// A 1% step from snapangle toward the velocity heading shows which way that
				// heading lies, and the walking direction follows it.
				currentWalkSpeed = Spinor.Slerp2D (snapangle, (float)Math.Atan2 (movement.Y, movement.X) + MathHelper.PiOver2, slowdownrate) > snapangle ? walkSpeed : -walkSpeed;
				// The bonus is 1 + (1 − |cos| between normal and velocity) × speed/13.25. A
				// tangential landing at speed 13.25 gives 2, and a head-on landing gives 1.
				walkSpeedBonus = 1 + ((movement != Vector2.Zero ? (1 - Math.Abs (Vector2.Dot (Vector2.Normalize (offset), Vector2.Normalize (movement)))) : 0) * (movement.Length () / MomentumSpeedBonusDivider));
				// The speed is captured before WalkOnSurface zeroes movement; the landing volume
				// is speed/60, clamped to 0–1.
				float l = movement.Length ();
				WalkOnSurface ();
				// Landing feedback and the momentum bonus apply only after the first launch, so
				// the spawn snap stays silent.
				if (CanMove) {
					ParticleEffect.CreateDustCloud (position, 4);
					DustTimer = FramesBetweenDustClouds;
					Vibration.Land();
					AudioHandler.PlaySoundEffect("Sounds/landing", MathHelper.Clamp(l / 60, 0, 1), Utils.RandomFloat(-0.25f,0.25f));
					if(myTimer.CurrentTime < Level.BonusTime && AerialBonus.CalculateMomentumBonus(walkSpeedBonus) > 0)
					{
						myScore.AddLandingBonus(AerialBonus.CalculateMomentumBonus(walkSpeedBonus), position);
					}
					animations.StartAnimation ("walking");
				} else {
					animations.StartAnimation ("static");
				}
				AerialBonus.LandPos = position;
				// Flight distance is scored and cleared only while the timer is under BonusTime.
				if (myTimer.CurrentTime < Level.BonusTime)
				{
					if (AerialBonus.CalculateFlightBonus() > 0)
					{
						myScore.AddJumpBonus(AerialBonus.CalculateFlightBonus(), position);
						AerialBonus.Reset();
					}
					else
					{
						AerialBonus.Reset();
					}
				}
				airtime = 0;
			}
		}


		/// <summary>
		/// Snaps the player to the closest asteroid
		/// </summary>
		/// <param name="asteroids">List of asteroids</param>
		public void SnapToClosest(List<Asteroid> asteroids)
		{
			// -1 marks that no asteroid has been found yet; on a tie the earlier index is kept.
			float dist = -1;
			int index = -1;
			for (int c = 0; c < asteroids.Count; c++) {
				float d = Vector2.Distance (position, asteroids [c].Position);
				if (dist > d || dist == -1) {
					dist = d;
					index = c;
				}
			}
			SnapTo (asteroids [index]);
		}

		void ReactToAsteroidsAlways(List<Asteroid> asteroids)
		{
			bool noBlackHoleNearby = true;
			blackholesoundvolume = 0;

			for (int c = 0; c < asteroids.Count; c++) {
				float d = Vector2.Distance (position, asteroids [c].Position);

				if (asteroids [c].Type == AsteroidType.BlackHole && d < asteroids [c].GravityFieldSize * 2) {

					// Each black hole within twice its gravity field adds 1 − d/(2·field) to the
					// volume, so 0.5 at half range; several holes can sum past 1.
					blackholesoundvolume += 1f - MathHelper.Clamp (d / (asteroids [c].GravityFieldSize * 2), 0, 1);
					noBlackHoleNearby = false;
				} else if (asteroids[c].Type == AsteroidType.Safe && d < asteroids[c].GravityFieldSize + size && !drawfire && !drawice && !blackholedeath)
				{
					// Near a safe asteroid, and only while alive, the temperature moves 2% per
					// frame toward Half.
					thermometer.Temperature = MathHelper.Lerp(thermometer.Temperature, thermometer.Half, SafeAsteroidHealingRate);
				}

			}

			// Three-way loop control: adjust the volume while a hole is in range, stop when none
			// is, start when one enters.
			if (playblackholesound && !noBlackHoleNearby) {
				AudioHandler.SetSoundEffectInstance ("Sounds/black_hole", blackholesoundvolume);
			} else if (playblackholesound) {
				AudioHandler.StopSoundEffectInstance ("Sounds/black_hole");
				playblackholesound = false;
			} else if (!noBlackHoleNearby) {
				AudioHandler.PlaySoundEffectInstance ("Sounds/black_hole", blackholesoundvolume, null, null, true);
				playblackholesound = true;
			}
		}

		void ReactToAsteroidsMidair(List<Asteroid> asteroids)
		{
			// With no gravity field nearby, the body aims along its velocity; otherwise its feet
			// turn toward the nearest field.
			Vector2 _nearestDirection = movement;
			float _nearest = -1;
			for (int c = 0; c < asteroids.Count; c++) {
				float d = Vector2.Distance (position, asteroids [c].Position);

				if (d < asteroids [c].Size + size) {
					if (asteroids [c].Type != AsteroidType.BlackHole) {
						SnapTo (asteroids [c]);
					} else {
						// The first black hole contact rescales velocity to twice the hole's
						// Scale; after that, every frame adds a unit pull toward its centre.
						if (!blackholedeath) {
							AudioHandler.PlaySoundEffectInstance ("Sounds/player_blackhole");
							blackholedeath = true;
							movement.Normalize ();
							movement *= ((asteroids [c].Scale) * 2);
						}
						movement += Vector2.Normalize (asteroids [c].Position - position);
					}
				} else {
					if (d < asteroids [c].GravityFieldSize + size) {
						Vector2 dirN = asteroids [c].Position - position;
						dirN.Normalize ();
						// Gravity is GravityStrength/d per frame; a strength of 50 at d = 100 adds
						// 0.5.
						movement += dirN * (asteroids [c].GravityStrength / (d));
						if (_nearest > d || _nearest == -1) {
							_nearest = d;
							_nearestDirection = -dirN;
						}
					}
				}
			}
			if (!drawice && !drawfire) {
				drawangle = Spinor.Slerp2D (drawangle, (float)Math.Atan2 (_nearestDirection.Y, _nearestDirection.X) + MathHelper.PiOver2, 0.1f);
			}
		}

		void OutOfBounds(List<PlayAreaCircle> playareacircles)
		{
			//Pull back inside play area
			bool Colliding = true;

			float closestDistanceFromCentre = -1f;
			int indexNumber = -1;

			// Being inside any circle counts as in bounds and ends the scan. Otherwise the nearest
			// centre is tracked, measured centre to player, not edge to player.
			for (int c = 0; c < playareacircles.Count; c++) {

				float distanceFromCentre = Vector2.Distance (position, playareacircles [c].Position);//distance from centre of playareacircle to player

				if (distanceFromCentre > playareacircles [c].Size + size) { //collision detection

					if (closestDistanceFromCentre == -1) {
						closestDistanceFromCentre = distanceFromCentre;
						indexNumber = c;
					}
					else if (distanceFromCentre < closestDistanceFromCentre) {
						closestDistanceFromCentre = distanceFromCentre;
						indexNumber = c;
					}

				} else {
					Colliding = false;
					break;
				}
			}

			if (Colliding) {
				Vector2 dirN = playareacircles [indexNumber].Position - position;
				dirN.Normalize ();
				// For example, being 600 from the centre of a circle of Size 400 adds a pull of
				// 0.4 per frame.
				movement += dirN * ((closestDistanceFromCentre - playareacircles[indexNumber].Size) / outOfBoundsPullDivider);
			}
					

		}

		private bool playblackholesound = false;
		private float blackholesoundvolume = 0;

		private bool playsunsound = false;
		private float sunsoundvolume = 0;

		void ReactToSuns(List<Sun> suns)
		{
			bool noSunCollision = true;
			sunsoundvolume = 0;
			for (int c = 0; c < suns.Count; c++) {
				float d = Vector2.Distance (position, suns [c].Position);
				if (d > suns [c].OrbSize) {
					if (!drawfire && !drawice && !blackholedeath) {
						// Outside the orb, heat rises by (Size − d)/Size clamped to 0–1. Together
						// with the 0.5 cooling below, temperature rises only within half of Size.
						thermometer.Temperature += MathHelper.Clamp ((suns [c].Size - d) / suns [c].Size, 0, 1);
					}
				} else {
					if (!drawfire && !drawice && !blackholedeath) {
						thermometer.Temperature += suns [c].Size;
					}
					// Inside the orb, heat jumps by Size per frame and 1.5% of the offset pushes
					// the player outward.
					movement += (position - suns [c].Position) * 0.015f;
				}
				if (!playsunsound) {
					// Every sun in the list adds to the volume and marks a sun nearby, so the loop
					// plays whenever any sun exists; it is silent beyond Size/2.
					sunsoundvolume += 1f - MathHelper.Clamp(d / (suns[c].Size / 2f), 0, 1);
					noSunCollision = false;

				} else {
					sunsoundvolume += 1f - MathHelper.Clamp(d / (suns[c].Size / 2f), 0, 1);
					noSunCollision = false;
				}

			}
				if (!drawfire && !drawice && !blackholedeath) {
					// Cooling runs only when ReactToSuns is called, which during play is after the
					// first launch.
					thermometer.Temperature -= 0.5f;
				}

				if (playsunsound && !noSunCollision) {
					AudioHandler.SetSoundEffectInstance ("Sounds/sun", sunsoundvolume);
				} else if (playsunsound) {
					if (noSunCollision) {
						AudioHandler.StopSoundEffectInstance ("Sounds/sun");
						playsunsound = false;
					}
				} else if (!playsunsound && !noSunCollision) {
					AudioHandler.PlaySoundEffectInstance ("Sounds/sun", sunsoundvolume, null, null, true);
					playsunsound = true;
				}
		  

		}
		#endregion

		#region Input
		void Input()
		{
			TouchCollection tc = TouchHandler.GetTouchCollection;
			if (rocketShootTimer == rocketShootDelay) {
				if (tc.Count == 0 && previoustouchcount > 0) {
					// A release fires only when Charge is above 1, meaning the drag passed
					// SweepLength; the last stored touchdir sets the aim.
					if (Charge > 1f) {
						rocketShootTimer = 0;
						AudioHandler.PlaySoundEffect ("Sounds/bazooka_shoot");
						touchdir.Normalize ();
						rockets.Add (new Rocket (position, touchdir, Charge));
						if (snap == null) {

							// On the surface there is no recoil; the rocket's blast launches the
							// player instead.
							movement -= touchdir * rocketShootRecoil * (Charge * RecoilMultiplier);
						}

						// The bazooka holds the shot direction, then eases back as
						// bazookarotationspeed climbs.
						bazookadir = touchdir;
						bazookarotationspeed = 0f;

					}
				} else {
					if (tc.Count > 0) {

						touchdir = tc [0].Position - pivotpoint;

					}
				}
				previoustouchcount = tc.Count;
			} else {

				touchdir = Vector2.Zero;

			}

			// Below 55 px, a drag gives 1.01 if it is longer than 2 px and 0 otherwise; beyond
			// that, it gives the pixels past 55. A 135 px drag gives 80, so Charge = 1 + 40 ×
			// 0.025 = 2, and a 30 px drag gives about 1.0126.
			float charge = touchdir.Length() < InputSafeZoneSize ? touchdir.Length () > SweepLength ? 1.01f : 0 : touchdir.Length () - InputSafeZoneSize;
			Charge = MathHelper.Clamp (1 + (charge / 2) * rocketChargeMultiplier, 1, maxRocketCharge);

			if (touchdir != Vector2.Zero) {

				// Bar height is (Charge − 1) of 128 pixels, so Charge 1.5 gives 64.
				chargerectangle = new Rectangle (chargeRect.X, chargeRect.Y, chargeRect.Width, (int)(((Charge - 1) / (maxRocketCharge - minRocketCharge)) * chargeRect.Height));

			}
				
		}
		#endregion

		#region Bazooka
		void UpdateBazooka()
		{
			// The resting aim is the body's local ±X for its facing, rotated by drawangle; at
			// speed 1 the bazooka snaps straight to it.
			bazookadir = Vector2.Lerp (bazookadir, Vector2.Transform (spriteEffect == SpriteEffects.None ? new Vector2 (1f, 0f) : new Vector2 (-1f, 0f), Matrix.CreateRotationZ (drawangle)), bazookarotationspeed);
			if (bazookarotationspeed < 1f) {
				bazookarotationspeed += slowdownrate;
				Vector2 dir = Vector2.Transform (bazookadir, Matrix.CreateRotationZ (-drawangle));
				// While recovering, facing follows the aim: the aim is turned into the body's
				// frame, and positive X faces unflipped.
				spriteEffect = dir.X > 0f ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
			} else {
				bazookarotationspeed = 1f;
			}
			bazookaEffect = spriteEffect == SpriteEffects.None ? SpriteEffects.None : SpriteEffects.FlipVertically;
		}
		#endregion

		#region Movement
		void WalkOnSurface()
		{
			// The angle step is divided by the asteroid's Scale: 0.14 on Scale 2 gives 0.07 rad
			// per frame.
			snapangle += currentWalkSpeed * walkSpeedBonus / snap.Scale;
			walkSpeedBonus = MathHelper.Lerp (walkSpeedBonus, 1, MomentumSlowdownRate);
			drawangle = baseangle + snapangle;
			if (!drawice && !drawfire) {
				spriteEffect = (currentWalkSpeed > 0) ? SpriteEffects.None : SpriteEffects.FlipHorizontally;
			}
			// The player sits on a circle of radius Size + size around the asteroid centre.
			position = snap.Position + Vector2.Transform (new Vector2 (0, -snap.Size - size), Matrix.CreateRotationZ (snapangle));
			movement = Vector2.Zero;
			// Counting 10 down to −1 spawns a dust cloud every 12 steps, placed 16 units above the
			// surface line.
			if (DustTimer < 0) {
				ParticleEffect.CreateDustCloud (snap.Position + Vector2.Transform (new Vector2 (0, -snap.Size - 16), Matrix.CreateRotationZ (snapangle)), 2);
				DustTimer = FramesBetweenDustClouds;
			} else {
				DustTimer--;
			}
		}
		#endregion

		void UpdateRockets(ref Level level)
		{
			// Iterating in reverse keeps RemoveAt from skipping rockets; Update returning true
			// drops the rocket.
			for (int c = rockets.Count - 1; c > -1; c--) {

				if (rockets [c].Update (ref level, this)) {
					rockets.RemoveAt (c);
				} else {
					if (rockets [c].IsHarmful && CollisionHelper.CircleCollision (rockets [c].Position, position, Rocket.ExplosionSize, size)) {
						if (snap != null) {

							if (!CanMove) {
								CanMove = true;
							}
							AerialBonus.StartPos = position;
							// Rotating (0, −17.075·Power) by the reversed-direction angle + 90°
							// gives a launch opposite the shot, 34.15 long at Power 2.
							movement = Vector2.Transform (new Vector2 (0, -rocketJumpForce * rockets [c].Power), Matrix.CreateRotationZ ((float)Math.Atan2 (-rockets [c].Direction.Y, -rockets [c].Direction.X) + MathHelper.PiOver2));
							snap = null;
							animations.StartAnimation ("launch");

						} else {
							// In flight the blast instead pushes the player away from the rocket
							// by 10 × Power.
							movement -= Vector2.Normalize (rockets [c].Position - position) * midairExplosionPush * rockets [c].Power;
						}
					}
				}
			}
		}

		public void AsteroidExplosion(Vector2 direction, float force)
		{
			if (snap != null) {

				if (!CanMove) {
					CanMove = true;
				}
				AerialBonus.StartPos = position;
				// Rotating (0, −40) by the direction's angle + 90° points it along direction; it
				// is then scaled by force.
				movement = Vector2.Transform (new Vector2 (0, -AsteroidExplosionForce), Matrix.CreateRotationZ ((float)Math.Atan2 (direction.Y, direction.X) + MathHelper.PiOver2)) * force;
				snap = null;
				animations.StartAnimation ("launch");

			} else {

				movement += Vector2.Normalize(direction) * AsteroidExplosionForce * force;
			}
		}

		void CoinCollisions(List<Coin> coins)
		{
			// Iterating in reverse allows removal from the level's coin list during the loop;
			// coins worth 10 get the sparkles scaled by the multiplier.
			for(int c = coins.Count -1 ; c > -1 ; c--)
			{

				if (CollisionHelper.CircleCollision (coins [c].Position, position, coins [c].Size, size)) {
					if (coins [c].Score == 10) {
						ParticleEffect.CreateCollectSparkles (coins [c].Position, myScore.GetMultiplier);
					} else {
						ParticleEffect.CreateBigStarCollectSparkles (coins [c].Position);
					}
					myScore.Add (coins [c].Score, coins [c].Position);
					coins.RemoveAt (c);


				}

			}
		}
	}
}
