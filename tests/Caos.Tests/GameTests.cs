/*
 * Drives the real game through scripted player input and checks how each screen responds. Each
 * test hands Play.Run a script: an iterator that yields conditions. The harness moves past a yield
 * only on the first frame its condition holds, so the assertions between yields run at exactly
 * that moment. Input reaches the game through xdotool and shows up some frames later, so scripts
 * wait for its effect rather than sleeping. Helpers such as StartRun, Tap, Win and HandOverTo are
 * iterated inside scripts to build longer runs. Settings is static and outlives each game, so
 * tests that change it restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Caos.Tests
{
    /// <summary>What a player does, played on the real game as a player plays it.</summary>
    public class GameTests
    {
        /// <summary>
        /// Frames fixes its end frame when it is called, and the iterator body only runs on the
        /// first MoveNext, so the count starts from the frame on which the script begins.
        /// </summary>
        static IEnumerable<Func<bool>> Wait(Play p, int frames)
        {
            yield return p.Frames(frames);
        }

        [Fact]
        public void Start_OpensTheConfiguredWindowOnTheMenu()
        {
            // Three frames let the game create its window and menu; the 1920x1080 windowed size is
            // what this test expects from the settings file in the working directory.
            Play game = Play.Run(p => Wait(p, 3));
            Assert.Equal(1920, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(1080, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.False(Settings.Fullscreen);
            Assert.True(game.Menu.mainMenu.IsVisible);
        }

        [Fact]
        public void Start_WithoutWidthLine_FallsBackTo800x600Windowed()
        {
            // The game reads Content/ConfigFile/Settings.txt relative to the current directory, so
            // a temporary directory holding a file with no width line is made current before the
            // run.
            string home = Directory.GetCurrentDirectory();
            string dir = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(dir, "Content/ConfigFile"));
            File.WriteAllText(Path.Combine(dir, "Content/ConfigFile/Settings.txt"), "h 1080\nf 1\n");
            Directory.SetCurrentDirectory(dir);
            try
            {
                // The file still has height and fullscreen lines, yet the asserts expect 800x600
                // windowed, so a missing width must discard those lines as well.
                Play game = Play.Run(p => Wait(p, 3));
                Assert.Equal(800, game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(600, game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.False(Settings.Fullscreen);
            }
            finally
            {
                // Restoring the directory in finally keeps later tests from reading the temporary
                // settings file when an assertion fails.
                Directory.SetCurrentDirectory(home);
            }
        }

        [Fact]
        public void MainMenu_ShowsItsButtonsAndLoopsTheIntroMusic()
        {
            SoundEffectInstance music = null;
            // The appended condition reads the menu's private instance field by reflection and
            // holds once the intro music plays; the assignment inside the lambda leaves music set
            // for the checks after the run.
            Play game = Play.Run(p => Wait(p, 5).Append(() => (music = Play.Field<SoundEffectInstance>(p.Menu, "instance")).State == SoundState.Playing));
            Assert.True(game.Menu.mainMenu.IsVisible);
            // The keys are sorted so the comparison does not depend on the dictionary's order.
            Assert.Equal(new[] { "Credits", "Quit", "Start" }, game.Menu.mainMenu.Drawables.Keys.OrderBy(k => k));
            Assert.True(music.IsLooped);
        }

        static IEnumerable<Func<bool>> ToggleAudio(Play p)
        {
            SoundEffectInstance music = null;
            // Waiting for the music to play first means the later Paused state can only come from
            // the click.
            yield return () => (music = Play.Field<SoundEffectInstance>(p.Menu, "instance")).State == SoundState.Playing;
            // The point clicked is the audio icon near the bottom-right corner of the 1920x1080
            // window; Click holds the button until the game has seen it down for three frames.
            yield return p.Click(1864, 1024);
            yield return p.Frames(2);
            // An assertion that fails here throws inside the game's Update; Play catches it, ends
            // the run, and rethrows it with the frame number.
            Assert.False(Settings.isAudio);
            Assert.Equal(SoundState.Paused, music.State);
            yield return p.Click(1864, 1024);
            yield return p.Frames(2);
            Assert.True(Settings.isAudio);
            Assert.Equal(SoundState.Playing, music.State);
        }

        [Fact]
        public void AudioIcon_FlipsTheSettingAndTheMusicOncePerClick()
        {
            try
            {
                Play.Run(ToggleAudio);
            }
            finally
            {
                // isAudio is static, so it is switched back on even when the script fails halfway
                // with audio off.
                Settings.isAudio = true;
            }
        }

        static IEnumerable<Func<bool>> WatchCredits(Play p)
        {
            yield return p.Frames(2);
            // This point is the Credits button; the rectangle is read on the frame the release is
            // seen.
            yield return p.Click(960, 780);
            Rectangle team = Play.Field<Rectangle>(p.Menu, "CredRec");
            Assert.True(p.Menu.creditMenu.IsVisible && !p.Menu.mainMenu.IsVisible);
            Assert.Equal(550, team.Height);
            // The credits block starts below the bottom edge at 1080; the 50-pixel range leaves
            // room for the scrolling that happens while the click is held and released.
            Assert.InRange(team.Y, 1080, 1130);
            // The main menu returns once the scroll ends, and by then the block has passed its own
            // height of 550 above the top edge.
            yield return () => p.Menu.mainMenu.IsVisible;
            Assert.True(Play.Field<Rectangle>(p.Menu, "CredRec").Y <= -550);
            Assert.False(p.Menu.creditMenu.IsVisible);
        }

        [Fact]
        public void Credits_ScrollUpFromBelowAndReturnToTheMenu()
        {
            Play.Run(WatchCredits);
        }

        /// <summary>
        /// Reaches a quit action from the screen named; the last condition never holds, so the run
        /// ends only when the game exits by itself, and Finished stays false.
        /// </summary>
        static IEnumerable<Func<bool>> Quit(Play p, string screen)
        {
            if (screen == "Esc")
            {
                // Escape stays held until Play.Run's finally releases it after the game exits.
                Play.X("keydown Escape");
            }
            else if (screen == "main")
            {
                yield return p.Frames(2);
                yield return p.Click(960, 850);
            }
            else
            {
                // A run is started and then ended straight away by calling win or lose, so the end
                // screen shows without a stage being played.
                foreach (Func<bool> step in p.StartRun()) yield return step;
                if (screen == "win")
                    p.win();
                else
                    p.lose();
                // The button clicked here is the end screen's quit button.
                yield return p.Click(1360, 620);
            }
            yield return () => false;
        }

        [Theory]
        [InlineData("main")]
        [InlineData("win")]
        [InlineData("lose")]
        [InlineData("Esc")]
        public void Quit_EndsTheProgram(string screen)
        {
            Play game = Play.Run(p => Quit(p, screen));
            // Run has already checked that the game did not time out, so a false Finished means
            // the game closed before its script ran out.
            Assert.False(game.Finished);
        }

        static IEnumerable<Func<bool>> StartFromTheStory(Play p)
        {
            yield return p.Frames(2);
            // The Start button; the click leads to the story screen, marked by the menu's private
            // preGame flag.
            yield return p.Click(960, 660);
            Assert.True(Play.Field<bool>(p.Menu, "preGame"));
            Assert.False(p.Menu.mainMenu.IsVisible);
            // Ten frames with no input and still no main stage show that the story screen waits
            // for player one.
            yield return p.Frames(10);
            Assert.Null(p.Main);
            Play.X("keydown a");
            // The key stays down until the main stage appears, because the frame on which the
            // story screen reads it is not known.
            yield return () => p.Main != null;
            Play.X("keyup a");
            // Once the run starts the menu component is removed, and four MiniGame components are
            // present, the main stage among them.
            Assert.DoesNotContain(p.Menu, p.Components);
            Assert.Equal(4, p.Components.OfType<MiniGame>().Count());
        }

        [Fact]
        public void StoryScreen_WaitsForPlayerOneToStartTheRun()
        {
            Play.Run(StartFromTheStory);
        }

        static IEnumerable<Func<bool>> JumpOnce(Play p)
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            // KeepMain stops a hand-over to a short stage from taking the llama away mid-jump.
            p.KeepMain = true;
            GameObject llama = Play.Named(p.Main, "P1").Single();
            // Sixty frames let the llama settle; the resting Y is 1080 - 100 - 150 = 830.
            yield return p.Frames(60);
            float ground = llama.NewPosition.Y, top = ground;
            Assert.Equal(1080 - 100 - 150, ground);
            Play.X("keydown a");
            // The key is held only until the llama starts rising, so the jump is a single tap.
            yield return () => llama.NewPosition.Y < ground;
            Play.X("keyup a");
            // top records the lowest Y seen on any frame; the wait ends when the llama has risen
            // and is back at exactly the ground Y.
            yield return () => (top = Math.Min(top, llama.NewPosition.Y)) < ground && llama.NewPosition.Y == ground;
            // Player two's ray runs from 615 to 645.
            Assert.True(top < 645, "top " + top);
            // The hitbox must follow the llama back to the spot it took off from.
            Assert.Equal(llama.CollisionRectangle.Y, (int)ground);
        }

        [Fact]
        public void MainStage_LlamaJumpsUpToTheRayAndLandsWhereItTookOff()
        {
            Play.Run(JumpOnce);
        }

        static IEnumerable<Func<bool>> Obstacles(Play p)
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            p.KeepMain = true;
            yield return () => Play.Named(p.Main, "Box").Count == 1;
            GameObject first = Play.Named(p.Main, "Box").Single();
            // The first box appears within the last 20 pixels before the right edge at 1920.
            Assert.InRange(first.NewPosition.X, 1900, 1920);
            float x = first.NewPosition.X;
            int spawn = p.Frame;
            yield return p.Frames(10);
            // After ten frames the box is 48 pixels further left, 4.8 per frame, compared to one
            // decimal place.
            Assert.Equal(x - 48, first.NewPosition.X, 1);
            yield return () => Play.Named(p.Main, "Box").Count == 2;
            // With about 16 ms per frame, 4950 to 5050 ms means the second box comes 310 to 315
            // frames after the first, about five seconds.
            Assert.InRange((p.Frame - spawn) * 16, 4950, 5050);
        }

        [Fact]
        public void MainStage_SpawnsAnObstacleAtTheRightEdgeEveryFiveSeconds()
        {
            Play.Run(Obstacles);
        }

        static IEnumerable<Func<bool>> ShootTallObstacle(Play p)
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            p.KeepMain = true;
            // The tall obstacle is told from the others only by its 400-pixel hitbox height.
            Func<GameObject> tall = () => Play.Named(p.Main, "Box").FirstOrDefault(o => o.CollisionRectangle.Height == 400);
            GameObject target = null;
            // The wait lasts until a tall box exists and has moved left of x 1500; only then is
            // the ray fired.
            yield return () => (target = tall()) != null && target.NewPosition.X < 1500;
            Play.X("keydown l");
            yield return () => !p.Main.GameObjects.Contains(target);
            Play.X("keyup l");
            yield return p.Frames(5);
            // The main stage is still active and the ray is gone five frames after the key is
            // released, so the shot cost the player nothing.
            Assert.True(p.Main.Active);
            Assert.Empty(Play.Named(p.Main, "RayShoot"));
        }

        [Fact]
        public void MainStage_RayRemovesATallObstacle()
        {
            // The limit is raised to 120 seconds because a tall box may only come after several
            // spawns five seconds apart.
            Play.Run(ShootTallObstacle, 120);
        }

        static IEnumerable<Func<bool>> JumpIntoRay(Play p)
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            p.KeepMain = true;
            MainGame main = p.Main;
            yield return p.Frames(60);
            Play.X("keydown l");
            // The ray is held until it has grown wider than 300 pixels, so the llama jumps into
            // it.
            yield return () => Play.Named(p.Main, "RayShoot").Any(r => r.CollisionRectangle.Width > 300);
            Play.X("keydown a");
            yield return () => p.Menu.loseMenu.IsVisible;
            Play.X("keyup a keyup l");
            // main was captured before the loss because the lose screen removes the main stage
            // from Components.
            Assert.Equal(SoundState.Stopped, main.levelInstance.State);
            // The reset key does nothing while the menu shows.
            foreach (Func<bool> step in p.Tap("p")) yield return step;
            Assert.True(p.Menu.loseMenu.IsVisible);
            // Only the menu remains as a component while the lose screen shows.
            Assert.Equal(new IGameComponent[] { p.Menu }, p.Components);
            // This point is the replay button on the end screen.
            yield return p.Click(350, 620);
            yield return p.Frames(2);
            Assert.True(p.Menu.mainMenu.IsVisible && !p.Menu.loseMenu.IsVisible);
        }

        [Fact]
        public void Lose_JumpIntoHeldRay_ShowsLoseScreen_AndReplayReturnsToMenu()
        {
            Play.Run(JumpIntoRay);
        }

        static IEnumerable<Func<bool>> PlayStage<T>(Play p, bool win) where T : MiniGame
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            // HandOverTo keeps switching stages off until a stage of type T has control, so each
            // stage type can be tested on its own.
            yield return p.HandOverTo<T>();
            MiniGame stage = p.Short();
            // Each enemy is hit where it is drawn: one frame of its strip.
            Assert.All(Play.Named(stage, "Verruca"), e => Assert.Equal(150, e.CollisionRectangle.Width));
            if (win)
            {
                // Win plays the stage through to the end using moves that depend on its type.
                foreach (Func<bool> step in p.Win(stage)) yield return step;
                // The main stage resumes, or, after the last stage, the win screen shows.
                yield return () => p.Main == null || p.Main.Active;
                Assert.False(p.Menu.loseMenu.IsVisible);
                yield break;
            }
            // Input sent before the intro has finished would not count toward losing.
            yield return () => stage.showedIntro;
            if (stage is LanciaFormichieri)
            {
                // Two quick throws knock each other out.
                foreach (Func<bool> step in p.Tap("a").Concat(p.Tap("a"))) yield return step;
            }
            else if (stage is MiniGameBattle)
            {
                // Six taps of l spend the battle stage's shots without clearing it.
                for (int i = 0; i < 6; i++)
                    foreach (Func<bool> step in p.Tap("l")) yield return step;
            }
            else
            {
                // Holding a until the lose screen shows lets the Chase stage end in a loss.
                Play.X("keydown a");
            }
            yield return () => p.Menu.loseMenu.IsVisible;
            Play.X("keyup a");
            // The lost stage has been removed from the components.
            Assert.DoesNotContain(stage, p.Components);
        }

        [Fact]
        public void LanciaFormichieri_HittingTheTargetResumesTheMainStage()
        {
            Play.Run(p => PlayStage<LanciaFormichieri>(p, true));
        }

        [Fact]
        public void LanciaFormichieri_UsingUpTheShotsLoses()
        {
            Play.Run(p => PlayStage<LanciaFormichieri>(p, false));
        }

        [Fact]
        public void MiniGameBattle_RemovingTheFourEnemiesResumesTheMainStage()
        {
            Play.Run(p => PlayStage<MiniGameBattle>(p, true));
        }

        [Fact]
        public void MiniGameBattle_UsingUpTheShotsLoses()
        {
            Play.Run(p => PlayStage<MiniGameBattle>(p, false));
        }

        [Fact]
        public void Chase_ReachingTheRightEdgeResumesTheMainStage()
        {
            Play.Run(p => PlayStage<Chase>(p, true));
        }

        static IEnumerable<Func<bool>> CaughtThenAgain(Play p)
        {
            foreach (Func<bool> step in PlayStage<Chase>(p, false)) yield return step;
            // Replay from the lose screen, then a new run forced into Chase to check it can be
            // played again.
            yield return p.Click(350, 620);
            foreach (Func<bool> step in p.StartRun()) yield return step;
            yield return p.HandOverTo<Chase>();
            Chase stage = (Chase)p.Short();
            yield return () => stage.showedIntro;
            // Thirty frames after the intro the stage is still active and no loss is shown, so the
            // new Chase started fresh.
            yield return p.Frames(30);
            Assert.True(stage.Active);
            Assert.False(p.Menu.loseMenu.IsVisible);
        }

        [Fact]
        public void Chase_BeingCaughtLoses_AndTheNextRunPlaysChaseAgain()
        {
            Play.Run(CaughtThenAgain);
        }

        static IEnumerable<Func<bool>> WholeRun(Play p)
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            // main is kept because the main stage is gone from Components once the win screen
            // shows.
            MainGame main = p.Main;
            for (int i = 0; i < 3; i++)
            {
                // Each pass waits for the next short stage to take control, then wins it; three
                // wins end the run.
                yield return () => p.Short() != null;
                foreach (Func<bool> step in p.Win(p.Short())) yield return step;
            }
            yield return () => p.Menu.winMenu.IsVisible;
            yield return p.Frames(3);
            // winInstance is the menu's private win music, read by reflection.
            Assert.Equal(SoundState.Playing, Play.Field<SoundEffectInstance>(p.Menu, "winInstance").State);
            Assert.Equal(SoundState.Stopped, main.levelInstance.State);
            yield return p.Click(350, 620);
            yield return p.Frames(2);
            Assert.True(p.Menu.mainMenu.IsVisible && !p.Menu.winMenu.IsVisible);
        }

        [Fact]
        public void Win_ARunThroughAllThreeStagesEndsOnTheWinScreen_AndReplayReturnsToMenu()
        {
            // A limit of 300 seconds covers the main stage's running time between the three short
            // stages.
            Play.Run(WholeRun, 300);
        }

        static IEnumerable<Func<bool>> ResetKey(Play p)
        {
            foreach (Func<bool> step in p.StartRun()) yield return step;
            // The first pass resets during the main stage; the second first forces a hand-over to
            // any short stage and resets from there.
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                    yield return p.HandOverTo<MiniGame>();
                MainGame old = p.Main;
                // With no short stage in control, the main stage's own music is the one checked.
                MiniGame stage = p.Short() ?? old;
                // Waiting until the music runs means that a Stopped state afterwards can only come
                // from the reset.
                yield return () => stage.levelInstance.State != SoundState.Stopped;
                foreach (Func<bool> step in p.Tap("p")) yield return step;
                MainGame fresh = p.Main;
                Assert.NotSame(old, fresh);
                // The music of what was thrown away has stopped.
                Assert.Equal(SoundState.Stopped, old.levelInstance.State);
                Assert.Equal(SoundState.Stopped, stage.levelInstance.State);
                yield return p.Frames(3);
                // The fresh main stage has played: it spawned its first obstacle, and it still has
                // control or has handed it over.
                Assert.Single(Play.Named(fresh, "Box"));
                Assert.True(fresh.Active || p.Short() != null);
            }
        }

        [Fact]
        public void ResetKey_DuringMainOrShortStage_GivesAFreshMainStageThatPlaysOn()
        {
            Play.Run(ResetKey);
        }
    }
}
