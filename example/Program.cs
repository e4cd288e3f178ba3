using System.Linq;
using System.Reflection;
using SprintMomentum;
using SprintMomentumMobFix;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.GameContent;

/// <summary>
/// Does the game's part: starts the mod system, then runs Sprint Momentum's
/// patch methods for a player and a mob as the physics tick and animation would.
/// </summary>
internal static class Program
{
    private static void Main(string[] args)
    {
        // By default the run loads Sprint Momentum before Start, as the game does; the flag shows
        // the mod system starting without it.
        bool withSprintMomentum = !args.Contains("--without-sprintmomentum");
        if (withSprintMomentum) Assembly.Load("SprintMomentum");

        var modSystem = new SprintMomentumMobFixModSystem();
        modSystem.Start(new CoreAPI());
        if (!withSprintMomentum) return;

        Entity player = new EntityPlayer(), mob = new Entity();
        Tick(player);
        Tick(mob);
        // The mob is ticked both before and after Dispose, so the output shows Sprint Momentum
        // held back from mobs and then acting on them again.
        modSystem.Dispose();
        Tick(mob);
    }

    private static void Tick(Entity entity)
    {
        // The prefix runs before the postfix, in the order a physics tick runs them.
        var physics = new EntityBehaviorControlledPhysics { entity = entity };
        GroundMomentumPatch.Prefix(physics);
        GroundMomentumPatch.Postfix(physics);
        WalkSprintEaseOverridePatch.Prefix(new AnimationManager { entity = entity });
    }
}
