/*
 * Runs a short shooting stage in which player one's key feeds a MovementGun component and player
 * two's key feeds a SinShoot component, against four enemies in a grid. A splash image and sound
 * come first, counted down from millisecondsForIntro. After that, each frame updates every object,
 * scans them by Drawable name for enemies and SinShoot objects, and counts player two's presses.
 * The stage deactivates itself once no enemy is left, which Game1 takes as finished. When the
 * press count reaches the configured limit, firing is removed, and if an enemy but no SinShoot
 * object remains the run is lost.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class MiniGameBattle : MiniGame
    {
        /// <summary>
        /// nShoots counts presses of player two's key against maxShoots, which is read from the
        /// config under 'n'.
        /// </summary>
        private int nShoots;
        private int maxShoots;
        /// <summary>
        /// Latch so that a held key counts as one press.
        /// </summary>
        private bool wasPressed;
        private GameObject player;
        /// <summary>
        /// Kept so the shooting component can be taken off the player once the limit is reached.
        /// </summary>
        private Component playerComponent;
        private bool finished;
        private bool lost;
        public MiniGameBattle(Game game): base(game)
        {
            reader = new FileReader("ConfigFile/miniGameBattle.txt");
        }
        protected override void LoadContent()
        {
            Texture2D mBkg;
            mBkg = Game.Content.Load<Texture2D>("Texture/Scenario/bkg_minigame2");
            GameObject newGo = new GameObject(Vector2.Zero, 0f, Rectangle.Empty);
            newGo.AddComponent(new Drawable("Scenario", mBkg));
            AddGameObject(newGo);

            Texture2D playerT = Game.Content.Load<Texture2D>("Texture/Characters/player1");
            newGo = new GameObject(new Vector2(300, 200), 0f, new Rectangle(300, 200, playerT.Width / 2, playerT.Height));
            player = newGo;
            Drawable drawable = new Drawable("P1", playerT, 2, Settings.P1Tasto, reader.getValueInt('t'), 2, 1, 2);     //immagine
            newGo.AddComponent(drawable);
            newGo.AddComponent(new MovementGun (Settings.P1Tasto, reader.getValueFloat('z'), newGo.NewPosition.Y, 200f, true));
            playerComponent = new SinShoot(Settings.P2Tasto, drawable.SingleWidthE, drawable.HeightE, reader.getValueFloat('v'), reader.getValueInt('k'),
                 reader.getValueFloat('w'), reader.getValueFloat('h'), reader.getValueInt('o'));
            newGo.AddComponent(playerComponent);

            AddGameObject(newGo);

            Texture2D bullyT = Game.Content.Load<Texture2D>("Texture/Characters/nemico fluttuante1");
            // Places the enemies in a 2x2 grid: x is Settings.Width-200 or Settings.Width, and y
            // is 170 or 370; at 800 wide they sit at x 600 and 800.
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    int x = Settings.Width - 200 + i * 200;
                    int y = 170 + j * 200;
                    newGo = new GameObject(new Vector2(x, y), 0f, new Rectangle(x, y, bullyT.Width / 3, bullyT.Height));
                    newGo.AddComponent(new Drawable("Verruca", bullyT, 3, Keys.I, 100, 4, 1, 3));
                    AddGameObject(newGo);
                }
            }
            
            maxShoots = reader.getValueInt('n');
            nShoots = 0;
            wasPressed = false;

            DefaultPrjTxt = Game.Content.Load<Texture2D>("Texture/Characters/bullet");
            LevelSound = Game.Content.Load<SoundEffect>("Audio/mus_minigame");
            levelInstance = LevelSound.CreateInstance();
            levelInstance.IsLooped = true;

            IntroSound = Game.Content.Load<SoundEffect>("Audio/sfx_surprise_v02");
            IntroInstance = IntroSound.CreateInstance();

            Intro = Game.Content.Load<Texture2D>("Texture/Scenario/splash screen1");

        }

        public override void Update(GameTime gameTime)
        {
            if (showedIntro)
            {
                if (Settings.isAudio)
                    levelInstance.Resume();
                else
                    levelInstance.Stop();

                // Each frame starts by assuming the stage is won and that no SinShoot object
                // exists, and the scan below corrects both flags.
                finished = true;
                lost = false;
                for (int i = 0; i < GameObjects.Count; i++)
                {
                    GameObjects[i].Update(gameTime);
                    // An object's update can shrink the list, so the index is checked again before
                    // the object is read.
                    if (i < GameObjects.Count)
                    {
                        if (GameObjects[i].mComponents[0] is Drawable)
                        {
                            Drawable dr = (Drawable)GameObjects[i].mComponents[0];
                            // Any remaining enemy keeps the stage going.
                            if (dr.Name.Equals("Verruca"))
                                finished = false;
                            if (dr.Name.Equals("SinShoot"))
                            {
                                lost = true;
                            }
                        }
                    }
                    else
                    {
                        // When the list has shrunk past this index, neither finishing nor losing
                        // is decided this frame.
                        finished = false;
                        lost = true;
                    }
                }

                KeyboardState state = Keyboard.GetState();
                // Counts only the frame in which the key goes down: holding it for thirty frames
                // adds one, and it counts again only after a release.
                if (state.IsKeyDown(Settings.P2Tasto) && !wasPressed)
                {
                    wasPressed = true;
                    nShoots++;
                }
                else if (Keyboard.GetState().IsKeyUp(Settings.P2Tasto))
                {
                    wasPressed = false;
                }
                
                // Deactivating hands control back to Game1, which drops this stage and resumes the
                // main stage.
                if (finished)
                {
                    levelInstance.Stop();
                    Active = false;
                }
                // Once the limit is reached, this block runs on every later frame: firing is taken
                // away, and lose is called on any frame where an enemy but no SinShoot object was
                // found.
                if (nShoots >= maxShoots)
                {
                    levelInstance.Stop();
                    player.RemoveComponent(playerComponent);

                    

                    if (!lost && !finished)
                        ((Game1)Game).lose();

                   
                }
            }
            else
            {
                if (Settings.isAudio)
                    IntroInstance.Play();

                // millisecondsForIntro shrinks by each frame's elapsed milliseconds until it
                // reaches zero, and then the game phase starts.
                if (millisecondsForIntro <= 0)
                {
                    showedIntro = true;
                    IntroInstance.Stop();
                }
                else
                    millisecondsForIntro = millisecondsForIntro - gameTime.ElapsedGameTime.Milliseconds;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Game1.spriteBatch.Begin();
            if (showedIntro)
            {

                foreach (GameObject gameObject in GameObjects)
                {
                    gameObject.Draw();
                }


            }
            else
            {
                // The splash image is stretched to the full screen size.
                Game1.spriteBatch.Draw(Intro, new Rectangle(0, 0, Settings.Width, Settings.Height), Color.White);
            }

            Game1.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
