/*
 * Defines screen elements laid out on a 1920x1080 reference canvas, and the component that runs
 * the title, credits, win and lose screens. A Drawable2D turns a requested centre into a top-left
 * position. Bottone scales that position into a click rectangle for the real Settings size when
 * Refresh runs, and tests the rectangle against the mouse. GestoreMenu loads the textures and
 * sounds and groups the buttons into Menu objects. Each Update rescales them once, reacts to
 * clicks on the enabled menus and scrolls the credits; Draw layers every visible screen inside one
 * sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;

namespace Caos
{
    /// <summary>
    /// Base for menu elements. Callers pass the centre they want, and the constructor stores the
    /// top-left corner in Position; subclasses supply Refresh to adapt to the screen size and Draw
    /// to render.
    /// </summary>
    abstract public class Drawable2D
    {
        public Texture2D Texture { get; set; }
        /// <summary>
        /// Top-left corner as computed by the constructor; Bottone.Refresh treats it as 1920x1080
        /// reference coordinates and scales it.
        /// </summary>
        public Vector2 Position;

        public Drawable2D(Texture2D texture, Vector2 position)
        {
            if (texture != null)
            {
                // Centres the texture on the given point: a 200x60 texture at (960, 780) gets
                // Position (860, 750).
                Position = new Vector2(position.X - texture.Width / 2f, position.Y - texture.Height / 2f);
                Texture = texture;
            }
            else
            {
                // Without a texture, a fixed offset of (71, 23) is subtracted instead and Texture
                // stays null.
                Position = position - new Vector2(71, 23);
            }
        }

        public abstract void Refresh();

        public abstract void Draw();
    }

    public  class Bottone : Drawable2D
    {
        /// <summary>
        /// Screen-space hit and draw area; it starts at the unscaled Position and texture size and
        /// is replaced by Refresh.
        /// </summary>
        public Rectangle ButtonRectangle;

        public Bottone(Texture2D texture, Vector2 position) : base(texture, position)
        {
            ButtonRectangle = new Rectangle((int)Position.X, (int)Position.Y, texture.Width, texture.Height);
        }

        /// <summary>
        /// Returns true on every call made while the left button is held with the cursor inside
        /// ButtonRectangle, so one click reads true for many frames unless the caller latches it,
        /// as GestoreMenu does with its pressed flag.
        /// </summary>
        public bool Pressed()
        {
            MouseState mState = Mouse.GetState();
            if (ButtonRectangle.Contains(mState.X, mState.Y) && mState.LeftButton == ButtonState.Pressed)
            { 
                return true;
            }
            else
                return false;
        }

        public override void Refresh()
        {
            float percWidth = Settings.Width / 1920f;
            float percHeight = Settings.Height / 1080f;
            // Scales position and size by the current resolution over 1920x1080 and truncates to
            // int: at 1280x720 the factor is about 0.667, so Position (860, 750) with a 200x60
            // texture gives the rectangle (573, 500, 133, 40).
            ButtonRectangle = new Rectangle((int)(Position.X * percWidth), (int)(Position.Y * percHeight), (int)(Texture.Width * percWidth), (int)(Texture.Height * percHeight));
        }

        public override void Draw()
        {
            // Stretches the texture to ButtonRectangle; it must run between Begin and End of the
            // shared sprite batch.
            Game1.spriteBatch.Draw(Texture, ButtonRectangle, Color.White);
        }
    }

    /// <summary>
    /// Owns the four menus and the story screen; when the game starts it sets its own Enabled and
    /// Visible to false, so it stops updating and drawing.
    /// </summary>
    class GestoreMenu : DrawableGameComponent
    {
        public Menu mainMenu;
        public Menu creditMenu;
        public Menu winMenu;
        public Menu loseMenu;

        bool preGame = false;
        /// <summary>
        /// Click latch: set after each frame of menu handling and cleared only once the left button
        /// is up, so holding the button triggers one action.
        /// </summary>
        bool pressed = false;
        bool refreshed = false;

        /// <summary>
        /// The credits image starts 50 units below the screen and scrolls upward; CredRec is
        /// rebuilt from this position on the first Update.
        /// </summary>
        private Vector2 CredPos = new Vector2(0, Settings.Height+50);
        private Rectangle CredRec = new Rectangle(0, 0, 0, 0);

        SoundEffect sound;
        SoundEffectInstance instance;

        SoundEffect winSound;
        SoundEffectInstance winInstance;

        Texture2D Sfondo;
        Texture2D Win;
        Texture2D Lose;
        Texture2D Team;
        Texture2D Story;

        Bottone Credits;
        Bottone AudioON;
        Bottone AudioOFF;
        Bottone Quit;
        Bottone WinQuit;
        Bottone LoseQuit;
        Bottone LoseReplay;
        Bottone WinReplay;
        Bottone Start;

        public GestoreMenu(Game game) : base(game) { }

        protected override void LoadContent()
        {
            Sfondo = Game.Content.Load<Texture2D>("Texture/UI/Intronotext");
            Win = Game.Content.Load<Texture2D>("Texture/UI/End");
            Lose = Game.Content.Load<Texture2D>("Texture/UI/death");
            Story = Game.Content.Load<Texture2D>("Texture/UI/Introstory");
            Team = Game.Content.Load<Texture2D>("Texture/UI/team");

            Credits = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/Credits"), new Vector2(960, 780));
            // The audio buttons share one spot near the bottom-right corner and belong to no Menu,
            // so the rescale loop in Update never refreshes them and their rectangles keep the
            // constructor values.
            AudioON = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/audio_on"), new Vector2(Settings.Width - 56, Settings.Height - 56));
            AudioOFF = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/audio_off"), new Vector2(Settings.Width - 56, Settings.Height - 56));
            Quit = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/Quit"), new Vector2(960, 850));
            Start = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/Start"), new Vector2(960, 660));
            mainMenu = new Menu();
            mainMenu.AddDrawable2D("Credits", Credits);
            mainMenu.AddDrawable2D("Quit", Quit);
            mainMenu.AddDrawable2D("Start", Start);
            // Only the main menu starts shown; the win, lose and credits menus start hidden.
            mainMenu.Show();

            WinQuit = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/Quitend"), new Vector2(1360, 620));
            WinReplay = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/playagain"), new Vector2(350, 620));

            sound = Game.Content.Load<SoundEffect>("Audio/mus_intro");
            instance = sound.CreateInstance();
            instance.IsLooped = true;

            winSound = Game.Content.Load<SoundEffect>("Audio/sfx_victory");
            winInstance = winSound.CreateInstance();
            winInstance.IsLooped = true;

            winMenu = new Menu();
            winMenu.AddDrawable2D("Quit2", WinQuit);
            winMenu.AddDrawable2D("Replay", WinReplay);
            winMenu.Hide();

            LoseQuit = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/Quitend"), new Vector2(1360, 620));
            LoseReplay = new Bottone(Game.Content.Load<Texture2D>("Texture/UI/playagain"), new Vector2(350, 620));

            loseMenu = new Menu();
            loseMenu.AddDrawable2D("Quit2", LoseQuit);
            loseMenu.AddDrawable2D("Replay", LoseReplay);
            loseMenu.Hide();

            creditMenu = new Menu();
            creditMenu.Hide();

            base.LoadContent();
        }
       
        public override void Update(GameTime gameTime)
        {
            // The intro music follows the audio setting on every frame.
            if (Settings.isAudio)
            {
                instance.Resume();
            }
            else
            {
                instance.Pause();
            }
            // The buttons and the credits rectangle are scaled only once. A later resolution
            // change is not picked up.
            if (!refreshed)
            {
                foreach (Drawable2D d in mainMenu.Drawables.Values)
                {
                    d.Refresh();
                }
                foreach (Drawable2D d in winMenu.Drawables.Values)
                {
                    d.Refresh();
                }
                foreach (Drawable2D d in loseMenu.Drawables.Values)
                {
                    d.Refresh();
                }
                float percWidth = Settings.Width / 1920f;
                float percHeight = Settings.Height / 1080f;
                // At 1920x1080 both factors are 1, so CredRec starts at y = 1130 with the Team
                // texture's own size.
                CredRec = new Rectangle((int)(CredPos.X * percWidth), (int)(CredPos.Y * percHeight), (int)(Team.Width * percWidth), (int)(Team.Height * percHeight));
                refreshed = true;
            }

            if (!pressed)
            {
                if (mainMenu.IsEnabled)
                {
                    if (((Bottone)mainMenu.Drawables["Credits"]).Pressed())
                    {
                        mainMenu.Hide();
                        creditMenu.Show();
                        // Credits restart the scroll from just below the screen at x = 0.
                        CredRec.Y = Settings.Height + 50;
                        CredRec.X = 0;
                    }
                    if (((Bottone)mainMenu.Drawables["Quit"]).Pressed())
                    {
                        Game.Exit();
                    }
                    if (((Bottone)mainMenu.Drawables["Start"]).Pressed())
                    {
                        mainMenu.Hide();
                        // Start hides the main menu and shows the story screen; the menu music
                        // keeps playing until the P1 key is pressed.
                        preGame = true;
                    }
                    // The hit test uses AudioOFF's rectangle whichever icon is drawn, since both
                    // sit at the same point; thanks to the latch each click flips the setting
                    // once.
                    if (AudioOFF.Pressed())
                    {
                        Settings.isAudio = !Settings.isAudio;
                    }
                }
                if (winMenu.IsEnabled)
                {
                    // Victory music resumes only while the win menu is enabled; the else below
                    // pauses it once that menu is off.
                    if (Settings.isAudio)
                    {
                        winInstance.Resume();
                    }

                    if (((Bottone)winMenu.Drawables["Quit2"]).Pressed())
                    {
                        Game.Exit();
                    }
                    if (((Bottone)winMenu.Drawables["Replay"]).Pressed())
                    {
                        mainMenu.Show();
                        winMenu.Hide();
                    }
                }

                else
                    winInstance.Pause();

                if (loseMenu.IsEnabled)
                {
                    if (((Bottone)loseMenu.Drawables["Quit2"]).Pressed())
                    {
                        Game.Exit();
                    }
                    if (((Bottone)loseMenu.Drawables["Replay"]).Pressed())
                    {
                        mainMenu.Show();
                        loseMenu.Hide();
                    }
                }
                if (creditMenu.IsEnabled)
                {
                    // The credits scroll 2 units per update: at a height of 1080 they fall from
                    // 1130 to -550 in 840 updates, then the main menu returns.
                    CredRec.Y -= 2;
                    if (CredRec.Y <= -550)
                    {
                        creditMenu.Hide();
                        mainMenu.Show();
                    }  
                }
                
                if (preGame)
                {
                    KeyboardState state = Keyboard.GetState();
                    // The key is read only while no click is latched, because this check sits
                    // inside the !pressed block.
                    if (state.IsKeyDown(Settings.P1Tasto))
                    {
                        Enabled = false;
                        Visible = false;
                        preGame = false;
                        instance.Stop();
                    }
                }
                pressed = true;
            }

            if (pressed)
            {
                // Releasing the button clears the latch, possibly in the same frame it was set, so
                // while the button stays up every frame is handled.
                if (Mouse.GetState().LeftButton == ButtonState.Released)
                {
                    pressed = false;
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            Game1.spriteBatch.Begin();
            // Layers are drawn in this order, so the credits and the story screen cover the
            // earlier screens when several are visible.
            if (mainMenu.IsVisible)
            {
                Game1.spriteBatch.Draw(Sfondo, new Rectangle(0, 0, Settings.Width, Settings.Height), Color.White);
                if (Settings.isAudio)
                {
                    AudioON.Draw();
                }
                else AudioOFF.Draw();
                mainMenu.DrawDrawables();
            }
            if (winMenu.IsVisible)
            {
                Game1.spriteBatch.Draw(Win, new Rectangle(0, 0, Settings.Width, Settings.Height), Color.White);
                winMenu.DrawDrawables();
            }
            if (loseMenu.IsVisible)
            {
                Game1.spriteBatch.Draw(Lose, new Rectangle(0, 0, Settings.Width, Settings.Height), Color.White);
                loseMenu.DrawDrawables();
            }
            if (creditMenu.IsVisible)
            {
                Game1.spriteBatch.Draw(Team, CredRec, Color.White);
            }
            if (preGame)
            {
                Game1.spriteBatch.Draw(Story, new Rectangle(0, 0, Settings.Width, Settings.Height), Color.White);
            }
            Game1.spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
