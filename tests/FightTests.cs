/*
 * Soldier and zombie fight tests on the shared game, emptied by ClearGame before each test. The
 * helpers add each object both to its own list and to characters, as the game's update loop
 * expects. A soldier patrols from its start to a point 300 pixels right.
 */
using System.Collections.Generic;
using brainsss;
using Microsoft.Xna.Framework;
using Xunit;

namespace brainsss.Tests
{
    [Collection("game")]
    public class FightTests
    {
        private TheGame game;

        public FightTests(GameFixture fixture)
        {
            game = fixture.game;
            game.ClearGame();
        }

        private Soldier AddSoldier(Vector2 position)
        {
            Soldier soldier = new Soldier();
            soldier.position = position;
            soldier.movementSpeed = 60;
            soldier.toVisitList = new List<Vector2> { position, position + new Vector2(300, 0) };
            game.soldiers.Add(soldier);
            game.characters.Add(soldier);
            return soldier;
        }

        private Zombie AddZombie(Vector2 position)
        {
            Zombie zombie = new Zombie("Cywil", 1);
            zombie.position = position;
            game.zombies.Add(zombie);
            game.characters.Add(zombie);
            return zombie;
        }

        [Fact]
        public void Soldier_heads_back_to_the_first_waypoint_after_the_last()
        {
            Soldier soldier = AddSoldier(new Vector2(100, 100));
            // On a waypoint the direction is zero.
            Assert.Equal(Vector2.Zero, soldier.SetDirection(1));
            soldier.position = new Vector2(400, 100);
            // At the last point the direction is zero. The next call turns back to the first
            // point, straight left, and isTurnedRight is set for that leftward heading.
            Assert.Equal(Vector2.Zero, soldier.SetDirection(1));
            Assert.Equal(new Vector2(-1, 0), soldier.SetDirection(1));
            Assert.True(soldier.isTurnedRight);
        }

        [Fact]
        public void Soldier_halts_faces_and_shoots_a_zombie_in_range_and_ignores_one_out_of_range()
        {
            Soldier soldier = AddSoldier(new Vector2(100, 100));
            // The far zombie's position is about 424 pixels from the soldier's, so it stays out of
            // range and the mark stays at 0.
            Zombie far = AddZombie(new Vector2(400, 400));
            soldier.Update(1 / 60f);
            Assert.Null(soldier.zombieToAttack);
            Assert.Equal(0, soldier.exclamationMarkAlpha);

            // This zombie's position is 60 pixels left of the soldier's.
            Zombie near = AddZombie(new Vector2(40, 100));
            soldier.Update(1 / 60f);
            // The first update in range halts the soldier. Its position must hold through
            // timeToShot more updates, which are enough for exactly one shot.
            Vector2 halted = soldier.position;
            for (int i = 0; i < soldier.timeToShot; i++) soldier.Update(1 / 60f);
            Assert.Same(near, soldier.zombieToAttack);
            Assert.True(soldier.isShooting);
            Assert.Equal(halted, soldier.position);
            Assert.True(soldier.isTurnedRight);
            Assert.Equal(1, soldier.exclamationMarkAlpha);
            Assert.Equal(near.hpMax - 1, near.hpLeft);
            Assert.Equal(far.hpMax, far.hpLeft);
        }

        [Fact]
        public void Zombie_in_reach_lowers_a_soldiers_hp_and_leaves_the_game_at_0_hp()
        {
            Soldier soldier = AddSoldier(new Vector2(100, 100));
            Zombie zombie = AddZombie(new Vector2(140, 100));
            // A zombie 40 pixels right of the soldier is within reach, and timeToHit updates cost
            // the soldier one hp.
            for (int i = 0; i < zombie.timeToHit; i++) zombie.Update(1 / 60f);
            Assert.Equal(soldier.hpMax - 1, soldier.hpLeft);

            // At 0 hp, the zombie's own update removes it from both lists.
            zombie.hpLeft = 0;
            zombie.Update(1 / 60f);
            Assert.DoesNotContain(zombie, game.zombies);
            Assert.DoesNotContain(zombie, game.characters);
        }

        [Fact]
        public void Fallen_soldier_turns_into_a_fast_zombie_worth_250_points()
        {
            Soldier soldier = AddSoldier(new Vector2(100, 100));
            // On its next update, a soldier at 0 hp is replaced by a zombie at its position with
            // speed 100. The score rises by 250 from the 0 that ClearGame set.
            soldier.hpLeft = 0;
            soldier.Update(1 / 60f);
            Assert.DoesNotContain(soldier, game.soldiers);
            Assert.DoesNotContain(soldier, game.characters);
            Zombie zombie = Assert.Single(game.zombies);
            Assert.Contains(zombie, game.characters);
            Assert.Equal(soldier.position, zombie.position);
            Assert.Equal(100, zombie.movementSpeed);
            Assert.Equal(250, game.levelScore);
        }
    }
}
