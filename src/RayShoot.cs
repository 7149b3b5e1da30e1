/*
 * Holds a beam out from its container while the shoot key is down. A press spawns a GameObject at
 * the container's right edge and vertical middle with a Drawable, an ImageRevealer that widens it
 * at moveSpeed pixels per millisecond, and a Projectile. Releasing the key removes that same
 * object from the MiniGame, since newG keeps it between the press and release frames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Caos
{
    class RayShoot : Component
    {
        Keys shootKey;
        int nParentSingleWidth;
        int nParentHeight;
        float moveSpeed;
        bool wasPressed;
        GameObject newG;

        public RayShoot(Keys shootKey, int nParentSingleWidth, int nParentHeight, float moveSpeed)
        {
            this.shootKey = shootKey;
            this.nParentSingleWidth = nParentSingleWidth;
            this.nParentHeight = nParentHeight;
            // Scaled by ratioW up front because ImageRevealer uses it directly as screen pixels
            // per millisecond.
            this.moveSpeed = moveSpeed * Settings.ratioW;
            this.wasPressed = false;
        }
        public override void Update(GameTime gameTime)
        {
            KeyboardState keyboard = Keyboard.GetState();
            if (keyboard.IsKeyDown(shootKey) && !wasPressed)
            {

                wasPressed = true;
                //create new game obj
                //Projectile used
                Texture2D projectile = Container.MiniGame.DefaultPrjTxt;
                //Calculate Position
                Vector2 newPosition = Container.NewPosition + new Vector2(nParentSingleWidth, (float)nParentHeight / 2);
                newPosition.X = newPosition.X / Settings.ratioW;
                newPosition.Y = newPosition.Y / Settings.ratioH;
                newPosition.Y = newPosition.Y - projectile.Height / 2f;
                int eWidth = (int)(projectile.Width * Settings.ratioW);
                int eHeight = (int)(projectile.Height * Settings.ratioH);
                if (eWidth == 0) eWidth = 1;
                if (eHeight == 0) eHeight = 1;
                // Criar o objeto
                newG = new GameObject(newPosition, 0, new Rectangle((int)newPosition.X, (int)newPosition.Y, eWidth, eHeight));
                Drawable d = new Drawable("RayShoot", projectile);
                newG.AddComponent(d);
                // ImageRevealer must receive this same Drawable so that it widens the slice being
                // drawn.
                newG.AddComponent(new ImageRevealer(d, moveSpeed));
                newG.AddComponent(new Projectile(-2));
                //Adicionar ao jogo
                Container.MiniGame.AddGameObject(newG);

            }
            else if (Keyboard.GetState().IsKeyUp(shootKey) && wasPressed)
            {
                wasPressed = false;
                // List.Remove returns false without error if the beam was already removed by a
                // hit.
                Container.MiniGame.GameObjects.Remove(newG);
            }

        }

        public override void Draw()
        {
            
        }
    }
}
