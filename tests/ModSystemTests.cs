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
        private static SprintMomentumMobFixModSystem StartedModSystem()
        {
            // The game loads Sprint Momentum before it starts the mod systems.
            Assembly.Load("SprintMomentum");
            var modSystem = new SprintMomentumMobFixModSystem();
            modSystem.Start(new CoreAPI());
            return modSystem;
        }

        private static string SprintMomentumLines(Action calls)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            calls();
            return output.ToString();
        }

        private static EntityBehaviorControlledPhysics Physics(Entity entity) => new EntityBehaviorControlledPhysics { entity = entity };

        [Fact]
        public void DisposeLetsGroundMomentumActOnMobsAgain()
        {
            StartedModSystem().Dispose();

            string lines = SprintMomentumLines(() => GroundMomentumPatch.Prefix(Physics(new Entity())));

            Assert.Contains("[SprintMomentum] ground momentum saved for Entity", lines);
        }
    }
}
