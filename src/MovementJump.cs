/*
 * Moves its container along a ballistic path: each frame gravity is added to velocity once, and
 * position advances by velocity times elapsed milliseconds. A kick key pressed while the object is
 * in a height band starts sliding, after which it bounces off a floor line at two thirds of the
 * screen height. The object removes itself from its MiniGame when it stops moving or falls below
 * the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class MovementJump : Component
    {
        protected float bounce = -0.6f;
        protected float friction = 0.8f;

        protected Vector2 velocity;
        protected Vector2 gravity;

        protected bool enableSlide = false;

        public Keys kickKey;
        public MovementJump(Keys keys, Vector2 StartVel, Vector2 Gravity)
        {
            // Both vectors are scaled by ratioH only, including their horizontal parts.
            velocity = StartVel * Settings.ratioH;
            gravity = Gravity * Settings.ratioH;
            kickKey = keys;
        }

        public override void Update(GameTime gameTime)
        {
            Container.OldPosition = Container.NewPosition;

            velocity += gravity;
            Container.NewPosition += velocity * gameTime.ElapsedGameTime.Milliseconds;
            Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, Container.CollisionRectangle.Width, Container.CollisionRectangle.Height);
            if (Container.NewPosition.Y > Settings.Height - (Settings.Height / 3) && enableSlide)
            {
                Container.NewPosition.Y = Settings.Height - (Settings.Height / 3);
                // Each floor hit reverses vertical velocity and scales it by 0.6, and multiplies
                // horizontal velocity by friction, which the kick has set to 0.9999.
                velocity.Y = velocity.Y * bounce;
                velocity.X = velocity.X * friction;
            }

            // Kick band: with Height 720, Y must lie between about 408 and 455.
            if (Keyboard.GetState().IsKeyDown(kickKey) && Container.NewPosition.Y > Settings.Height - (Settings.Height / 2.307f) && Container.NewPosition.Y < Settings.Height - (Settings.Height / 2.72f))
            {
                enableSlide = true;
                velocity.Y = 0.1f;
                velocity.X = 1.0f;
                friction = 0.9999f;
            }

            Vector2 dif = Container.OldPosition - Container.NewPosition;
            // Movement under 0.01 px on both axes counts as stopped and removes the object.
            if (dif.X <= 0.01f && dif.X >= -0.01f && dif.Y <= 0.01f && dif.Y >= -0.01f)
            {
                Container.MiniGame.GameObjects.Remove(Container);
            }
            if (Container.CollisionRectangle.Y >= Settings.Height)
            {
                Container.MiniGame.GameObjects.Remove(Container);
            }
        }

        public override void Draw()
        {

        }
    }
}
