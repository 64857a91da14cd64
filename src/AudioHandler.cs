/*
 * Loads and caches sound effects, sound effect instances and songs, keyed by content path, so each
 * asset is loaded once and reused. Initialize must run before any other call, because it creates
 * the dictionaries and stores the ContentManager. The PlaySoundEffects and PlaySongs flags gate
 * every play call, and the mute and unmute methods change them. A single MediaPlayer song is
 * tracked by path, so asking for the song already playing does not restart it. LoadAll preloads
 * the game's fixed sound list.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Starcrossed
{
    public static class AudioHandler
    {
        //how close must the player be from the SoundSource to hear a effect, in pixels
        const float SoundRange = 2000;

        //may seem silly, but since you are going to have to use this a lot: its time to cache!
        static Dictionary<string, SoundEffect> SoundEffects;
        /// <summary>
        /// One SoundEffectInstance per path, reused on every play, so a path can only sound once at
        /// a time but can be stopped, looped or adjusted later by the same path.
        /// </summary>
        static Dictionary<string, SoundEffectInstance> SoundEffectInstances;
        static Dictionary<string, Song> Songs;

        /// <summary>
        /// Stays null until Initialize, and every load goes through it.
        /// </summary>
        static ContentManager Content = null;
        //tells what background music is playing right now
        static string currentsongplaying;

        /// <summary>
        /// Both flags start on. Initialize turns them off if other music is already playing, and
        /// the mute and unmute methods switch them.
        /// </summary>
        static bool PlaySoundEffects = true;
        static bool PlaySongs = true;

        /// <summary>
        /// Replaces all three caches, so calling this again drops every asset loaded before.
        /// </summary>
        public static void Initialize(ContentManager c)
        {
            SoundEffects = new Dictionary<string, SoundEffect>();
            SoundEffectInstances = new Dictionary<string, SoundEffectInstance>();
            Songs = new Dictionary<string, Song>();
            Content = c;
            // If the device is already playing the user's own music, both flags are switched off
            // and a marker path is recorded, so PlaySong and the sound effect methods do nothing
            // until unmuted.
            if (MediaPlayer.State == MediaState.Playing)
            {
                PlaySongs = false;
                PlaySoundEffects = false;
                currentsongplaying = "#UserMusic#";
            }
            else
            {
                // Repeat is only set when this class owns the MediaPlayer, so songs started by
                // PlaySong loop.
                MediaPlayer.IsRepeating = true;
                currentsongplaying = "";
            }
        }


        //Sound Effect Instance

        public static void PlaySoundEffectInstance(string path, float? volume, float? pitch, float? pan, bool? loop)
        {
            // The instance is created once. Loop is only applied on that first creation, while
            // volume (clamped 0 to 1), pitch and pan (clamped -1 to 1) are applied on every call
            // where they are non-null.
            if (PlaySoundEffects)
            {
                if (!SoundEffectInstances.ContainsKey(path))
                {
                    SoundEffectInstances.Add(path, Content.Load<SoundEffect>(path).CreateInstance());
                    if (loop != null)
                    {
                        SoundEffectInstances[path].IsLooped = (bool)loop;
                    }
                }
                if (volume != null)
                {
                    SoundEffectInstances[path].Volume = MathHelper.Clamp((float)volume, 0, 1);
                }
                if (pitch != null)
                {
                    SoundEffectInstances[path].Pitch = MathHelper.Clamp((float)pitch, -1, 1);
                }
                if (pan != null)
                {
                    SoundEffectInstances[path].Pan = MathHelper.Clamp((float)pan, -1, 1);
                }

                SoundEffectInstances[path].Play();
            }
        }

        public static string CurerntSongPlaying
        {
            get { return currentsongplaying; }
        }

        /// <summary>
        /// Creates the instance on first use and plays it with whatever looping, volume, pitch and
        /// pan it already has.
        /// </summary>
        public static void PlaySoundEffectInstance(string path)
        {
            if (PlaySoundEffects)
            {
                if (!SoundEffectInstances.ContainsKey(path))
                {
                    SoundEffectInstances.Add(path, Content.Load<SoundEffect>(path).CreateInstance());
                }
                SoundEffectInstances[path].Play();
            }
        }

        /// <summary>
        /// Unlike PlaySoundEffectInstance, all settings here apply only when the instance is first
        /// created; a path that is already cached is left untouched.
        /// </summary>
        public static void LoadSoundEffectInstance(string path, float? volume, float? pitch, float? pan, bool? loop)
        {
            if (!SoundEffectInstances.ContainsKey(path))
            {
                SoundEffectInstances.Add(path, Content.Load<SoundEffect>(path).CreateInstance());

                if (loop != null)
                {
                    SoundEffectInstances[path].IsLooped = (bool)loop;
                }

                if (volume != null)
                {
                    SoundEffectInstances[path].Volume = MathHelper.Clamp((float)volume, 0, 1);
                }
                if (pitch != null)
                {
                    SoundEffectInstances[path].Pitch = MathHelper.Clamp((float)pitch, -1, 1);
                }
                if (pan != null)
                {
                    SoundEffectInstances[path].Pan = MathHelper.Clamp((float)pan, -1, 1);
                }

            }
        }

        public static void LoadSoundEffectInstance(string path)
        {
            if (!SoundEffectInstances.ContainsKey(path))
            {
                SoundEffectInstances.Add(path, Content.Load<SoundEffect>(path).CreateInstance());
            }
        }

        /// <summary>
        /// Does nothing while sound is muted or before the path has been loaded. Pitch and pan
        /// default to null, which leaves them unchanged.
        /// </summary>
        public static void SetSoundEffectInstance(string path, float? volume, float? pitch = null, float? pan = null)
        {
            if (PlaySoundEffects)
            {
                if (SoundEffectInstances.ContainsKey(path))
                {
                    if (volume != null)
                    {
                        SoundEffectInstances[path].Volume = MathHelper.Clamp((float)volume, 0, 1);
                    }
                    if (pitch != null)
                    {
                        SoundEffectInstances[path].Pitch = MathHelper.Clamp((float)pitch, -1, 1);
                    }
                    if (pan != null)
                    {
                        SoundEffectInstances[path].Pan = MathHelper.Clamp((float)pan, -1, 1);
                    }
                }
            }
        }
        /// <summary>
        /// Gated by PlaySoundEffects, so MuteSound and MuteAll must call this before clearing that
        /// flag, or nothing would be stopped.
        /// </summary>
        public static void StopSoundEffectInstance(string path)
        {
            if (PlaySoundEffects)
            {
                if (SoundEffectInstances.ContainsKey(path))
                {
                    if (SoundEffectInstances[path].State != SoundState.Stopped)
                    {
                        SoundEffectInstances[path].Stop();
                    }
                }
            }
        }

        //PlaySoundEffect
        public static void PlaySoundEffect(string path, Vector2 pointA, Vector2 pointB)
        {
            if (PlaySoundEffects)
            {
                if (!SoundEffects.ContainsKey(path))
                {
                    SoundEffects.Add(path, Content.Load<SoundEffect>(path));
                }

                // Volume falls off linearly with distance: 500 px apart gives 1 - 500/2000 = 0.75,
                // and 2000 px or more gives 0. Pitch comes from Utils.RandomFloat with bounds -0.5
                // and 0.5, and pan is centred.
                float volume = MathHelper.Clamp(1 - Vector2.Distance(pointA, pointB) / SoundRange, 0, 1);
                SoundEffects[path].Play(volume, Utils.RandomFloat(-0.5f, 0.5f), 0);
            }
        }

        public static void PlaySoundEffect(string path)
        {
            if (PlaySoundEffects)
            {
                if (!SoundEffects.ContainsKey(path))
                {
                    SoundEffects.Add(path, Content.Load<SoundEffect>(path));
                }
                SoundEffects[path].Play();
            }
        }

        /// <summary>
        /// Passes volume, pitch and pan straight to SoundEffect.Play with no clamping, unlike the
        /// instance methods.
        /// </summary>
        public static void PlaySoundEffect(string path, float volume, float pitch, float pan = 0)
        {
            if (PlaySoundEffects)
            {
                if (!SoundEffects.ContainsKey(path))
                {
                    SoundEffects.Add(path, Content.Load<SoundEffect>(path));
                }
                SoundEffects[path].Play(volume, pitch, pan);
            }
        }

        /// <summary>
        /// Caches the effect without playing it, whether or not sound is muted.
        /// </summary>
        public static void LoadSoundEffect(string path)
        {
            if (!SoundEffects.ContainsKey(path))
            {
                SoundEffects.Add(path, Content.Load<SoundEffect>(path));
            }

        }


        //background music
        public static void PlaySong(string path)
        {
            if (PlaySongs)
            {
                if (!Songs.ContainsKey(path))
                {
                    Songs.Add(path, Content.Load<Song>(path));
                }
                // Comparing with the recorded path keeps repeated calls with the same song from
                // restarting it; a different path replaces the current song.
                if (currentsongplaying != path)
                {
                    MediaPlayer.Play(Songs[path]);
                    currentsongplaying = path;
                }
            }
        }

        public static void LoadSong(string path)
        {
            if (!Songs.ContainsKey(path))
            {
                Songs.Add(path, Content.Load<Song>(path));
            }
        }

        //but stop music doesn't need the song variable as there is only on song 
        //playing at a time
        public static void StopSong()
        {
            // Clearing the recorded path lets the next PlaySong of the same path start it again.
            if (PlaySongs)
            {
                MediaPlayer.Stop();
                currentsongplaying = "";
            }
        }

        #region MuteALL Functions
        //used for muting all sound and music
        public static void MuteAll()
        {
            // Instances are stopped while the flag is still true, because StopSoundEffectInstance
            // only acts when sound is enabled.
            if (PlaySoundEffects)
            {
                // Only instances are stopped; effects already fired with SoundEffect.Play keep
                // playing to their end.
                foreach (string key in SoundEffectInstances.Keys)
                {
                    StopSoundEffectInstance(key);
                }
                PlaySoundEffects = false;
            }

            if (PlaySongs)
            {
                MediaPlayer.Stop();
                currentsongplaying = "";
                PlaySongs = false;
            }
        }

        //turn on audio
        public static void UnMuteAll()
        {
            // Only the flags are restored; nothing restarts until a play call comes. The recorded
            // song is empty or the user-music marker, so the next PlaySong of any path starts
            // playback.
            if (!PlaySoundEffects)
            {
                PlaySoundEffects = true;
            }
            if (!PlaySongs)
            {
                PlaySongs = true;
            }
        }
        #endregion

        #region Mute and Unmute Music and Sound
        public static void MuteSound()
        {
            // Same stop-then-disable order as MuteAll, so cached instances, including looped ones,
            // go silent.
            if (PlaySoundEffects)
            {
                foreach (string key in SoundEffectInstances.Keys)
                {
                    StopSoundEffectInstance(key);
                }
                PlaySoundEffects = false;
            }
        }

        public static void UnMuteSound()
        {
            if (!PlaySoundEffects)
            {
                PlaySoundEffects = true;
            }
        }

        public static void MuteMusic()
        {
            if (PlaySongs)
            {
                MediaPlayer.Stop();
                currentsongplaying = "";
                PlaySongs = false;
            }
        }

        /// <summary>
        /// Music stays silent until the next PlaySong call.
        /// </summary>
        public static void UnMuteMusic()
        {
            if (!PlaySongs)
            {
                PlaySongs = true;
            }
        }

        public static bool IsMusicEnabled { //playsongs?
            get { return PlaySongs; }
        }

        public static bool IsSoundEnabled { //playsoundeffect?
            get { return PlaySoundEffects; }
        }
        #endregion

        #region IsAudioEnabled
        /// <summary>
        /// True while either sound effects or music is enabled.
        /// </summary>
        public static bool IsAudioEnabled
        {
            get
            {
                if (PlaySoundEffects || PlaySongs)
                { return true; }
                else
                { return false; }
            }
        }
        #endregion

        /// <summary>
        /// Reads and writes the global MediaPlayer volume, so it scales every song.
        /// </summary>
        public static float MusicMasterVolume
        {
            get { return MediaPlayer.Volume; }
            set { MediaPlayer.Volume = value; }
        }

        /// <summary>
        /// Writes the framework-wide master volume, which scales every effect and instance, whether
        /// played from this class or not.
        /// </summary>
        public static float SoundMasterVolume
        {
            get { return SoundEffect.MasterVolume; }
            set { SoundEffect.MasterVolume = value; }
        }

        /// <summary>
        /// Preloads every listed asset so its first play does not load from disk.
        /// </summary>
        public static void LoadAll()
        {
            #region SoundEffectInstances
            string[] efxinstancefiles = new string[] {
                //Special Dialogue/FX css
                "Sounds/levelcompletefanfare_3", 
                "Sounds/levelcompletefanfare_2", 
                "Sounds/levelcompletefanfare_1", 
                "Sounds/player_burn", 
                "Sounds/player_blackhole"};

            for (int i = 0; i < efxinstancefiles.Length; i++)
            {
                AudioHandler.LoadSoundEffectInstance(efxinstancefiles[i]);
            }
            
            // The black hole and sun sounds are the only looping instances. This sticks only if
            // LoadAll runs before anything else creates these paths, since settings apply on
            // creation.
            AudioHandler.LoadSoundEffectInstance("Sounds/black_hole", null, null, null, true);
            AudioHandler.LoadSoundEffectInstance("Sounds/sun", null, null, null, true);
            #endregion

            #region SoundEffects
            string[] efxfiles = new string[] {
                "Sounds/level_complete_fanfare",
                "Sounds/Highscore_ding",
                "Sounds/menubutton",
                "Sounds/backbutton" ,
                "Sounds/level_start_fanfare",
                "Sounds/bazooka_shoot",
                "Sounds/bazooka_impact",
                "Sounds/bazooka_impact_feet",
                "Sounds/landing",
                "Sounds/coin_get",
                "Sounds/bigcoin_get",
                "Sounds/multiplierjingle_2",
                "Sounds/multiplierjingle_3",
                "Sounds/multiplierjingle_1",
                "Sounds/bazooka_destroyplanet",
                "Sounds/player_freeze"};

            for (int i = 0; i < efxfiles.Length; i++)
            {
                AudioHandler.LoadSoundEffect(efxfiles[i]);
            }
            #endregion

            // Only the menu song is preloaded; other songs load on their first PlaySong.
            AudioHandler.LoadSong("Music/menusong");
        }


    }
}
