/*
 * Checks that, while the mod system is started, Sprint Momentum's patch methods still print for
 * players and for an animation manager with no entity, but print nothing for a plain Entity, and
 * that Dispose lets them print for such entities again. Each test starts a system through
 * StartedModSystem, runs the patch methods inside SprintMomentumLines to capture their console
 * text, disposes the system and then asserts on the captured strings. An empty capture means the
 * patch printed nothing.
 */
using System;
using System.IO;
using System.Reflection;
using SprintMomentum;
using SprintMomentumMobFix;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.GameContent;
using Xunit;

namespace SprintMomentumMobFix.Tests
{
    /// <summary>The mod system, started as the game starts it, guarding Sprint Momentum's stand-in.</summary>
    public class ModSystemTests
    {
        /// <summary>
        /// Returns a started system; each caller disposes it, since the third test shows the mob
        /// filtering lasts until Dispose.
        /// </summary>
        private static SprintMomentumMobFixModSystem StartedModSystem()
        {
            // The game loads Sprint Momentum before it starts the mod systems.
            Assembly.Load("SprintMomentum");
            var modSystem = new SprintMomentumMobFixModSystem();
            modSystem.Start(new CoreAPI());
            return modSystem;
        }

        /// <summary>
        /// Points Console at a fresh StringWriter, runs the calls and returns all they wrote. The
        /// console is left pointing at that writer afterwards.
        /// </summary>
        private static string SprintMomentumLines(Action calls)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            calls();
            return output.ToString();
        }

        /// <summary>
        /// Runs the save-then-apply pair in the order a physics tick uses, on one physics object.
        /// </summary>
        private static void GroundMomentum(Entity entity)
        {
            var physics = new EntityBehaviorControlledPhysics { entity = entity };
            GroundMomentumPatch.Prefix(physics);
            GroundMomentumPatch.Postfix(physics);
        }

        [Fact]
        public void GroundMomentumRunsForPlayersOnly()
        {
            var modSystem = StartedModSystem();
            string player = SprintMomentumLines(() => GroundMomentum(new EntityPlayer()));
            string mob = SprintMomentumLines(() => GroundMomentum(new Entity()));
            modSystem.Dispose();

            Assert.Contains("[SprintMomentum] ground momentum saved for EntityPlayer", player);
            Assert.Contains("[SprintMomentum] ground momentum applied to EntityPlayer", player);
            Assert.Equal("", mob);
        }

        [Fact]
        public void WalkSprintEaseRunsForPlayersAndUnknownEntitiesButNotMobs()
        {
            var modSystem = StartedModSystem();
            string player = SprintMomentumLines(() => WalkSprintEaseOverridePatch.Prefix(new AnimationManager { entity = new EntityPlayer() }));
            string mob = SprintMomentumLines(() => WalkSprintEaseOverridePatch.Prefix(new AnimationManager { entity = new Entity() }));
            // An AnimationManager with no entity is the unknown case: the patch's null-conditional
            // name is null, so its line ends right after "applied to ".
            string unknown = SprintMomentumLines(() => WalkSprintEaseOverridePatch.Prefix(new AnimationManager()));
            modSystem.Dispose();

            Assert.Contains("[SprintMomentum] walk/sprint ease applied to EntityPlayer", player);
            Assert.Equal("", mob);
            Assert.Contains("[SprintMomentum] walk/sprint ease applied to ", unknown);
        }

        [Fact]
        public void DisposeLetsGroundMomentumActOnMobsAgain()
        {
            // Disposing right after starting leaves no active system, so the mob call below prints
            // for Entity again.
            StartedModSystem().Dispose();

            string lines = SprintMomentumLines(() => GroundMomentum(new Entity()));

            Assert.Contains("[SprintMomentum] ground momentum saved for Entity", lines);
        }
    }
}
