/*
 * Each update takes the nearest zombie whose center is closer than shootingRange, keeping the
 * first one found on a tie. While a target exists, the mark shows fully and an update counter
 * takes one hp at timeToShot. Without a target, the mark fades by the frame's seconds. base.Update
 * then checks for death.
 */
using System;
using Microsoft.Xna.Framework;

namespace brainsss
{
    /// <summary>
    /// Shoots the nearest zombie within shootingRange, one hp every timeToShot updates.
    /// </summary>
    public class ShootingObject : Character
    {
        public Zombie zombieToAttack;
        public bool isShooting;
        public float timeToShot = 30;
        public float shootingRange = 100;
        public float exclamationMarkAlpha;
        private float updatesSinceShot;

        public override void Update(float time)
        {
            zombieToAttack = null;
            float nearest = shootingRange;
            foreach (Zombie zombie in TheGame.instance.zombies)
            {
                float distance = Vector2.Distance(zombie.GetCenter(), GetCenter());
                if (distance < nearest)
                {
                    nearest = distance;
                    zombieToAttack = zombie;
                }
            }
            isShooting = zombieToAttack != null;
            if (isShooting)
            {
                exclamationMarkAlpha = 1;
                // Only a shot resets the counter. With timeToShot 30, the 30th counted update
                // removes one hp.
                if (++updatesSinceShot >= timeToShot)
                {
                    zombieToAttack.hpLeft--;
                    updatesSinceShot = 0;
                }
            }
            else
            {
                exclamationMarkAlpha = Math.Max(0, exclamationMarkAlpha - time);
            }
            base.Update(time);
        }
    }
}
