/*
 * Test harness: the real Game1 run on the test thread. Each frame its script may give input as a
 * player does, through xdotool against the Xvfb display, and then waits for a condition.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Caos.Tests
{
    class Play : Game1
    {
        /// <summary>
        /// Every game stays referenced: a finalized game disposes itself, and the next game
        /// crashes.
        /// </summary>
        static readonly List<Play> played = new List<Play>();
        readonly IEnumerator<Func<bool>> script;
        readonly int limit;
        Func<bool> waiting = () => true;
        Exception failure;
        int step;
        public int Frame;
        public bool TimedOut, Finished;
        /// <summary>
        /// Keeps control on the main stage: it is switched back on after it hands over, and a
        /// short stage that took over is taken as finished.
        /// </summary>
        public bool KeepMain;
        public GestoreMenu Menu;

        Play(Func<Play, IEnumerable<Func<bool>>> script, int limit)
        {
            this.script = script(this).GetEnumerator();
            this.limit = limit;
        }

        public static Play Run(Func<Play, IEnumerable<Func<bool>>> script, int seconds = 60)
        {
            X("mousemove 960 540");
            Play game = new Play(script, seconds * 60);
            played.Add(game);
            try
            {
                game.Run();
            }
            finally
            {
                X("keyup a keyup l keyup p keyup Escape mouseup 1");
            }
            if (game.failure != null)
                throw new Exception("frame " + game.Frame, game.failure);
            Assert.False(game.TimedOut, "timed out at step " + game.step + " on " + (game.Short() ?? game.Main)?.GetType().Name
                + ", keys down: " + string.Join(" ", Keyboard.GetState().GetPressedKeys()) + ", mouse " + Mouse.GetState());
            return game;
        }

        protected override void Update(GameTime gameTime)
        {
            try
            {
                if (Menu == null)
                    Menu = Components.OfType<GestoreMenu>().First();
                if (KeepMain && Main != null && !Main.Active)
                {
                    if (Short() != null)
                        Short().Active = false;
                    Main.Active = true;
                }
                if (++Frame > limit)
                {
                    TimedOut = true;
                    Exit();
                }
                else if (!Finished && waiting())
                {
                    step++;
                    if (script.MoveNext())
                        waiting = script.Current;
                    else
                    {
                        Finished = true;
                        Exit();
                    }
                }
            }
            catch (Exception e)
            {
                failure = e;
                Finished = true;
                Exit();
            }
            base.Update(gameTime);
        }

        public static void X(string args)
        {
            Process.Start("xdotool", args).WaitForExit();
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public Func<bool> Frames(int n)
        {
            int end = Frame + n;
            return () => Frame >= end;
        }

        /// <summary>
        /// Presses the left button over a point and lets it go once the game has seen it down for
        /// a few frames.
        /// </summary>
        public Func<bool> Click(int x, int y)
        {
            X("mousemove " + x + " " + y + " mousedown 1");
            int seen = 0;
            return () =>
            {
                if (Mouse.GetState().LeftButton == ButtonState.Pressed && ++seen == 3)
                    X("mouseup 1");
                return seen >= 3 && Mouse.GetState().LeftButton == ButtonState.Released;
            };
        }

        /// <summary>Holds a key until the game has seen it down for a few frames.</summary>
        public IEnumerable<Func<bool>> Tap(string key)
        {
            Keys k = Enum.Parse<Keys>(key, true);
            int seen = 0;
            X("keydown " + key);
            yield return () => Keyboard.GetState().IsKeyDown(k) && ++seen == 3;
            X("keyup " + key);
            yield return () => Keyboard.GetState().IsKeyUp(k);
        }

        public MainGame Main
        {
            get { return Components.OfType<MainGame>().FirstOrDefault(); }
        }

        /// <summary>The short stage that has control, if any.</summary>
        public MiniGame Short()
        {
            return Components.OfType<MiniGame>().FirstOrDefault(m => m.Active && !(m is MainGame));
        }

        public static List<GameObject> Named(MiniGame stage, string name)
        {
            return stage.GameObjects.Where(o => ((Drawable)o.mComponents[0]).Name == name).ToList();
        }

        /// <summary>Start on the main menu, then player one's key on the story screen.</summary>
        public IEnumerable<Func<bool>> StartRun()
        {
            yield return Frames(2);
            yield return Click(960, 660);
            X("keydown a");
            // The main stage may hand over on its first frame already.
            yield return () => Main != null;
            X("keyup a");
        }

        /// <summary>
        /// Hands control over through Game1's own flow: the main stage switches itself off, and a
        /// short stage that is not the one wanted is taken as finished.
        /// </summary>
        public Func<bool> HandOverTo<T>() where T : MiniGame
        {
            return () =>
            {
                MiniGame stage = Short();
                if (stage is T)
                    return true;
                if (stage != null)
                    stage.Active = false;
                else if (Main.Active)
                    Main.Active = false;
                return false;
            };
        }

        /// <summary>Plays the short stage that has control until it is won.</summary>
        public IEnumerable<Func<bool>> Win(MiniGame stage)
        {
            yield return () => stage.showedIntro;
            if (stage is LanciaFormichieri)
            {
                // The first throw hits while the last one allowed is still in flight.
                foreach (Func<bool> step in Tap("a")) yield return step;
                yield return Frames(12);
                foreach (Func<bool> step in Tap("a")) yield return step;
            }
            else if (stage is MiniGameBattle)
            {
                GameObject gun = Named(stage, "P1").Single();
                // Two shots clear the top row and two miss; the last two allowed clear the bottom row.
                for (int i = 0; i < 4; i++)
                    foreach (Func<bool> step in Tap("l")) yield return step;
                X("keydown a");
                yield return () => gun.NewPosition.Y > 320 && gun.NewPosition.Y < 380;
                X("keyup a");
                foreach (Func<bool> step in Tap("l").Concat(Tap("l"))) yield return step;
            }
            else
            {
                GameObject king = Named(stage, "P1").Single();
                X("keydown l");
                yield return () => king.NewPosition.Y <= 0;
                X("keyup l");
                X("keydown a");
            }
            yield return () => !stage.Active;
            X("keyup a");
        }
    }
}
