/*
 * Moves its container along a sine wave: X advances at a constant scaled speed and Y is recomputed
 * from the new X around a fixed start height. In vertical mode the object instead rises in a
 * straight line. The collision box follows the position, and the object is removed from its
 * MiniGame once its box reaches the right screen edge.
 */
using System;
using Microsoft.Xna.Framework;

//Classe que cria o movimento sinusoidal do componente
namespace Caos
{
    class MovementSin : Component
    {
        protected float speed;
        protected float waveHeight;

        protected float frequency;
        protected Vector2 offset;
        protected Vector2 startPos;
        bool IsVertical;

        /// <summary>
        /// startPos is in screen pixels, because SinShoot passes an already scaled position;
        /// WaveHeight is in unscaled pixels.
        /// </summary>
        public MovementSin(float s, Vector2 StartPos, float Frequency, float WaveHeight)
        {
            speed = s * Settings.ratioW;
            frequency = Frequency;
            waveHeight = WaveHeight;
            startPos = StartPos;
        }
        public MovementSin(float s, Vector2 StartPos, float Frequency, float WaveHeight, Vector2 Offset)
        {
            speed = s * Settings.ratioW;
            frequency = Frequency;
            waveHeight = WaveHeight;
            offset = Offset;
            startPos = StartPos;
        }
        /// <summary>
        /// Vertical-only constructor; it leaves the wave fields at zero.
        /// </summary>
        public MovementSin(float s, bool b)
        {
            speed = s * Settings.ratioW;
            IsVertical = b;
        }

        public override void Update(GameTime gameTime)
        {
            Container.OldPosition = Container.NewPosition;

            if (!IsVertical)
            {
                float newX = Container.NewPosition.X + speed * gameTime.ElapsedGameTime.Milliseconds;
                // Dividing the phase by ratioW makes the wave depend on unscaled X, so its shape
                // is the same at any resolution; e.g. frequency 0.01 repeats every 100 unscaled
                // pixels. offset.Y is added without scaling.
                float newY = startPos.Y - waveHeight * Settings.ratioH * (float)Math.Sin((newX + offset.X) * ((2 * Math.PI) * frequency) / Settings.ratioW) + offset.Y;
                Container.NewPosition = new Vector2(newX, newY);
            }
            else
            {
                Container.NewPosition = new Vector2(Container.NewPosition.X, Container.NewPosition.Y - speed * gameTime.ElapsedGameTime.Milliseconds);
            }
            Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, Container.CollisionRectangle.Width, Container.CollisionRectangle.Height);

            if (Container.CollisionRectangle.X >= Settings.Width)
            {
                Container.MiniGame.GameObjects.Remove(Container);
            }
        }

        public override void Draw()
        {

        }
    }
}
