/*
 * Hosts the whole game: it reads the screen settings, shows the menu, and switches between the
 * scrolling main stage and the short stages, all registered as XNA components. Update works as a
 * state machine on isRunning and isMain. The main stage runs until it deactivates itself. Then the
 * first remaining short stage runs until it does the same, and it is dropped from the list. When
 * the list is empty, the main stage is flagged final and reactivated, and it then calls win. Both
 * win and lose leave only the menu as a component, and disabling the menu starts a new run through
 * reset and start.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Caos
{
    /// <summary>
    /// This is the main type for your game.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Static so every stage draws with the one batch created in LoadContent; it stays null
        /// until LoadContent runs.
        /// </summary>
        public static SpriteBatch spriteBatch;

        private GestoreMenu menu;

        /// <summary>
        /// minigames
        /// </summary>
        private MainGame mainGame;
        private MiniGame currentMinigame;
        /// <summary>
        /// Short stages still to play, in shuffled order; the head is played next and is removed
        /// once it finishes.
        /// </summary>
        private List<MiniGame> miniGames;
        /// <summary>
        /// isRunning is false while the menu is up; isMain is true when control belongs to the main
        /// stage rather than to a short stage.
        /// </summary>
        private bool isRunning;
        private bool isMain;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            FileReader reader = new FileReader("ConfigFile/Settings.txt");
            int width = reader.getValueInt('w');
            // A width of -1 is taken as a missing setting, and an 800x600 window is used instead.
            if (width == -1) //valori di default
            {
                Settings.Width = 800;
                Settings.Height = 600;
                Settings.Fullscreen = false;
            }
            else
            {
                Settings.Width = width;
                Settings.Height = reader.getValueInt('h');
                if (reader.getValueInt('f') == 1)
                    Settings.Fullscreen = true;
                else
                    Settings.Fullscreen = false;
            }
     
            // Settings are filled here, before any stage is built, because MainGame reads
            // Settings.Width when it is constructed.
            graphics.PreferredBackBufferWidth = Settings.Width;
            graphics.PreferredBackBufferHeight = Settings.Height;
            graphics.IsFullScreen = Settings.Fullscreen;
            graphics.ApplyChanges();

            // Scale factors against a 1920x1080 reference layout; at 800x600, ratioW is 800/1920 ≈
            // 0.417 and ratioH is 600/1080 ≈ 0.556.
            Settings.ratioW = (float)Settings.Width / 1920;
            Settings.ratioH = (float)Settings.Height / 1080;
          
       
            Content.RootDirectory = "Content";
            miniGames = new List<MiniGame>();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            //Aggiungi menu
            menu = new GestoreMenu(this);
            this.Components.Add(menu);

            IsMouseVisible = true;
            this.menu.Enabled = true;
            this.menu.Visible = true;

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            Content.Unload();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {


            KeyboardState state = Keyboard.GetState();
            if (state.IsKeyDown(Settings.PEsci)) this.Exit();

            // During play the reset key stops the music of the stages it throws away and restarts
            // the run the way the menu starts one; while the menu shows it does nothing.
            if (isRunning && Keyboard.GetState().IsKeyDown(Settings.PReset))
            {
                mainGame.levelInstance.Stop();
                foreach (MiniGame minigame in this.miniGames)
                    minigame.levelInstance.Stop();
                reset();
                start();
            }


            if (isRunning)
            {   //si gioca---------------------------------------------------
                
                // While short stages remain, the main stage hands over each time it turns itself
                // inactive.
                if (miniGames.Count > 0)
                {
                    // The order of the checks matters: the next branch dereferences
                    // currentMinigame only when the main stage is inactive and isMain is false,
                    // which is exactly when a short stage has been set.
                    if (!mainGame.Active && isMain)
                    {   //c'e' ancora almeno un minigioco
                        isMain = false;     //adesso è il minigame
                        currentMinigame = miniGames[0];
                        currentMinigame.Active = true;
                    }
                    else if (!mainGame.Active && !currentMinigame.Active)
                    {   //minigame finito, diamo il via al main
                        // The finished short stage is dropped, and the main stage resumes only if
                        // more remain; otherwise the next frame reaches the final branch below.
                        isMain = true;
                        miniGames.Remove(currentMinigame);
                        currentMinigame = null;
                        if (miniGames.Count > 0)
                            mainGame.Active = true;
                    }
                }
                else if (isMain)
                {  //mainGame finale finito
                    // With no short stages left and control back on the main stage, it is
                    // reactivated once as the final run, and MainGame calls win on its next
                    // update.
                    mainGame.isFinal = true;
                    this.mainGame.Active = true;
                    isMain = false;
                }   

            }
            else
            {   // nel menu------------------------------------------

                // The menu disabling itself is the signal to begin a run.
                if (!this.menu.Enabled)
                {
                    //il gioco iniza da qui
                    reset();       //resetto il gioco, crea il vettore(random) e la lineList
                    start();        //metto in active true il gioco ed altre cose
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Blue);
            
            base.Draw(gameTime);
        }

        /// <summary>
        /// Throws away all components, the menu included, and builds a fresh main stage and
        /// short-stage list, all left inactive until start.
        /// </summary>
        public void reset()
        {

            //creo una lista ripulita da ogni inpossibile da fare
            miniGames.Clear();
            this.Components.Clear();

            this.mainGame = new MainGame(this);

            //lista dei mini-giochi
            miniGames.Add(new LanciaFormichieri(this));
            miniGames.Add(new MiniGameBattle(this));
            miniGames.Add(new Chase(this));

            // Fisher–Yates shuffle: working from the end, each slot n swaps with a random k in
            // 0..n.
            Random rnd = new Random(DateTime.Now.Millisecond);
            int n = miniGames.Count;
            while (n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                MiniGame value = miniGames[k];
                miniGames[k] = miniGames[n];
                miniGames[n] = value;
            }

            // Every stage is registered as a component here but stays inactive; Update switches
            // them on one at a time.
            this.Components.Add(this.mainGame);
            this.mainGame.Active = false;

            foreach (MiniGame minigame in this.miniGames)
            {

                minigame.Active = false;
                this.Components.Add(minigame);
            }
        }

        /// <summary>
        /// Called right after reset, so the run starts with control on the main stage.
        /// </summary>
        public void start()
        {
            this.mainGame.Active = true;

            this.isRunning = true;
            this.isMain = true;
        }

        /// <summary>
        /// Ends the run: it deactivates every stage, shows the menu with its lose screen, and
        /// leaves the menu as the only component, so the old stages stop updating and drawing.
        /// </summary>
        public void lose()
        {
            this.mainGame.Active = false;

            foreach (MiniGame minigame in this.miniGames)
            {
                minigame.Active = false;
            }

            isRunning = false;
            this.menu.Enabled = true;
            this.menu.Visible = true;


            this.menu.loseMenu.Show();
            this.Components.Clear();
            this.Components.Add(menu);
        }

        /// <summary>
        /// Does the same teardown as lose, but shows the win screen instead.
        /// </summary>
        public void win()
        {
            this.mainGame.Active = false;

            foreach (MiniGame minigame in this.miniGames)
            {
                minigame.Active = false;
            }

            isRunning = false;
            this.menu.Enabled = true;
            this.menu.Visible = true;
            this.menu.winMenu.Show();
            this.Components.Clear();
            this.Components.Add(menu);
        }
    }
}
