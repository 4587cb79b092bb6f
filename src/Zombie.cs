using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace brainsss
{
    /// <summary>
    /// Hits a soldier within reach every timeToHit updates; leaves the game at 0 hp.
    /// </summary>
    public class Zombie : Character
    {
        public int textureNumber;
        public float reach = 100;
        public float timeToHit = 30;
        private float updatesSinceHit;

        /// <param name="kind">"Cywil" for a zombie placed by a level, "Soldier" for a fallen soldier.</param>
        public Zombie(string kind, int number)
        {
            textureNumber = number;
            hpLeft = hpMax = 20;
            texture = TheGame.instance.Content.Load<Texture2D>("Zombie/" + kind + number);
            hpBar = new HpBar(this);
        }

        public override void Update(float time)
        {
            foreach (Soldier soldier in TheGame.instance.soldiers)
            {
                if (Vector2.Distance(soldier.GetCenter(), GetCenter()) < reach)
                {
                    if (++updatesSinceHit >= timeToHit)
                    {
                        soldier.hpLeft--;
                        updatesSinceHit = 0;
                    }
                    break;
                }
            }
            if (hpLeft <= 0)
            {
                TheGame.instance.zombies.Remove(this);
                TheGame.instance.characters.Remove(this);
            }
            base.Update(time);
        }
    }
}
