/*
 * A chase mini-game. After a two-second splash, one player character moved by both players' keys
 * runs while an enemy seeks it. LoadContent builds the object list in draw order (background,
 * player, enemy), using values from the Chase config file. Update counts down the splash, then
 * drives the level track and every object, and ends the mini-game once the player's new position
 * passes the right edge of the screen. Draw shows either the splash or all the objects.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class Chase : MiniGame
    {
        private Texture2D P1;
        private Texture2D E1;
        private Texture2D Scenario;
        /// <summary>
        /// Static, so any code can flag a loss; the constructor clears it, so each new Chase starts
        /// at false.
        /// </summary>
        public static bool lose = false;

        private GameObject player;
        private GameObject enemy;

        public Chase(Game game) : base(game)
        {
            reader = new FileReader("ConfigFile/Chase.txt");
            lose = false;
        }

        protected override void LoadContent()
        {
            Scenario = Game.Content.Load<Texture2D>("Texture/Scenario/bkg_minigame1");

            GameObject newGo = new GameObject(Vector2.Zero, 0, Rectangle.Empty);
            newGo.AddComponent(new Drawable("Scenario", Scenario, null));
            AddGameObject(newGo);

            P1 = Game.Content.Load<Texture2D>("Texture/Characters/Re");
            player = new GameObject(new Vector2(600, 675), 0, new Rectangle(600, 675, P1.Width, P1.Height));
            player.AddComponent(new Drawable("P1", P1, null));
            // Two movement components sit on one player, driven by the P1 and P2 keys with the
            // same config values; the second passes an extra true flag.
            player.AddComponent(new MovementManual(Settings.P1Tasto, reader.getValueFloat('v'), reader.getValueFloat('d')));
            player.AddComponent(new MovementManual(Settings.P2Tasto, reader.getValueFloat('v'), reader.getValueFloat('d'), true));
            AddGameObject(player);

            E1 = Game.Content.Load<Texture2D>("Texture/Characters/Pedone");
            // The enemy's collision rectangle starts at the screen's bottom-right corner, not at
            // its drawn position (1200, 840).
            enemy = new GameObject(new Vector2(1200, 840), 0, new Rectangle(Settings.Width, Settings.Height, E1.Width, E1.Height));
            enemy.AddComponent(new Drawable("E1", E1, null));
            enemy.AddComponent(new Seek(player, enemy, reader.getValueFloat('e')));
            AddGameObject(enemy);
            
            LevelSound = Game.Content.Load<SoundEffect>("Audio/mus_minigame");
            levelInstance = LevelSound.CreateInstance();
            levelInstance.IsLooped = true;

            IntroSound = Game.Content.Load<SoundEffect>("Audio/sfx_surprise_v02");
            IntroInstance = IntroSound.CreateInstance();

            Intro = Game.Content.Load<Texture2D>("Texture/Scenario/splash screen3");
        }

        public override void Update(GameTime gameTime)
        {
            if (showedIntro)
            {
                if (Settings.isAudio)
                {
                    levelInstance.Resume();
                }
                else
                {
                    levelInstance.Stop();
                }
                    
                if (player.NewPosition.X >= Settings.Width)
                {
                    levelInstance.Stop();
                    Active = false;
                }

                // The indexed loop reads Count again on each pass, so objects added during an
                // update are also updated in this frame.
                for (int i = 0; i < GameObjects.Count; i++)
                {
                    GameObjects[i].Update(gameTime);
                }
            }
            else
            {
                if (Settings.isAudio)
                {
                    IntroInstance.Play();
                }
                if (millisecondsForIntro <= 0)
                {
                    showedIntro = true;
                    IntroInstance.Stop();
                }
                else
                {
                    // At 16 ms per frame, the 2000 ms default reaches 0 after 125 updates, and the
                    // next update ends the splash.
                    millisecondsForIntro -= gameTime.ElapsedGameTime.Milliseconds;
                }
            }
            // This is checked outside the intro branch, so a loss is reported even during the
            // splash, and lose() is called on every update while the flag stays true.
            if (lose)
            {
                levelInstance.Stop();
                ((Game1)Game).lose();
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Game1.spriteBatch.Begin();
            if (showedIntro)
            {
                foreach (GameObject obj in GameObjects)
                {
                    obj.Draw();
                }
            }
            else
            {
                Game1.spriteBatch.Draw(Intro, new Rectangle(0, 0, Settings.Width, Settings.Height), Color.White);
            }
            Game1.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
