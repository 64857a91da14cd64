/*
 * Runs an in-game options overlay: a sprocket button that fans out mute, vibrate, reset-progress
 * and credits buttons, a yes/no confirmation panel, and a looping, scrollable credits panel. Init
 * builds the button managers and must run before Begin, Update or Draw, because those use the
 * managers it creates. Begin and End start a timed slide of the sprocket onto or off the screen.
 * Update runs once per frame: it reads taps and drags, acts on button results and advances every
 * lerp-based animation, and Draw renders whatever those animations leave visible. All state lives
 * in static fields shared by these calls.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Starcrossed {
	/// <summary>
	/// The overlay flags DisplayCredits, DoYouWantToResetScores and ResetScores gate one another:
	/// while any of them is set, HandleTouchInput stops passing taps to the main buttons.
	/// </summary>
	public static class OptionsMenu {

		#region Rectangle variables
		/// <summary>
		/// Source rectangles in the "Graphics/icons_mainmenu" sheet; each is 64x64, so a button can
		/// swap its ClipRect between on and off icons without changing its centred origin.
		/// </summary>
		private static Rectangle
			SprocketRect = new Rectangle(384, 0, 64, 64),
			SoundOnRect = new Rectangle(192, 0, 64, 64),
			SoundOffRect = new Rectangle(320, 0, 64, 64),
			CreditIconRect = new Rectangle(64, 0, 64, 64);

		/// <summary>
		/// Built once in Init and kept across later Init calls, since the null check skips
		/// rebuilding.
		/// </summary>
		private static CreditsItem[] creditsitems = null;

		/// <summary>
		/// Current credits panel width in pixels; it is lerped toward 520 while credits show and
		/// toward 0 otherwise, and Draw skips the panel while it is 1 or less.
		/// </summary>
		private static float creditswidth = 0;
		/// <summary>
		/// Starts with width 0 because creditswidth is still 0 at static initialisation; Update
		/// copies the live width in at the start of every frame.
		/// </summary>
		private static Rectangle creditsBackground = new Rectangle(0, 0, (int)creditswidth, Camera.ScreenHeight);
		private static Rectangle
			ResetIconRect = new Rectangle(0, 0, 64, 64);

		/// <summary>
		/// Width of the reset panel, lerped toward Camera.ScreenCenter.X while either the question
		/// or the confirmation message shows.
		/// </summary>
		private static float resetwidth = 0;
		private static Rectangle resetBackground = new Rectangle(0, 0, (int)resetwidth, Camera.ScreenHeight);
		/// <summary>
		/// Both start at x 0, since resetwidth is 0 here; Update slides them between half the panel
		/// width, which centres the text in the panel, and -ScreenCenter.X, off the left edge.
		/// </summary>
		private static Vector2 
			ScoresResetPos = new Vector2(resetwidth * 0.5f, 150), 
			DoYouWantPos = new Vector2(resetwidth * 0.5f, 150);

		private static Rectangle
			VibrateOnRect = new Rectangle(128, 0, 64, 64),
			VibrateOffRect = new Rectangle(256, 0, 64, 64);
		#endregion

		/// <summary>
		/// The switch statements in Update compare the manager results against these button keys;
		/// ScoresReset and DoYouWant are drawn text, not keys.
		/// </summary>
		private const string
			Sprocket = "sprocket",
			MuteButton = "mutebutton",
			CreditsButton = "credits",
			ResetScoreButton = "resetscore",
			ScoresReset = "Progress reset!",
			DoYouWant = "Reset Progress?",
			Yes = "yes",
			No = "no",
			VibrateButton = "vibratebutton";

		#region Variables
		/// <summary>
		/// Alpha for the menu buttons and the yes/no pair. Update lerps it in integer steps, so
		/// from 0 it goes 51, 91, 123 and so on. Truncation stops it at 251 instead of 255, but on
		/// the way down it does reach 0.
		/// </summary>
		private static int ButtonAlpha = 0;
		/// <summary>
		/// Frame counts for the closing and opening sprocket slides; startTransitionmax also sets
		/// how long the "Progress reset!" message lasts.
		/// </summary>
		private const int endtransitionmax = 20;
		private const int startTransitionmax = 30;
		/// <summary>
		/// Frames left for the reset message; it is decremented at the start of each Update and set
		/// to startTransitionmax when Yes is chosen.
		/// </summary>
		private static int counter = 0;

		/// <summary>
		/// True while the child buttons are fanned out above the sprocket.
		/// </summary>
		private static bool DisplayButtons = false;
		/// <summary>
		/// Holds the inverse of AudioHandler.IsAudioEnabled as read in Init, then is toggled by the
		/// mute button.
		/// </summary>
		private static bool Silence = false;
		private static bool DisplayCredits = false;
		/// <summary>
		/// True while "Progress reset!" shows; cleared when counter reaches 0, on any tap, or on
		/// Back.
		/// </summary>
		private static bool ResetScores = false;
		private static bool DoYouWantToResetScores = false;
		private static bool
			endtransition = false;
		private static int endtransitiontime = 0;
		private static bool startTransition = false;
		private static int startTransitiontime = 0;

		/// <summary>
		/// Fling speed for the credits, set from drag deltas. It is added to the scroll offset
		/// while no finger touches the screen and decays by 10% each frame.
		/// </summary>
		private static float creditsScrollSpeed;
		/// <summary>
		/// Vertical scroll offset added to every credits item; Update wraps it into the range -240
		/// to 920.
		/// </summary>
		private static float
			creditsPositionY;
		#endregion

		/// <summary>
		/// Holds the sprocket and the child buttons; the reset and credits buttons exist only when
		/// Init ran outside the paused state.
		/// </summary>
		private static MenuButtonManager menu;
		/// <summary>
		/// Kept separate so the confirmation buttons are hit-tested only while the question is
		/// open.
		/// </summary>
		private static MenuButtonManager YesNo;
		private static Vector2
			SprocketPosition,
			HiddenSprocketPosition,
			MuteButtonPosition,
			CreditsButtonPosition,
			ResetScoreButtonPosition,
			VibrateButtonPosition;

		public static void Init() {
			if ( creditsitems == null ) {
				// Items sit at x -260, so once Move adds the 520 px panel width, text lands at x
				// 260, the panel centre; at width 0 they are off the left edge. Both logo Y values
				// lie past the wrap limit, so Move wraps them, turning 1140 into -20 and 960 into
				// -200.
				creditsitems = new CreditsItem[] {
					new CreditsItem("Credits", true, new Vector2(-260, 60), 1f),

					new CreditsItem("Game design", false, new Vector2(-260, 150), 0.75f),
					new CreditsItem("Jamie Doe", false, new Vector2(-260, 200), 1f),

					new CreditsItem("Programming", false, new Vector2(-260, 300), 0.75f),
					new CreditsItem("Sam Roe", false, new Vector2(-260, 350), 1f),
					new CreditsItem("Alex Poe", false, new Vector2(-260, 400), 1f),
					new CreditsItem("Robin Loe", false, new Vector2(-260, 450), 1f),

					new CreditsItem("Graphics", false, new Vector2(-260, 550), 0.75f),
					new CreditsItem("Casey Noe", false, new Vector2(-260, 600), 1f),
					new CreditsItem("Drew Moe", false, new Vector2(-260, 650), 1f),

					new CreditsItem("Sound & Music", false, new Vector2(-260, 750), 0.75f),
					new CreditsItem("Jordan Zoe", false, new Vector2(-260, 800), 1f),

					new CreditsItem(new Sprite(Vector2.Zero, "Graphics/logo_dare"), new Vector2(-260, 1140), 0.50f),

					new CreditsItem(new Sprite(Vector2.Zero, "Graphics/logo_team"), new Vector2(-260, 960), 0.50f)
				};
			}

			// The visible spot is 48 px above the bottom edge and the hidden spot is 96 px further
			// right, so Begin and End slide the sprocket sideways between them.
			SprocketPosition = new Vector2(752, Camera.ScreenHeight - 48);
			HiddenSprocketPosition = new Vector2(848, Camera.ScreenHeight - 48);
			// Each child sits a multiple of the 64 px sprocket height above it: mute at 64,
			// vibrate at 118.4, credits at 172.8, reset at 227.2, leaving 54.4 px between
			// consecutive children.
			MuteButtonPosition = new Vector2(SprocketPosition.X, SprocketPosition.Y - SprocketRect.Height);
			VibrateButtonPosition = new Vector2(SprocketPosition.X, SprocketPosition.Y - (SprocketRect.Height * 1.85f));
			CreditsButtonPosition = new Vector2(SprocketPosition.X, SprocketPosition.Y - (SprocketRect.Height * 2.7f));
			ResetScoreButtonPosition = new Vector2(SprocketPosition.X, SprocketPosition.Y - (SprocketRect.Height * 3.55f));

			menu = new MenuButtonManager();
			YesNo = new MenuButtonManager();
			menu.AddButton(new MenuButton(new Sprite(HiddenSprocketPosition, "Graphics/icons_mainmenu", new Vector2(SprocketRect.Width * 0.5f, SprocketRect.Height * 0.5f), SprocketRect), 1f), Sprocket);
			menu.AddButton(new MenuButton(new Sprite(HiddenSprocketPosition, "Graphics/icons_mainmenu", new Vector2(SoundOnRect.Width * 0.5f, SoundOnRect.Height * 0.5f), SoundOnRect)), MuteButton);

			// When paused these two buttons are never created, so every use of them in Update is
			// guarded by the gamestate argument; that argument must match Game1.CurrentState at
			// Init time.
			if ( Game1.CurrentState != GameState.Paused ) {
				menu.AddButton(new MenuButton(new Sprite(HiddenSprocketPosition, "Graphics/icons_mainmenu", new Vector2(ResetIconRect.Width * 0.5f, ResetIconRect.Height * 0.5f), ResetIconRect)), ResetScoreButton);
				menu.AddButton(new MenuButton(new Sprite(HiddenSprocketPosition, "Graphics/icons_mainmenu", new Vector2(CreditIconRect.Width * 0.5f, CreditIconRect.Height * 0.5f), CreditIconRect)), CreditsButton);
			}

			// Both start at x -300, off the left edge, and slide in when the question opens; their
			// 128 px frames get a centred origin of 64.
			YesNo.AddButton(new MenuButton(new Sprite(new Vector2(-300, 275), "Graphics/icons_gamescreens", new Vector2(64), new Rectangle(640, 0, 128, 128))), Yes);
			YesNo.AddButton(new MenuButton(new Sprite(new Vector2(-300, 275), "Graphics/icons_gamescreens", new Vector2(64), new Rectangle(768, 0, 128, 128))), No);

			if ( Vibration.Vibrate )
				menu.AddButton(new MenuButton(new Sprite(HiddenSprocketPosition, "Graphics/icons_mainmenu", new Vector2(VibrateOnRect.Width * 0.5f, VibrateOnRect.Height * 0.5f), VibrateOnRect)), VibrateButton);
			else
				menu.AddButton(new MenuButton(new Sprite(HiddenSprocketPosition, "Graphics/icons_mainmenu", new Vector2(VibrateOffRect.Width * 0.5f, VibrateOffRect.Height * 0.5f), VibrateOffRect)), VibrateButton);

			// Setting the mute icon from the audio state here means the first frame already shows
			// the matching icon.
			Silence = !AudioHandler.IsAudioEnabled;
			if ( Silence ) {
				menu.GetButton(MuteButton).Sprite.ClipRect = SoundOffRect;
				menu.GetButton(MuteButton).Sprite.Origin = new Vector2(SoundOffRect.Width * 0.5f, SoundOffRect.Height * 0.5f);
			}
			else { 
				menu.GetButton(MuteButton).Sprite.ClipRect = SoundOnRect;
				menu.GetButton(MuteButton).Sprite.Origin = new Vector2(SoundOnRect.Width * 0.5f, SoundOnRect.Height * 0.5f);
			}
		}

		/// <summary>
		/// Processes this frame's gestures: taps reach at most one layer, and drags scroll the
		/// credits.
		/// </summary>
		private static void HandleTouchInput() {
			foreach ( GestureSample gs in TouchHandler.GestureList ) {
				switch ( gs.GestureType ) {
					#region Tap
					case GestureType.Tap:
						// The flags are read before the dismissals below, so the same tap that
						// closes an overlay never also presses a main button.
						if ( !DisplayCredits && !DoYouWantToResetScores && !ResetScores )
							menu.CheckButtonPress(new Point((int)gs.Position.X, (int)gs.Position.Y));
						// While the question is open, a tap that misses both Yes and No closes it;
						// a hit leaves it open for the Yes and No cases in Update.
						if ( !DisplayCredits && DoYouWantToResetScores ) {
							if ( !YesNo.CheckButtonPress(new Point((int)gs.Position.X, (int)gs.Position.Y)) )
								DoYouWantToResetScores = false;
						}
						// Any tap dismisses the reset message early and closes the credits.
						if ( ResetScores )
							ResetScores = false;
						if ( DisplayCredits )
							DisplayCredits = false;
						break;
					#endregion
					#region FreeDrag
					case GestureType.FreeDrag:
						// Only the rectangle's width is meaningful, so its location is pinned at
						// the origin before the hit test. At width 0, Contains is false, so drags
						// scroll only while the panel is open.
						creditsBackground.Location = new Point(0, 0);
						if ( creditsBackground.Contains(new Point((int)gs.Position.X, (int)gs.Position.Y)) ) {
							// The list follows the finger 1:1, while the fling speed becomes three
							// times the vertical delta of TouchHandler.GetGesture; for example, a
							// 10 px step leaves a speed of 30 px per frame.
							creditsPositionY += gs.Delta.Y;
							creditsScrollSpeed = TouchHandler.GetGesture.Delta.Y * 3;
						}
						break;
					#endregion
				}
			}
			// With no finger down, the list coasts at the fling speed until that falls within ±1,
			// then moves up 1 px per frame as an automatic roll; while credits are hidden, Update
			// pulls the offset back to 0.
			if ( TouchHandler.GetTouchCollection.Count == 0 ) {
				if ( creditsScrollSpeed > 1 || creditsScrollSpeed < -1 )
					creditsPositionY += creditsScrollSpeed;
				else
					creditsPositionY--;
			}
		}

		public static void Update(ref GameState gamestate) {
			if ( counter > 0 )
				--counter;
			// Last frame's animated widths are copied in before input so that the drag hit test
			// uses the current credits width.
			creditsBackground.Width = (int)creditswidth;
			resetBackground.Width = (int)resetwidth;

			HandleTouchInput();
			#region Menu Buttons
			// Every case ignores presses while the question or the credits are open, and the child
			// cases also require the buttons to be fanned out.
			switch ( menu.Update() ) {
				#region Sprocket
				case Sprocket:
					// The else belongs to the inner if, so a sprocket press toggles
					// DisplayButtons.
					if ( !DisplayCredits && !DoYouWantToResetScores )
						if ( DisplayButtons )
							DisplayButtons = false;
						else {
							DisplayButtons = true;
							// On opening, each child snaps to its target X but keeps its Y, so the
							// Position block below slides it out vertically.
							menu.GetButton(MuteButton).Position = new Vector2(MuteButtonPosition.X, menu.GetButton(MuteButton).Position.Y);
							if ( gamestate != GameState.Paused ) {
								menu.GetButton(ResetScoreButton).Position = new Vector2(ResetScoreButtonPosition.X, menu.GetButton(ResetScoreButton).Position.Y);
								menu.GetButton(CreditsButton).Position = new Vector2(CreditsButtonPosition.X, menu.GetButton(CreditsButton).Position.Y);
							}
							menu.GetButton(VibrateButton).Position = new Vector2(VibrateButtonPosition.X, menu.GetButton(VibrateButton).Position.Y);
						}
					break;
				#endregion
				#region Credits
				case CreditsButton:
					if ( DisplayButtons && !DisplayCredits && !DoYouWantToResetScores )
						DisplayCredits = true;
					break;
				#endregion
				#region MuteButton
				case MuteButton:
					if ( DisplayButtons && !DisplayCredits && !DoYouWantToResetScores ) {
						if ( Silence ) {
							Silence = false;
							menu.GetButton(MuteButton).Sprite.ClipRect = SoundOnRect;
							menu.GetButton(MuteButton).Sprite.Origin = new Vector2(SoundOnRect.Width * 0.5f, SoundOnRect.Height * 0.5f);
							// Unmuting restarts the menu song only in the menu state; muting stops
							// the current song before muting everything.
							AudioHandler.UnMuteAll();
							if ( gamestate == GameState.Menu )
								AudioHandler.PlaySong("Music/menusong");
						}
						else if ( !Silence ) {
							Silence = true;
							menu.GetButton(MuteButton).Sprite.ClipRect = SoundOffRect;
							menu.GetButton(MuteButton).Sprite.Origin = new Vector2(SoundOffRect.Width * 0.5f, SoundOffRect.Height * 0.5f);
							AudioHandler.StopSong();
							AudioHandler.MuteAll();
						}
					}
					break;
				#endregion
				#region Revert Score button
				case ResetScoreButton:
					if ( DisplayButtons && !DisplayCredits && !DoYouWantToResetScores )
						DoYouWantToResetScores = true;
					break;
				#endregion
				#region Vibrate
				case VibrateButton:
					if ( DisplayButtons && !DisplayCredits && !DoYouWantToResetScores ) {
						// Only the clip changes because both vibrate icons are 64x64 and share a
						// centred origin; switching vibration on also calls Vibration.Land once.
						if ( Vibration.Vibrate ) {
							Vibration.Vibrate = false;
							menu.GetButton(VibrateButton).Sprite.ClipRect = VibrateOffRect;
						}
						else if ( !Vibration.Vibrate ) {
							Vibration.Vibrate = true;
							Vibration.Land();
							menu.GetButton(VibrateButton).Sprite.ClipRect = VibrateOnRect;
						}
					}
					break;
				#endregion
			}

			#region YesNo
			switch ( YesNo.Update() ) {
				#region Yes
				case Yes:
					if ( DoYouWantToResetScores && !DisplayCredits ) {
						// The counter starts at 30, but the reset itself happens in the Restart
						// block on the next frame, once counter has dropped to 29.
						ResetScores = true;
						counter = startTransitionmax;
						DoYouWantToResetScores = false;
					}
					break;
				#endregion
				#region No
				case No:
					if ( DoYouWantToResetScores && !DisplayCredits )
						DoYouWantToResetScores = false;
					break;
				#endregion
			}
			#endregion
			#endregion

			#region Open/Close animation
			// Each frame moves the sprocket 20% of the way to the visible spot and turns it by a
			// hundredth of the remaining X gap. On the first frame, 848 becomes 828.8, so rotation
			// drops by 0.768. The flag clears after startTransitionmax frames.
			if ( startTransition ) {
				menu.GetButton(Sprocket).Position = Vector2.Lerp(menu.GetButton(Sprocket).Position, SprocketPosition, 0.2f);
				menu.GetButton(Sprocket).Rotation -= (menu.GetButton(Sprocket).Position.X - SprocketPosition.X) / 100;

				if ( startTransitiontime > 0 )
					--startTransitiontime;
				else
					startTransition = false;
			}
			else if ( endtransition ) {
				// For endtransitionmax frames, every overlay and the fan are forced shut, so the
				// children collapse onto the sprocket and follow it off screen.
				menu.GetButton(Sprocket).Position = Vector2.Lerp(menu.GetButton(Sprocket).Position, HiddenSprocketPosition, 0.2f);
				menu.GetButton(Sprocket).Rotation -= (menu.GetButton(Sprocket).Position.X - HiddenSprocketPosition.X) / 200;
				DisplayCredits = DisplayButtons = DoYouWantToResetScores = false;

				if ( endtransitiontime > 0 )
					--endtransitiontime;
				else
					endtransition = false;
			}
			#endregion

			#region Position
			if ( DisplayButtons ) {
				menu.GetButton(MuteButton).Position = Vector2.Lerp(menu.GetButton(MuteButton).Position, MuteButtonPosition, 0.2f);
				if ( gamestate != GameState.Paused ) {
					menu.GetButton(ResetScoreButton).Position = Vector2.Lerp(menu.GetButton(ResetScoreButton).Position, ResetScoreButtonPosition, 0.2f);
					menu.GetButton(CreditsButton).Position = Vector2.Lerp(menu.GetButton(CreditsButton).Position, CreditsButtonPosition, 0.2f);
				}
				menu.GetButton(VibrateButton).Position = Vector2.Lerp(menu.GetButton(VibrateButton).Position, VibrateButtonPosition, 0.2f);
				ButtonAlpha = (int)MathHelper.Lerp(ButtonAlpha, 255, 0.2f);
				// The sprocket turns by the vibrate button's remaining vertical gap, so it spins
				// while the fan opens and stops once the buttons settle.
				menu.GetButton(Sprocket).Rotation -= (menu.GetButton(VibrateButton).Position.Y - VibrateButtonPosition.Y) / 100;
			}
			else if ( !DisplayButtons && !startTransition ) {
				menu.GetButton(MuteButton).Position = Vector2.Lerp(menu.GetButton(MuteButton).Position, menu.GetButton(Sprocket).Position, 0.2f);
				if ( gamestate != GameState.Paused ) {
					menu.GetButton(ResetScoreButton).Position = Vector2.Lerp(menu.GetButton(ResetScoreButton).Position, menu.GetButton(Sprocket).Position, 0.2f);
					menu.GetButton(CreditsButton).Position = Vector2.Lerp(menu.GetButton(CreditsButton).Position, menu.GetButton(Sprocket).Position, 0.2f);
				}
				menu.GetButton(VibrateButton).Position = Vector2.Lerp(menu.GetButton(VibrateButton).Position, menu.GetButton(Sprocket).Position, 0.2f);
				ButtonAlpha = (int)MathHelper.Lerp(ButtonAlpha, 0, 0.2f);
				menu.GetButton(Sprocket).Rotation += (menu.GetButton(Sprocket).Position.Y - menu.GetButton(VibrateButton).Position.Y) / 100;
			}
			#endregion

			#region Restart
			// With counter set to 30, the message lasts about 30 frames; then the else branch
			// clears the flag and slides the text off to the left.
			if ( ResetScores && counter > 0) {
				DoYouWantPos = Vector2.Lerp(DoYouWantPos, new Vector2(-Camera.ScreenCenter.X, DoYouWantPos.Y), 0.3f);
				ScoresResetPos = Vector2.Lerp(ScoresResetPos, new Vector2(resetwidth * 0.5f, ScoresResetPos.Y), 0.3f);
				// Matching one exact counter value makes LevelComplete.ResetScores run once per
				// confirmation rather than on every frame of the message.
				if ( counter == startTransitionmax - 1 )
					LevelComplete.ResetScores();
				if ( GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed )
					ResetScores = false;
			}
			else {
				ResetScores = false;
				ScoresResetPos = Vector2.Lerp(ScoresResetPos, new Vector2(-Camera.ScreenCenter.X, ScoresResetPos.Y), 0.35f);
			}
			#endregion

			#region Reset Game Animation
			// The question and the message share one panel, so it stays open across the switch
			// from one to the other.
			if ( DoYouWantToResetScores || ResetScores )
				resetwidth = MathHelper.Lerp(resetwidth, Camera.ScreenCenter.X, 0.3f);
			else
				resetwidth = MathHelper.Lerp(resetwidth, 0, 0.3f);

			if ( DoYouWantToResetScores ) {
				DoYouWantPos = Vector2.Lerp(DoYouWantPos, new Vector2(resetwidth * 0.5f, DoYouWantPos.Y), 0.3f);
				// Yes and No settle at x 125 and 275 inside the panel; when closed, they head to
				// minus half their width.
				YesNo.GetButton(Yes).Position = Vector2.Lerp(YesNo.GetButton(Yes).Position, new Vector2(125, YesNo.GetButton(Yes).Position.Y), 0.3f);
				YesNo.GetButton(No).Position = Vector2.Lerp(YesNo.GetButton(No).Position, new Vector2(275, YesNo.GetButton(No).Position.Y), 0.3f);
				if ( GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed )
					DoYouWantToResetScores = false;
			}
			else {
				DoYouWantPos = Vector2.Lerp(DoYouWantPos, new Vector2(-Camera.ScreenCenter.X, DoYouWantPos.Y), 0.3f);
				YesNo.GetButton(Yes).Position = Vector2.Lerp(YesNo.GetButton(Yes).Position, new Vector2(-YesNo.GetButton(Yes).Width * 0.5f, YesNo.GetButton(Yes).Position.Y), 0.3f);
				YesNo.GetButton(No).Position = Vector2.Lerp(YesNo.GetButton(No).Position, new Vector2(-YesNo.GetButton(No).Width * 0.5f, YesNo.GetButton(No).Position.Y), 0.3f);
			}
			#endregion
			#region Credits Animation
			if ( DisplayCredits ) {
				creditswidth = MathHelper.Lerp(creditswidth, 520, 0.3f);

				// Indexing the array lets Move update each stored struct in place; a copy taken
				// through foreach or a local would lose the new position.
				for ( int i = 0; i < creditsitems.Length; ++i )
					creditsitems[i].Move(new Vector2(creditswidth, creditsPositionY));

				if ( GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed )
					DisplayCredits = false;
			}
			else {
				// When hidden, the offset eases back to 0 and the fling stops, so credits reopen
				// from the top while the items slide back off to the left.
				creditsPositionY = MathHelper.Lerp(creditsPositionY, 0f, 0.3f);
				creditsScrollSpeed = 0;
				creditswidth = MathHelper.Lerp(creditswidth, 0, 0.3f);

				for ( int i = 0; i < creditsitems.Length; ++i )
					creditsitems[i].Move(new Vector2(creditswidth, 0));
			}
			creditsScrollSpeed = MathHelper.Lerp(creditsScrollSpeed, 0, 0.1f);
			// Wrapping by the full 1160 px span keeps the shared offset bounded, and Move wraps
			// each item by the same span, so the list loops.
			if ( creditsPositionY > CreditsItem.bottomscrollLimit )
				creditsPositionY -= CreditsItem.limitjump.Y;
			else if ( creditsPositionY < CreditsItem.topscrollLimit )
				creditsPositionY += CreditsItem.limitjump.Y;
			#endregion
		}

		/// <summary>
		/// Draw order is the reset panel and its text, then the buttons, then Yes/No, with the
		/// credits panel drawn on top of everything.
		/// </summary>
		public static void Draw(SpriteBatch sb) {
			#region Reset progress drawing
			if ( resetwidth > 1 ) {
				// The white tint with alpha 125 draws the fill texture at about half opacity.
				sb.Draw(ContentHandler.GetTexture2D("blackfill"), resetBackground, Color.FromNonPremultiplied(255, 255, 255, 125));
				// Each origin is half the measured string size, so the text is centred on its
				// position.
				sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), DoYouWant, DoYouWantPos, Color.White, 0f, new Vector2(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(DoYouWant).X * 0.5f, ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(DoYouWant).Y * 0.5f), 1f, SpriteEffects.None, 0f);
				sb.DrawString(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet"), ScoresReset, ScoresResetPos, Color.White, 0f, new Vector2(ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(ScoresReset).X * 0.5f, ContentHandler.GetSpriteFont("Graphics/Fonts/fontsheet").MeasureString(ScoresReset).Y * 0.5f), 1f, SpriteEffects.None, 0f);
			}
			#endregion
			#region Sprocket Drawing
			// The whole menu is drawn with ButtonAlpha, then the sprocket is drawn again fully
			// opaque so it stays visible while the children fade.
			menu.Draw(sb, Color.FromNonPremultiplied(255, 255, 255, ButtonAlpha));
			menu.GetButton(Sprocket).Sprite.Draw(sb, Color.White);
			#endregion
			#region YesNo Drawing
			if ( resetwidth > 1 )
				YesNo.Draw(sb, Color.FromNonPremultiplied(255, 255, 255, ButtonAlpha));
			#endregion
			#region Credits Drawing
			if ( creditswidth > 1 ) {
				sb.Draw(ContentHandler.GetTexture2D("blackfill"), creditsBackground, Color.FromNonPremultiplied(255, 255, 255, 125));

				for ( int i = 0; i < creditsitems.Length; ++i )
					creditsitems[i].Draw(sb);
			}
			#endregion
		}

		#region Begin/End
		/// <summary>
		/// Resets to the collapsed state at the hidden spot and starts a 30-frame slide in; Init
		/// must have run first.
		/// </summary>
		public static void Begin() {
			DisplayButtons = false;
			ButtonAlpha = 0;
			menu.GetButton(Sprocket).Position = HiddenSprocketPosition;
			endtransition = false;
			startTransition = true;
			startTransitiontime = startTransitionmax;
			creditsScrollSpeed = 0;
		}
		/// <summary>
		/// Starts a 20-frame slide out; Update closes the panels while it runs.
		/// </summary>
		public static void End() {
			DisplayButtons = false;
			startTransition = false;
			endtransition = true;
			endtransitiontime = endtransitionmax;
		}
		#endregion

		#region Get
		public static bool IsCreditsDisplayed {
			get { return DisplayCredits; }
		}

		public static bool ResettingScores {
			get { return DoYouWantToResetScores; }
		}

		public static bool ShowScoresResetMessage {
			get { return ResetScores; }
		}
		#endregion

		/// <summary>
		/// One credits line holding either text or an image; the unused one stays null, and Move
		/// and Draw check for it.
		/// </summary>
		public struct CreditsItem {
			public const float bottomscrollLimit = 920;
			public const float topscrollLimit = -240;
			/// <summary>
			/// Span used to wrap both the shared offset and each item: 920 - (-240) = 1160.
			/// </summary>
			public static Vector2 limitjump = new Vector2(0, bottomscrollLimit - topscrollLimit);
			private static string captionfont = "Graphics/Fonts/fontsheet";
			private static string basicfont = "Graphics/Fonts/fontsheet_slim";
			private string text;
			private Sprite image;
			private string font;
			private float textscale;
			private Vector2 textorigin;
			private Vector2 originalpos;
			private Vector2 currentpos;
			public CreditsItem(Sprite Image, Vector2 Position, float Scale) {
				text = null;
				font = null;
				textorigin = Vector2.Zero;
				textscale = 0;
				originalpos = Position;
				currentpos = Position;
				image = Image;
				image.Strech(Scale);
				image.Position = currentpos;
			}
			/// <summary>
			/// The origin is half the unscaled measured size, and DrawString scales around it, so
			/// text stays centred at any textscale.
			/// </summary>
			public CreditsItem(string Text, bool IsCaption, Vector2 Position, float Scale) {
				text = Text;
				if ( IsCaption )
					font = captionfont;
				else
					font = basicfont;
				textorigin = ContentHandler.GetSpriteFont(font).MeasureString(text) * 0.5f;
				textscale = Scale;
				originalpos = Position;
				currentpos = Position;
				image = null;
			}

			/// <summary>
			/// For example, original (-260, 60) with width 520 and scroll -400 gives (260, -340);
			/// that is below -240, so it wraps to (260, 820).
			/// </summary>
			public void Move(Vector2 position) {
				currentpos = position + originalpos;
				if ( currentpos.Y > bottomscrollLimit )
					currentpos -= limitjump;
				else if ( currentpos.Y < topscrollLimit )
					currentpos += limitjump;
				if ( image != null )
					image.Position = currentpos;
			}
			public void Draw(SpriteBatch spritebatch) {
				if ( text != null )
					spritebatch.DrawString(ContentHandler.GetSpriteFont(font), text, currentpos, Color.White, 0f, textorigin, textscale, SpriteEffects.None, 0f);
				if ( image != null )
					image.Draw(spritebatch);
			}
		}
	}
}
