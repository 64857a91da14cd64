/*
 * Holds one level's result (time, coins, score and time bonus) and builds the display strings in
 * the setters, so reading them only returns stored text. The constructor assigns through the
 * properties so those strings are built from the start. A time of 1:05.437 gives "1:05" and ".43",
 * because the hundredths value is milliseconds divided by 10 and then truncated by the int cast.
 * Time uses the Minutes component, so whole hours are not shown. FinalScore adds Score and
 * TimeBonus each time it is read.
 */
using System;

namespace Starcrossed
{
    public class ScoreObject
    {
        TimeSpan time;
        int CoinsCollected;
        int score;
        int timebonus;

        public ScoreObject(TimeSpan T, int coins, int scr, int tbonus)
        {
            this.Time = T;
            this.CoinsCollected = coins;
            this.Score = scr;
            this.TimeBonus = tbonus;
        }

        string timestring = "";
        string timehundrethsString = "";
        string scorestring = "";
        string timebonusString = "";

        public TimeSpan Time
        {
            get { return time; }
            set
            {
                time = value;
                timestring = time.Minutes.ToString() + ":" + (time.Seconds < 10 ? "0" + time.Seconds.ToString() : time.Seconds.ToString());
                int hundredths = (int)(time.Milliseconds / 10.0f);
                timehundrethsString = "." + (hundredths < 10 ? "0" + hundredths.ToString() : hundredths.ToString());
            }
        }

        public string TimeString
        {
            get { return timestring; }
        }

        public string TimeHundrethsString
        {
            get { return timehundrethsString; }
        }


        public int Coins
        {
            get { return CoinsCollected; }
            set { CoinsCollected = value; }
        }

        public int Score
        {
            get { return score; }
            set 
            { 
                score = value;
                scorestring = score.ToString();
            }
        }

        public string ScoreString
        {
            get { return scorestring; }
        }

        public int FinalScore
        {
            get { return this.Score + TimeBonus; }
        }

        public int TimeBonus
        {
            get { return timebonus; }
            set 
            { 
                timebonus = value;
                timebonusString = timebonus.ToString();
            }
        }

        public string TimeBonusString
        {
            get { return timebonusString; }
        }
    }
}
