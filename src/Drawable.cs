/*
 * Draws one image or horizontal sprite strip for its GameObject and steps its frames. Frames are
 * 1-based: SRect is the CFrames-th slice of width Image.Width / NFrames, and it is rebuilt
 * whenever CFrames changes. Update reads the keyboard each frame and drives NextFrame according to
 * Mode. Change switches a mode-3 sprite to its other frame and starts a 2000 ms countdown, after
 * which the level instance is stopped and Game1.lose is called. Draw scales the slice by the
 * Settings ratios and places it at the container's position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class Drawable : Component
    {
        public Texture2D Image { get; set; }
        public string Name { get; set; }
        public int NFrames { get; set; }
        public bool HasAnimation { get; set; }
        public Keys Key;
        bool isPressed = false;
        public bool changed = false;
        /// <summary>
        /// Milliseconds left after Change; counted down only while changed is true.
        /// </summary>
        private int CountDown = 2000;
        /// <summary>
        /// Slice width in screen pixels, rounded and kept at least 1; e.g. a 100 px slice with
        /// ratioW 0.6 gives 60.
        /// </summary>
        public int SingleWidthE { 
            get {
                int e = (int)Math.Round(SingleWidth * Settings.ratioW);
                if (e == 0) e = 1;
                return e;
            }
        }
        private int SingleWidth { get; set; }
        /// <summary>
        /// Uses the full texture height, since strips are laid out horizontally.
        /// </summary>
        public int HeightE
        {
            get
            {
                int e = (int)Math.Round(Image.Height * Settings.ratioH);
                if (e == 0) e = 1;
                return e;
            }
        }
        public int CFrames { get; set; }
        /// <summary>
        /// Milliseconds between frame steps; CTime counts down toward the next step.
        /// </summary>
        private int Time { get; set; }
        private int CTime { get; set; }
        /// <summary>
        /// 1 cycles frames while the key is held, 2 toggles StartFrame and EndFrame on press and
        /// release, 3 toggles once through Change, 4 cycles while the key is up; the first
        /// constructor leaves it at 0.
        /// </summary>
        private int Mode;
        public int StartFrame;
        public int EndFrame;
        
        public Rectangle SRect;

        SoundEffect sound;


        /// <summary>
        /// Static image: one frame covering the whole texture with HasAnimation false, so NextFrame
        /// does nothing.
        /// </summary>
        public Drawable(string name, Texture2D image, SoundEffect s = null)
        {
            Name = name;
            Image = image;
            Time = 0;
            SRect = new Rectangle(0, 0, Image.Width, Image.Height);
            HasAnimation = false;
            NFrames = 1;
            CFrames = 1;
            SingleWidth = Image.Width;
            sound = s;
        }

        /// <summary>
        /// Integer division drops leftover columns; e.g. width 250 with 4 frames gives 62 px
        /// slices.
        /// </summary>
        public Drawable(string name, Texture2D image, int nFrame, Keys k, int time, SoundEffect s = null)
        {
            Time = time;
            Name = name;
            Mode = 1;
            Image = image;
            NFrames = nFrame;
            CFrames = 1;
            SingleWidth = Image.Width / NFrames;
            SRect = new Rectangle(SingleWidth * (CFrames - 1), 0, SingleWidth, Image.Height);
            HasAnimation = true;
            Key = k;
            sound = s;
        }
        //Mode 2 = Pressed Frame
        public Drawable(string name, Texture2D image, int nFrame, Keys k, int time, int mode, int start, int end, SoundEffect s = null)
        {
            Time = time;
            Name = name;
            Mode = mode;
            // 1-based frame numbers that modes 2 and 3 toggle between.
            StartFrame = start;
            EndFrame = end;
            Image = image;
            NFrames = nFrame;
            CFrames = 1;
            SingleWidth = Image.Width / NFrames;
            SRect = new Rectangle(SingleWidth * (CFrames - 1), 0, SingleWidth, Image.Height);
            HasAnimation = true;
            Key = k;
            sound = s;
        }


        /// <summary>
        /// Steps at most once each time CTime runs out; while CTime is positive it only subtracts
        /// the elapsed time. Mode 2 never reloads CTime, so after it first expires every call can
        /// toggle.
        /// </summary>
        public void NextFrame(int elapsedMilliseconds)
        {
            if (HasAnimation)
            {
                if (CTime <= 0)
                {
                    switch (Mode)
                    {
                        case 1://auto
                            // Wraps from the last frame back to 1; with 4 frames the sequence is
                            // 3, 4, 1.
                            if (CFrames >= NFrames)
                                CFrames = 1;
                            else
                                CFrames++;
                            CTime = Time;
                            break;
                        case 2://pressed
                            // Update sets isPressed only after this call while the key is held and
                            // clears it before the release call, so the toggle happens on the
                            // first held frame and again on release, keeping the pressed frame
                            // shown while the key is down.
                            if (!isPressed)
                            {
                                if (CFrames == EndFrame)
                                    CFrames = StartFrame;
                                else
                                    CFrames = EndFrame;
                            }
                            break;

                    }
                    SRect = new Rectangle(SingleWidth * (CFrames - 1), 0, SingleWidth, Image.Height);

                }
                else
                {
                    CTime -= elapsedMilliseconds;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Once Change has run, keyboard handling stops and only the countdown runs.
            if (!changed){
                if (Keyboard.GetState().IsKeyDown(Key))
                {
                    NextFrame(gameTime.ElapsedGameTime.Milliseconds);
                    isPressed = true;
                }
                else
                {
                    // Mode 4 animates on its own timer whenever the key is not held.
                    if (Mode == 4)
                    {
                        if (CTime <= 0)
                        {
                            if (CFrames >= NFrames)
                                CFrames = 1;
                            else
                                CFrames++;
                            CTime = Time;
                        }
                        else
                        {
                            CTime -= gameTime.ElapsedGameTime.Milliseconds;
                        }

                        SRect = new Rectangle(SingleWidth * (CFrames - 1), 0, SingleWidth, Image.Height);
                    }
                    // One extra NextFrame on release lets mode 2 switch back to its resting frame.
                    if (isPressed)
                    {
                        isPressed = false;
                        NextFrame(gameTime.ElapsedGameTime.Milliseconds);
                    }
                    isPressed = false;
                }
            }
            else
            {
                if (CountDown <= 0)
                {
                    //end
                    Container.MiniGame.levelInstance.Stop();
                    ((Game1)Container.MiniGame.Game).lose();
                }
                else
                {
                    CountDown -= gameTime.ElapsedGameTime.Milliseconds;
                }
            }
        }

        /// <summary>
        /// Only mode 3 reacts: it sets changed, plays the sound if audio is on and a sound was
        /// given, and toggles between StartFrame and EndFrame.
        /// </summary>
        public void Change()
        {
            if (Mode == 3)
            {
                changed = true;
                if (Settings.isAudio && sound != null)
                    sound.Play();
                if (CFrames == EndFrame)
                    CFrames = StartFrame;
                else
                    CFrames = EndFrame;
                SRect = new Rectangle(SingleWidth * (CFrames - 1), 0, SingleWidth, Image.Height);
            }
        }

        /// <summary>
        /// Needs Container set through GameObject.AddComponent; the destination uses the
        /// container's screen position and scaled size, while SRect picks the source slice.
        /// </summary>
        public override void Draw()
        {
            Rectangle newRect = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, SingleWidthE, HeightE);
            Game1.spriteBatch.Draw(Image, newRect, SRect, Color.White);
        }
    }


}
