/*
 * Shared base for mini-games. It holds the intro splash and its countdown, the intro and level
 * sounds, a config reader that subclasses create, and the list of game objects that subclasses
 * update and draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Collections.Generic;

namespace Caos
{
    class MiniGame : DrawableGameComponent
    {
        /// <summary>
        /// Devono essere lasciati a false sono utilizati all'interno dei minigiochi
        /// </summary>
        public bool showedIntro = false, soundPlayed = false;

        public Texture2D Intro;
        public SoundEffect IntroSound;
        public SoundEffectInstance IntroInstance;
        public bool IntroPlayed = false;

        public SoundEffect LevelSound;
        public SoundEffectInstance levelInstance;
        public bool TrackPlayed = false;

        public bool Active
        {
            get
            {
                // Reads true while either flag is on; setting it switches updating and drawing
                // together.
                return Enabled || Visible;
            }
            set
            {
                Enabled = value;
                Visible = value;
            }
        }

        public int millisecondsForIntro = 2000;

        public Texture2D DefaultPrjTxt;

        protected FileReader reader;

        public List<GameObject> GameObjects;

        public MiniGame(Game game) : base(game)
        {
            GameObjects = new List<GameObject>();
        }

        public void AddGameObject(GameObject obj)
        {
            GameObjects.Add(obj);
            // The back-reference lets components reach the other objects of the same mini-game.
            obj.MiniGame = this;
        }
    }
}
