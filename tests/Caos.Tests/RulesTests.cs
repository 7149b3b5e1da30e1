/*
 * Checks the building blocks of play: reading values from a config file, scaling design
 * coordinates to the screen, Drawable's frame modes, and how ImageRevealer grows a ray. Tests that
 * need a graphics device run their body as a Play script with no conditions. The whole body then
 * runs on the first frame, and any failed assertion is rethrown after the game exits. Static
 * scaling ratios are saved and restored around each change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Caos.Tests
{
    /// <summary>The rules that play rests on.</summary>
    public class RulesTests
    {
        [Fact]
        public void FileReader_ReadsTheValueOfAKey_AndMinusOneForAMissingKey()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "s 12\nv -0.3\n");
            // FileReader takes its path relative to Content, so the temporary file's absolute path
            // is converted to that form.
            FileReader reader = new FileReader(Path.GetRelativePath("Content", file));
            Assert.Equal(12, reader.getValueInt('s'));
            Assert.Equal(-0.3f, reader.getValueFloat('v'));
            // A key that is not in the file reads as -1 from both getters.
            Assert.Equal(-1, reader.getValueInt('x'));
            Assert.Equal(-1f, reader.getValueFloat('x'));
        }

        [Fact]
        public void GameObject_ScalesDesignCoordinates_AndKeepsItsHitboxAtLeastOnePixel()
        {
            float ratioW = Settings.ratioW, ratioH = Settings.ratioH;
            Settings.ratioW = 0.5f;
            Settings.ratioH = 0.25f;
            try
            {
                // Position (100,200) scaled by 0.5 and 0.25 gives (50,50); the rectangle's X and Y
                // are ignored, its width 40 becomes 20, and its height 2 becomes 0.5, which is
                // raised to 1.
                GameObject scaled = new GameObject(new Vector2(100, 200), 0, new Rectangle(7, 9, 40, 2));
                Assert.Equal(new Vector2(50, 50), scaled.NewPosition);
                Assert.Equal(new Rectangle(50, 50, 20, 1), scaled.CollisionRectangle);
                // Even an empty rectangle gives a 1x1 hitbox.
                Assert.Equal(new Rectangle(0, 0, 1, 1), new GameObject(Vector2.Zero, 0, Rectangle.Empty).CollisionRectangle);
            }
            finally
            {
                Settings.ratioW = ratioW;
                Settings.ratioH = ratioH;
            }
        }

        static IEnumerable<Func<bool>> FrameModes(Play p)
        {
            // A 30x10 strip split into three frames makes each frame a 10-pixel-wide slice.
            Texture2D strip = new Texture2D(p.GraphicsDevice, 30, 10);
            // Mode 1 moves on a frame each time its countdown runs out, and wraps to the first.
            Drawable cycling = new Drawable("a", strip, 3, Keys.A, 100);
            int[] seen = new int[6];
            for (int i = 0; i < 6; i++)
            {
                cycling.NextFrame(60);
                seen[i] = cycling.CFrames;
            }
            // At 60 per call against the 100 countdown, each frame lasts three calls.
            Assert.Equal(new[] { 2, 2, 2, 3, 3, 3 }, seen);
            cycling.NextFrame(60);
            cycling.NextFrame(60);
            cycling.NextFrame(60);
            // Three more calls wrap from frame 3 back to frame 1, whose source is the first slice.
            Assert.Equal(1, cycling.CFrames);
            Assert.Equal(new Rectangle(0, 0, 10, 10), cycling.SRect);
            // Mode 2 flips between its start and end frames; Change leaves it alone.
            Drawable pressed = new Drawable("b", strip, 3, Keys.A, 100, 2, 1, 3);
            pressed.NextFrame(16);
            // One call moves this mode to its end frame 3, the slice starting at x 20.
            Assert.Equal(new Rectangle(20, 0, 10, 10), pressed.SRect);
            pressed.NextFrame(16);
            pressed.Change();
            Assert.Equal(1, pressed.CFrames);
            Assert.False(pressed.changed);
            // Mode 3 flips once through Change and starts its countdown.
            Drawable once = new Drawable("c", strip, 3, Keys.A, 100, 3, 1, 2);
            once.Change();
            Assert.Equal(2, once.CFrames);
            Assert.True(once.changed);
            yield break;
        }

        [Fact]
        public void Drawable_FrameModes()
        {
            Play.Run(FrameModes);
        }

        static IEnumerable<Func<bool>> RayReveal(Play p)
        {
            float ratioW = Settings.ratioW;
            Settings.ratioW = 0.5f;
            try
            {
                // The 100-pixel texture is 50 pixels wide once scaled by the 0.5 ratio.
                Drawable ray = new Drawable("RayShoot", new Texture2D(p.GraphicsDevice, 100, 10));
                GameObject shot = new GameObject(Vector2.Zero, 0, Rectangle.Empty);
                shot.AddComponent(ray);
                ImageRevealer revealer = new ImageRevealer(ray, 1);
                shot.AddComponent(revealer);
                // Each update passes a 20 ms frame to the revealer.
                GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(20));
                for (int i = 0; i < 4; i++)
                    revealer.Update(frame);
                // After four updates the shot's hitbox has reached the full scaled width of 50.
                Assert.Equal(50, shot.CollisionRectangle.Width);
                // Grown to its full scaled width of 50 px, the ray shows the whole texture.
                revealer.Update(frame);
                Assert.Equal(new Rectangle(0, 0, 100, 10), ray.SRect);
            }
            finally
            {
                Settings.ratioW = ratioW;
            }
            yield break;
        }

        [Fact]
        public void ImageRevealer_RevealsTheTextureInProportionOnAScaledScreen()
        {
            Play.Run(RayReveal);
        }
    }
}
