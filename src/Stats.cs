/*
 * Holds combat values read once from the given config file: damage under 'd', accuracy under 'a'
 * and maximum health under 'h'. Health starts full, and Update and Draw do nothing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Caos
{
    class Stats : Component
    {
        private FileReader reader;
        public int MaxHealth;
        public int Health;
        public float BaseDamage;
        public float Accuracy;

        public Stats(String file)
        {
            reader = new FileReader(file);
            BaseDamage = reader.getValueFloat('d');
            Accuracy = reader.getValueFloat('a');
            MaxHealth = reader.getValueInt('h');
            Health = MaxHealth;
        }

        public override void Update(GameTime gameTime)
        {
            
        }

        public override void Draw()
        {

        }
    }
}
