/*
 * Builds a Level for a given number by reading the level definitions XML from the title container
 * on every call. It finds the matching Level element and turns its child elements into lists of
 * asteroids, tutorial images, rank thresholds, coins, suns, play-area circles and checkpoints.
 * Positions are read as two space-separated numbers and sizes as floats, with comma or dot
 * decimals accepted. If no Level element has the requested number, an empty Level is returned.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Globalization;


namespace Starcrossed
{
    public static class LevelDataLoader
    {
        /// <summary>
        /// XML
        /// </summary>
        public static Level GetLevel(int LevelNumber)
        {
            // Runs with the requested number before the file is read, and it runs even when no
            // matching level is found.
            LevelComplete.Init(LevelNumber);
            XDocument xDoc;
            using (Stream stream = TitleContainer.OpenStream("Content\\Levels\\LevelDefinitions.xml"))
            {
                xDoc = XDocument.Load(stream);
            }
            var levels = xDoc.Document.Descendants(XName.Get("Level"));
            XElement level = null;
            // The first Level whose Number attribute parses to the requested number is used.
            // Descendants searches at any depth, and a Level without a Number attribute met before
            // the match throws a NullReferenceException.
            foreach (var item in levels)
            {
                if (LevelNumber == int.Parse(item.Attribute(XName.Get("Number")).Value))
                {
                    level = item;
                    break;
                }
            }

            if (level != null)
            {
			    LevelNumber = int.Parse(level.Attribute("Number").Value);

                string Name = level.Element("Name").Value;
                Vector2 StartPos = ParseVector2(level.Element("StartPosition").Value);

                List<Asteroid> asteroids = new List<Asteroid>();
                List<Coin> coins = new List<Coin>();
                List<Sun> suns = new List<Sun>();
                List<PlayAreaCircle> circles = new List<PlayAreaCircle>();
                List<CheckPoint> checkpoints = new List<CheckPoint>();
                List<int> ranks = new List<int>();
                List<TutorialImage> images = new List<TutorialImage>();


                var _asteroids = level.Descendants(XName.Get("Asteroid"));
                // Called before any Asteroid of this level is constructed, so every load starts
                // the asteroid constructors from the same reset point.
                Asteroid.ResetRandom();

                foreach (var item in _asteroids)
                {
                    // The integer is cast straight to AsteroidType with no range check.
                    AsteroidType type = (AsteroidType)int.Parse(item.Element("Type").Value);
                    Vector2 position = ParseVector2(item.Element("Position").Value);
                    float size = ParseFloat(item.Element("Size").Value);
                    asteroids.Add(new Asteroid(position, size, type));
                }

                var _images = level.Descendants(XName.Get("Image"));
                foreach (var item in _images)
                {
                    TutorialImage image = new TutorialImage(item.Element("Path").Value,
                        ParseVector2(item.Element("Position").Value));
                    images.Add(image);
                }

                // Each Ranks element appends three values in the order Silver, Gold, Platinum, so
                // one Ranks element yields a list of exactly three.
                var _ranks = level.Descendants(XName.Get("Ranks"));
                foreach (var item in _ranks)
                {
                    ranks.Add(int.Parse(item.Element("Silver").Value));
                    ranks.Add(int.Parse(item.Element("Gold").Value));
                    ranks.Add(int.Parse(item.Element("Platinum").Value));

                }
                var _coins = level.Descendants(XName.Get("Coin"));
                foreach (var item in _coins)
                {
                    Vector2 Pos = ParseVector2(item.Element("Position").Value);
                    int type = int.Parse(item.Element("Type").Value);
                    coins.Add(new Coin(Pos, type));
                }

                

                var _suns = level.Descendants(XName.Get("Sun"));
                foreach (var item in _suns)
                {
                    Vector2 v = ParseVector2(item.Element("Position").Value);
                    // The stored size is scaled, so a Size of 0.5 becomes 640.
                    float s = ParseFloat(item.Element("Size").Value) * 1280;
                    suns.Add(new Sun(v, s));
                }
                var _circles = level.Descendants(XName.Get("BoundingCircle"));
                {
                    foreach (var item in _circles)
                    {
                        Vector2 v = ParseVector2(item.Element("Position").Value);
                        // Scaled by 512, so a Size of 0.25 gives 128.
                        float s = ParseFloat(item.Element("Size").Value) * 512;

                        circles.Add(new PlayAreaCircle(v, s));
                    }
                }
                var _checkpoints = level.Descendants(XName.Get("Checkpoint"));
                {
                    foreach (var item in _checkpoints)
                    {
                        Vector2 flagPosition = ParseVector2(item.Element("FlagPosition").Value);
                        Vector2 circlePosition = ParseVector2(item.Element("CirclePosition").Value);
                        // Scaled by 64, so a CircleSize of 1,5 gives 96.
                        float s = ParseFloat(item.Element("CircleSize").Value) * 64;

                        checkpoints.Add(new CheckPoint(flagPosition,circlePosition,s));
                    }

                    // The Level is built and returned only after every element type has been read.
                    return new Level(LevelNumber, Name, StartPos, asteroids, coins, suns, circles, checkpoints, images, ranks);
                }
            }
            else
            {
                return new Level();
            }
        }
        /// <summary>
        /// Luodaan position vektori kahdesta floatista (positio)
        /// </summary>
        private static Vector2 ParseVector2(string value)
        {
            // Splits on single spaces, so "100 250" gives (100, 250). Extra tokens are ignored,
            // and fewer than two throw an IndexOutOfRangeException. A doubled space produces an
            // empty token, which float.Parse rejects.
            string[] split = value.Split(' ');
            return new Vector2(ParseFloat(split[0]), ParseFloat(split[1]));
        }
        /// <summary>
        /// Luodaan float xml:n stringista
        /// </summary>
        private static float ParseFloat(string value)
        {
            // Commas become dots and the invariant culture is used, so "1,5" and "1.5" both read
            // as 1.5 whatever the device locale.
            value = value.Replace(',', '.');
            return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
