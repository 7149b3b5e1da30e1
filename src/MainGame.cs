/*
 * Runs the scrolling main stage: two background copies and the obstacles move through
 * MovementAuto, player one's key makes the llama jump, and player two's key fires a ray. Every
 * Frequency milliseconds it spawns a random obstacle at the right edge. It then rolls a growing
 * chance to deactivate itself, which Game1 reads as the cue to start a short stage. Once Game1
 * sets isFinal, the next update calls win.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class MainGame : MiniGame
    {
        /// <summary>
        /// Number of obstacle textures, and also the upper bound for the random pick.
        /// </summary>
        public const int nOstacoli = 2;

        public bool isFinal;

        private float speedScenario;
        private Texture2D[] Ostacoli = new Texture2D[nOstacoli];
        private float elapsedTime;
        /// <summary>
        /// Chance of handing over after a spawn; it grows by 0.03 per spawn and falls back to
        /// baseProbability after each handover.
        /// </summary>
        private float baseProbability = 0.15f;
        private float currentProbability = 0.15f;
        /// <summary>
        /// Ground line in the 1080-high reference layout: 1080-108 = 972, and obstacles sit with
        /// their bottom on it.
        /// </summary>
        private int baseY = 1080 - 108;
        private int baseY2 = 1080 - 108;
        /// <summary>
        /// Read when the object is built, so Settings.Width must already be set, as Game1's
        /// constructor ensures.
        /// </summary>
        private int currentX = Settings.Width;
        /// <summary>
        /// Milliseconds between obstacle spawns.
        /// </summary>
        private float Frequency = 5000.0f;

        public MainGame(Game game)
            : base(game)
        {
            reader = new FileReader("ConfigFile/mainGame.txt");
        }

        protected override void LoadContent()
        {
            SoundEffectInstance laFiammaInstance;
            SoundEffect laFiammaS = Game.Content.Load<SoundEffect>("Audio/sfx_lama_jump_v02");
            laFiammaInstance = laFiammaS.CreateInstance();

            this.speedScenario = reader.getValueFloat('v');

            Texture2D bkg;
            GameObject newGo;
            bkg = Game.Content.Load<Texture2D>("Texture/Scenario/bkg_main");
            newGo = new GameObject(Vector2.Zero, 0f, Rectangle.Empty);
            newGo.AddComponent(new Drawable("Scenario", bkg));
            newGo.AddComponent(new MovementAuto(speedScenario));
            AddGameObject(newGo);

            // The second background copy starts one texture width to the right of the first, and
            // both move at the same speed.
            newGo = new GameObject(new Vector2(bkg.Width, 0), 0f, Rectangle.Empty);
            newGo.AddComponent(new Drawable("Scenario", bkg));
            newGo.AddComponent(new MovementAuto(speedScenario));
            AddGameObject(newGo);


            Ostacoli[0] = Game.Content.Load<Texture2D>("Texture/Scenario/Ostacolo alto");
            Ostacoli[1] = Game.Content.Load<Texture2D>("Texture/Scenario/Ostacolo basso");


            Texture2D llamaT = Game.Content.Load<Texture2D>("Texture/Characters/llama");
            Texture2D playerT = Game.Content.Load<Texture2D>("Texture/Characters/player2");

            Drawable llamaDrawable = new Drawable("P1", llamaT, laFiammaS);
            Drawable playerDrawable = new Drawable("P2", playerT, 2, Keys.Q, 
                reader.getValueInt('t'), 2, 0, 1); 
            newGo = new GameObject(new Vector2(300, 1080 - 100 - llamaT.Height), 0f, new Rectangle(50, 1080 - 100, llamaT.Width, llamaT.Height));
            newGo.AddComponent(llamaDrawable);   //immagine
            newGo.AddComponent(new Jump(Settings.P1Tasto, reader.getValueFloat('z'), reader.getValueFloat('g'), laFiammaInstance));     
            newGo.AddComponent(new StaticPhysic(llamaDrawable, playerDrawable));     
            AddGameObject(newGo);

            // Player two is placed so that its bottom edge sits at 1080-100-250 = 730, above the
            // llama's ground.
            newGo = new GameObject(new Vector2(50, 1080 - 100 - 250 - playerT.Height), 0f, Rectangle.Empty);
            newGo.AddComponent(playerDrawable); 
            newGo.AddComponent(new RayShoot(Settings.P2Tasto, playerDrawable.SingleWidthE, playerDrawable.HeightE, reader.getValueFloat('s')));
            AddGameObject(newGo);

            DefaultPrjTxt = Game.Content.Load<Texture2D>("Texture/Characters/Ray");
            LevelSound = Game.Content.Load<SoundEffect>("Audio/mus_main");
            levelInstance = LevelSound.CreateInstance();
            levelInstance.IsLooped = true;
            levelInstance.Volume = 0.1f;
        }

        public override void Update(GameTime gameTime)
        {
            if (Settings.isAudio)
                levelInstance.Resume();
            else
                levelInstance.Stop();
            // Seeded from the millisecond part of the total game time, so the seed is always in
            // 0..999.
            Random rnd = new Random(gameTime.TotalGameTime.Milliseconds);
            int randInt;
            if (isFinal)
            {
                levelInstance.Stop();
                ((Game1)Game).win();
            }
            // elapsedTime starts at 0, so the first obstacle spawns on the first update.
            if (elapsedTime <= 0)
            {
                elapsedTime = Frequency;
                randInt = rnd.Next(nOstacoli);
                GameObject newGo;
                // Both branches place the obstacle at x 1920 with its bottom on the ground line,
                // since baseY and baseY2 hold the same value.
                if (randInt == 1)
                    newGo = new GameObject(new Vector2(1920, baseY - Ostacoli[randInt].Height), 0f,
                        new Rectangle(currentX, baseY, Ostacoli[randInt].Width, Ostacoli[randInt].Height));
                else
                    newGo = new GameObject(new Vector2(1920, baseY2 - Ostacoli[randInt].Height), 0f,
                        new Rectangle(currentX, baseY, Ostacoli[randInt].Width, Ostacoli[randInt].Height));
                newGo.AddComponent(new Drawable("Box", Ostacoli[randInt]));
                newGo.AddComponent(new MovementAuto(reader.getValueFloat('v')));
                AddGameObject(newGo);
                // The chance rises before the roll: the first spawn after a handover tests a
                // 1..100 roll against 18, which is 18%, and the next tests against 21.
                currentProbability += 0.03f;
                randInt = rnd.Next(100) + 1;
                if (randInt <= (currentProbability * 100))
                {
                    // Deactivating and pausing the music is the handover to Game1, and the chance
                    // restarts at 0.15 for the next main run.
                    this.Active = false;
                    currentProbability = baseProbability;
                    levelInstance.Pause();
                }

            }
            else
            {
                // The timer uses the Milliseconds component of the frame time.
                elapsedTime -= gameTime.ElapsedGameTime.Milliseconds;

            }
            int index;

            for (index = 0; index < GameObjects.Count; index++)
            {
                GameObjects[index].Update(gameTime);
                // The cast applies to speedScenario alone, so a speed of 2.7 with a 16 ms frame
                // adds 2*16 = 32; this is added once per object each frame, and currentX only
                // feeds the X of new obstacles' rectangles.
                currentX += (int)speedScenario * gameTime.ElapsedGameTime.Milliseconds;
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Game1.spriteBatch.Begin();

            foreach (GameObject gameObject in GameObjects)
            {
                gameObject.Draw();
            }
            Game1.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
