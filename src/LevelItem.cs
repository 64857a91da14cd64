/*
 * Holds one level's number, name, sprite, high score, star count and lock state for level
 * selection. The number and high score setters also rebuild display strings, so reading them each
 * frame creates no new string.
 */
using Microsoft.Xna.Framework;
using System;


namespace Starcrossed
{
    class LevelItem
    {
        int number;
        string numberstring;
        public int Number
        {
            get { return number; }
            // The display string is one higher than the stored number: Number 0 shows "1".
            set { number = value; numberstring = (number + 1).ToString(); }
        }

        public string NumberString
        {
            get
            {
                return numberstring;
            }
        }



        public string Name;
        public Sprite Sprite;
        int highscore;
        string highscorestring;
        public int HighScore
        {
            get { return highscore; }
            set { highscore = value; highscorestring = highscore.ToString(); }

        }

        public string HighScoreString
        {
            get
            {
                return highscorestring;
            }

        }

        public int StarCount;
        public bool Locked;

        public LevelItem(int number, string name, bool locked, int score, Sprite sprite)
        {
            Number = number;
            Name = name;
            HighScore = score;
            Sprite = sprite;
            Locked = locked;

            // Gives each level's sprite a random starting rotation. The sprite passed in must not
            // be null.
            Sprite.Rotation = Utils.RandomAngle;
            
        }
        /// <summary>
        /// Matches Comparison&lt;LevelItem&gt;, so a list can be sorted by level number with
        /// List.Sort.
        /// </summary>
        public static int CompareByNumber(LevelItem level1, LevelItem level2)
        {
            return level1.Number.CompareTo(level2.Number);
        }
    }

}
