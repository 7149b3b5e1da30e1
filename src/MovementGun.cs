using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    /// <summary>
    /// While held, moves the object up and down between s0 - range and s0 + range at v0 px per ms.
    /// </summary>
    class MovementGun : Component
    {
        Keys moveKey;
        bool directionDown;
        float s0;   //posição y inicial do gun
        float v0;
        float range;
        float time;


        public MovementGun(Keys key, float vZ, float sZ, float movRange, bool startDirectionDown)
        {
            moveKey = key;
            v0 = vZ * Settings.ratioH;
            s0 = sZ;
            directionDown = startDirectionDown;
            range = movRange;
        }

        //gere o movimento single frame do gun
        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();

            if (keyboard.IsKeyDown(moveKey))
            {
                time = gameTime.ElapsedGameTime.Milliseconds;
                if (directionDown)
                {
                    Container.NewPosition.Y += time * v0;
                    //bottom boundary flag
                    if (Container.NewPosition.Y > s0 + range)
                    {
                        directionDown = false;
                    }
                }
                else
                {
                    Container.NewPosition.Y -= time * v0;
                    //upper boundary flag
                    if (Container.NewPosition.Y < s0 - range)
                    {
                        directionDown = true;
                    }

                }
            }
            //reset direction flag
            else if (Keyboard.GetState().IsKeyUp(moveKey))
            {
                // Direction flips on every frame the key is up.
                if (directionDown)
                    directionDown = false;
                else
                    directionDown = true;

            }
        }

        public override void Draw()
        {

        }
    }
}
