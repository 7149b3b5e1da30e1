/*
 * Moves its container like MovementAuto at inertiaSpeed while the move key is held, and keeps it
 * coasting with decaying speed after release.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class MovementManual : MovementAuto
    {

        public Keys moveKey;
        float inertiaSpeed;
        float dec;
        /// <summary>
        /// Base speed starts at 0, so nothing moves until the key is first pressed.
        /// </summary>
        public MovementManual(Keys keys, float speed, float d) : base(0)
        {
            moveKey = keys;
            inertiaSpeed = speed * Settings.ratioW;
            dec = d;
        }

        public MovementManual(Keys keys, float speed, float d, bool vertical) : base(0, vertical)
        {
            moveKey = keys;
            inertiaSpeed = speed * Settings.ratioW;
            dec = d;
        }

        public override void Update(GameTime gameTime)
        {
            if (Keyboard.GetState().IsKeyDown(moveKey))
            {
                speed = inertiaSpeed;

                base.Update(gameTime);
            }
            else
            {
                // For positive speed, dec is subtracted once per frame, not per millisecond, and
                // one move is made with the reduced value; e.g. 0.3 with dec 0.1 moves at 0.2,
                // then at 0.1.
                if (inertiaSpeed > 0 && speed > 0)
                {
                    speed -= dec;
                    base.Update(gameTime);
                }

                // For negative speed, dec scaled by elapsed ms is added until speed reaches 0 or
                // above.
                if (inertiaSpeed < 0 && -speed > 0)
                {
                    speed += dec * gameTime.ElapsedGameTime.Milliseconds;
                    base.Update(gameTime);
                }
            }
        }

        public override void Draw()
        {

        }
    }
}
