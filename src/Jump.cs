/*
 * Makes its container jump once per key press and land back at the height it took off from,
 * playing the sound instance at takeoff.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class Jump : Component
    {
        Keys jumpKey;
        bool isJumping;
        SoundEffectInstance instance;

        float oldY;
        /// <summary>
        /// v0 and currv0 are pixels per frame, not per millisecond, and are not scaled by the
        /// Settings ratios.
        /// </summary>
        float v0;
        float currv0;
        float gravity;
        float time;

        public Jump(Keys key, float vZ, float g, SoundEffectInstance i)
        {
            jumpKey = key;
            v0 = vZ;
            gravity = g;
            instance = i;
        }
        public override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(jumpKey) && isJumping == false)
            {
                instance.Play();
                isJumping = true;
                oldY = Container.NewPosition.Y;
                time = 0;
                currv0 = v0;
            }
            if (isJumping)
            {
                // time accumulates seconds since takeoff, and currv0 changes by 0.5 * gravity *
                // time² each frame, so a negative gravity shrinks the upward step and then
                // reverses it.
                time += gameTime.ElapsedGameTime.Milliseconds / 1000f;
                currv0 += 0.5f * gravity * time * time;
                Container.NewPosition.Y -= currv0;
                Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, Container.CollisionRectangle.Width, Container.CollisionRectangle.Height);
                // Screen Y grows downward, so reaching or passing oldY means landing; snapping to
                // oldY removes the overshoot.
                if (oldY <= Container.NewPosition.Y)
                {
                    Container.NewPosition.Y = oldY;
                    isJumping = false;
                    Container.CollisionRectangle = new Rectangle((int)Container.NewPosition.X, (int)Container.NewPosition.Y, Container.CollisionRectangle.Width, Container.CollisionRectangle.Height);
                }
            }
        }


        public override void Draw()
        {

        }
    }
}
