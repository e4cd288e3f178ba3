// Stand-in for the Sprint Momentum mod (sprintmomentum), which can't be had
// here: its Harmony patch methods, each printing the effect it would have.
using System;
using System.Runtime.CompilerServices;
using Vintagestory.API.Common;
using Vintagestory.GameContent;

namespace SprintMomentum
{
    /// <summary>Carries a walking entity's speed over between physics ticks.</summary>
    public static class GroundMomentumPatch
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Prefix(EntityBehaviorControlledPhysics __instance)
        {
            Console.WriteLine("[SprintMomentum] ground momentum saved for " + __instance.entity.GetType().Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Postfix(EntityBehaviorControlledPhysics __instance)
        {
            Console.WriteLine("[SprintMomentum] ground momentum applied to " + __instance.entity.GetType().Name);
        }
    }

    /// <summary>Eases the animation speed between walking and sprinting.</summary>
    public static class WalkSprintEaseOverridePatch
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Prefix(AnimationManager __instance)
        {
            Console.WriteLine("[SprintMomentum] walk/sprint ease applied to " + __instance.entity?.GetType().Name);
        }
    }
}
