/*
 * A shooting mini-game. After the splash, the player's JumpShoot component fires at a target, and
 * each press of the P1 key counts against a shot limit from the config file. Objects are built in
 * draw order: background, player, an animated companion and the target named 'Bersaglio'. On each
 * update every object runs, and the first component of each remaining object shows whether the
 * target still exists. The mini-game ends when the target is gone; once the shots run out,
 * shooting is taken away and a loss may be reported.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace Caos
{
    class LanciaFormichieri : MiniGame
    {
        /// <summary>
        /// nShoots counts rising edges of the P1 key, one per press however long the key is held;
        /// maxShoots is the limit read under 'n'.
        /// </summary>
        private int nShoots;
        private int maxShoots;
        private bool wasPressed;
        private GameObject player;
        /// <summary>
        /// Kept so it can be removed from the player once the shots run out.
        /// </summary>
        private Component playerComponent;
        private bool finished;
        private bool lost;

        public LanciaFormichieri(Game game) : base(game)
        {
            reader = new FileReader("ConfigFile/lanciaFormichieri.txt");
        }

        protected override void LoadContent()
        {
            Texture2D bkg = Game.Content.Load<Texture2D>("Texture/Scenario/bkg_minigame3");
            GameObject obj = new GameObject(Vector2.Zero, 0, Rectangle.Empty);
            obj.AddComponent(new Drawable("Scenario", bkg, null));
            AddGameObject(obj);

            Texture2D playerT = Game.Content.Load<Texture2D>("Texture/Characters/calcia-formichiere");
            // The collision rectangle is one third of the texture wide, matching the 3 passed to
            // the Drawable below, and is placed so the sprite's bottom sits at y = 250.
            obj = new GameObject(new Vector2(700, 250 - playerT.Height), 0, new Rectangle(700, 250 - playerT.Height, playerT.Width / 3, playerT.Height));
            this.player = obj;
            Drawable drawable = new Drawable("P1", playerT, 3, Settings.P1Tasto, reader.getValueInt('t'), 2, 1, 2, null);
            obj.AddComponent(drawable);
            // JumpShoot takes the single-frame size from the Drawable, so the Drawable must be
            // created first.
            playerComponent = new JumpShoot(Settings.P1Tasto, Settings.P2Tasto, drawable.SingleWidthE, drawable.HeightE, reader.getValueFloat('v'), reader.getValueInt('k'), reader.getValueFloat('g'), reader.getValueFloat('z'));
            obj.AddComponent(playerComponent);
            AddGameObject(obj);

            Texture2D braveHeart = Game.Content.Load<Texture2D>("Texture/Characters/braveheart_anim");
            obj = new GameObject(new Vector2(200, 750 - braveHeart.Height), 0, new Rectangle(200, 750 - braveHeart.Height, braveHeart.Width/2, braveHeart.Height));
            drawable = new Drawable("P1", braveHeart, 2, Settings.P1Tasto, reader.getValueInt('t'), 2, 1, 2, null);
            obj.AddComponent(drawable);
            AddGameObject(obj);

            Texture2D enemy = Game.Content.Load<Texture2D>("Texture/Characters/Monster");
            obj = new GameObject(new Vector2(Settings.Width - 200, 150), 0, Rectangle.Empty);
            // The name 'Bersaglio' is what Update looks for to tell that the target still exists.
            obj.AddComponent(new Drawable("Bersaglio", enemy, 2, Keys.Q, reader.getValueInt('t'), 2, 1, 2, null));
            AddGameObject(obj);

            DefaultPrjTxt = Game.Content.Load<Texture2D>("Texture/Characters/bullet");

            wasPressed = false;

            nShoots = 0;
            maxShoots = reader.getValueInt('n');

            LevelSound = Game.Content.Load<SoundEffect>("Audio/mus_minigame");
            levelInstance = LevelSound.CreateInstance();
            levelInstance.IsLooped = true;

            IntroSound = Game.Content.Load<SoundEffect>("Audio/sfx_surprise_v02");
            IntroInstance = IntroSound.CreateInstance();

            Intro = Game.Content.Load<Texture2D>("Texture/Scenario/splash screen2");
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
                    
                // Both flags are rebuilt every frame: finished assumes the target is gone until an
                // object whose Drawable is named 'Bersaglio' is found.
                finished = true;
                lost = false;
                for (int i = 0; i < GameObjects.Count; i++)
                {
                    GameObjects[i].Update(gameTime);
                    // If an update removed objects and left i past the end of the list, the frame
                    // is marked as not finished and lost.
                    if (i < GameObjects.Count)
                    {
                        // Only the first component is inspected, so the name tests rely on each
                        // object's Drawable being added before its other components.
                        if (GameObjects[i].mComponents[0] is Drawable)
                        {
                            Drawable obj = (Drawable)GameObjects[i].mComponents[0];
                            if (obj.Name.Equals("Bersaglio"))
                            {
                                finished = false;
                            }
                            else if (obj.Name.Equals("JumpShoot"))
                            {
                                lost = true;
                            }
                        }
                    }
                    else
                    {
                        finished = false;
                        lost = true;
                    }
                }

                KeyboardState state = Keyboard.GetState();
                // Holding the key for 30 frames counts one shot, because wasPressed stays true
                // until the key is released.
                if (state.IsKeyDown(Settings.P1Tasto) && !wasPressed)
                {
                    wasPressed = true;
                    nShoots++;
                }
                else if (Keyboard.GetState().IsKeyUp(Settings.P1Tasto))
                {
                    wasPressed = false;
                }

                // This runs before the shot-limit check, so if the target is gone the mini-game
                // ends as won, even on the last shot.
                if (finished)
                {
                    levelInstance.Stop();
                    Active = false;
                }

                // Once the shots run out, shooting is disabled, and unless the 'JumpShoot' flag
                // was seen or the target is gone, the game is lost. This is checked again on every
                // later frame.
                if (nShoots >= maxShoots)
                {
                    levelInstance.Stop();
                    player.RemoveComponent(playerComponent);
                    if (!lost && !finished)
                    {
                        ((Game1)Game).lose();
                    }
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
                    millisecondsForIntro -= gameTime.ElapsedGameTime.Milliseconds;
                }

                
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
