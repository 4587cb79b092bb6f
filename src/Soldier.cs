/*
 * Drives a soldier enemy that patrols a looping list of waypoints, animates by cycling numbered
 * texture frames, and turns into a zombie when its health runs out. Update picks a frame, counts
 * down the frame timer, moves by the displacement SetDirection returns, and on zero health swaps
 * the soldier out of the game's lists for a zombie at its position. Draw adds an exclamation mark
 * above the base sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace brainsss
{
    public class Soldier : ShootingObject
    {

        /// <summary>
        /// Waypoints visited in order; a living soldier indexes this directly, so it needs at least
        /// one entry.
        /// </summary>
        public List<Vector2> toVisitList;
        
        
        /// <summary>
        /// Index of the current target waypoint; it wraps to 0 after the last one.
        /// </summary>
        private int currentToGo;
        public int actualTexture;
        /// <summary>
        /// Frame countdown shared by all animations: a frame loads at 0 and resets to 2, and Update
        /// decrements after each check, so a new frame appears every second Update.
        /// </summary>
        private int timeTexture =2;
        /// <summary>
        /// Starts at 3, so the first attack cycle begins partway through its 00–07 frames.
        /// </summary>
        public int actualShootTexture = 3;

        public int textureNumber = 1;
        private Texture2D exclamationMark = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/!!");
        private Color exclamationMarkColor = Color.White;

        public Soldier() : base()
        {
            hpLeft = 8;
            hpMax = 8;
            // Field initializers have run, so textureNumber is 1; this loads idle frame 00 and
            // leaves actualTexture at 1.
            texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier"+textureNumber+"/Idle/Soldier0"+textureNumber+"_Idle_"+string.Format("{0:00}",actualTexture++));
            hpBar = new HpBar(this);
        }
        /// <summary>
        /// Returns a unit direction times gameTime, or zero when there is no move this step.
        /// </summary>
        public Vector2 SetDirection(float gameTime)
        {
            Vector2 direction = Vector2.Zero;
            if (!isDead)
            {
                direction = toVisitList[currentToGo] - position;
                // Within 2 units the soldier advances to the next waypoint and stands still for
                // this call.
                if (direction.Length() < 2f)
                {
                    if (currentToGo != toVisitList.Count() - 1)
                    {
                        currentToGo++;
                    }
                    else
                    {
                        currentToGo = 0;
                    }
                    direction = Vector2.Zero;
                }
                // The 0.01 dead zone keeps the current facing on near-vertical movement.
                if (direction.X < -.01f) isTurnedRight = true;
                if (direction.X > .01f) isTurnedRight = false;

                if (direction != Vector2.Zero)
                {
                    direction.Normalize();
                }
            }

            // A zombie target overrides the patrol, even when dead, freezing movement and facing
            // the target.
            if (zombieToAttack != null)
            {
                direction = Vector2.Zero;
                if (zombieToAttack.position.X > position.X)
                    isTurnedRight = false;
                if (zombieToAttack.position.X < position.X)
                    isTurnedRight = true;
            }

            return direction * gameTime;
        }
        /// <summary>
        /// Idle and move share actualTexture. Idle wraps at 16 and move wraps at 21. If several
        /// flags are set, the first frame loaded resets timeTexture, so later branches skip that
        /// call.
        /// </summary>
        private void ChooseTexture()
        {
            if (isShooting)
            {
                if (actualShootTexture >= 8)
                    actualShootTexture = 0;

                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/Attack/Soldier0" + textureNumber + "_Attack_" + string.Format("{0:00}", actualShootTexture++));
                    timeTexture = 2;
                }
            }
            if (isIdle)
            {
                if (actualTexture >= 16)
                {
                    actualTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    this.texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/Idle/Soldier0" + textureNumber + "_Idle_" + string.Format("{0:00}", actualTexture++));
                    timeTexture = 2;
                }
            }
            if (isMoving)
            {
                if (actualTexture >= 21)
                {
                    actualTexture = 0;
                }
                if (timeTexture <= 0)
                {
                    texture = TheGame.instance.Content.Load<Texture2D>("Soldier/Soldier1/Move/Soldier0" + textureNumber + "_Move_" + string.Format("{0:00}", actualTexture++));
                    timeTexture = 2;
                }
            }
        }

        public override void Update(float time)
        {
            if (isDead == false)
                ChooseTexture();
            timeTexture--;
            Move(SetDirection(time));
            // Conversion adds 250 to the level score and spawns a zombie with speed 100 in place
            // of the soldier.
            if (hpLeft <= 0)
            {
                TheGame.instance.levelScore += 250;
                TheGame.instance.soldiers.Remove(this);
                TheGame.instance.characters.Remove(this);
                Zombie zombie = new Zombie("Soldier", 1);
                zombie.position = this.position;
                zombie.movementSpeed = 100;
                zombie.movementSpeedMax = 100;
                TheGame.instance.characters.Add(zombie);
                TheGame.instance.zombies.Add(zombie);
                TheGame.instance.Content.Load<SoundEffect>("Sounds/infest").Play(TheGame.instance.SoundVolume, 0f, 0f);
            }
            base.Update(time);
        }

        public override void Draw()
        {
            base.Draw();
            TheGame.instance.spriteBatch.Begin();
            // The mark's top-left sits 12 left and 66 above the centre, and its colour is scaled
            // by exclamationMarkAlpha to fade it.
            TheGame.instance.spriteBatch.Draw(exclamationMark, GetCenter() - new Vector2(12, 66), null, exclamationMarkColor * exclamationMarkAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
            TheGame.instance.spriteBatch.End();
        }
    }
}
