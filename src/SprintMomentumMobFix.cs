using HarmonyLib;
using System;
using System.Reflection;
using Vintagestory.API.Common;                 // EntityPlayer
using Vintagestory.API.Common.Entities;       // Entity
using Vintagestory.GameContent;                 // EntityBehaviorControlledPhysics

namespace SprintMomentumMobFix
{
    /// <summary>
    /// Compatibility patch for the "Sprint Momentum" mod (ID: sprintmomentum).
    /// Its ground-momentum physics and animation ease adjustments are applied to
    /// every walking entity in the game, not just players.
    ///
    /// This guards those patches so they only take effect for players.
    ///
    /// LOAD ORDER: ExecuteOrder is raised so this system starts after Sprint
    /// Momentum's own systems, so its patch classes can be found and patched
    /// straight away.
    ///
    /// The patch methods are located with AccessTools.Method and guarded with a
    /// HarmonyMethod prefix. The entity behind an animation manager is found
    /// through targeted reflection.
    /// </summary>
    public class SprintMomentumMobFixModSystem : ModSystem
    {
        private Harmony harmony;
        private const string HarmonyId = "sprintmomentum.mobfix";

        public override double ExecuteOrder()
        {
            // Run after SprintMomentum's own systems/patches.
            return 1.0;
        }

        public override void Start(ICoreAPI api)
        {
            base.Start(api);

            // Make sure Sprint Momentum's patch classes actually exist before we
            // try to patch them; resolve them by full type name.
            Type groundPatchSourceType = AccessTools.TypeByName("SprintMomentum.GroundMomentumPatch");
            Type easePatchSourceType = AccessTools.TypeByName("SprintMomentum.WalkSprintEaseOverridePatch");

            // Bail out only when both classes are missing. If just one is found, its patch is
            // still guarded below.
            if (groundPatchSourceType == null && easePatchSourceType == null)
            {
                api.Logger.Warning("[SprintMomentumMobFix] Could not find SprintMomentum's patch classes. " +
                                   "Make sure the 'sprintmomentum' mod is installed and loads before this mod. No patches applied.");
                return;
            }

            // The Harmony instance exists only once at least one class is found, which is why
            // Dispose checks it for null.
            harmony = new Harmony(HarmonyId);

            // ---- (1) Ground momentum in the physics tick ----
            // Guard it with our own prefix so only players are affected by it.
            if (groundPatchSourceType != null)
            {
                PatchIfExists(api, groundPatchSourceType,
                    methodName: "Prefix",
                    guardMethodName: nameof(SkipUnlessPlayerPhysics));
                // Prefix and Postfix get the same guard, so for a given entity either both halves
                // run or neither does.
                PatchIfExists(api, groundPatchSourceType,
                    methodName: "Postfix",
                    guardMethodName: nameof(SkipUnlessPlayerPhysics));
            }
            else
            {
                api.Logger.Warning("[SprintMomentumMobFix] SprintMomentum.GroundMomentumPatch not found - ground momentum physics fix not applied.");
            }

            // ---- (2) Sprint/walk ease-in animation speed ----
            if (easePatchSourceType != null)
            {
                PatchIfExists(api, easePatchSourceType,
                    methodName: "Prefix",
                    guardMethodName: nameof(SkipUnlessPlayerAnim));
            }
            else
            {
                api.Logger.Warning("[SprintMomentumMobFix] SprintMomentum.WalkSprintEaseOverridePatch not found - animation ease fix not applied.");
            }

            api.Logger.Notification("[SprintMomentumMobFix] Done - SprintMomentum's momentum/animation effects are now restricted to players.");
        }

        private void PatchIfExists(ICoreAPI api, Type targetType, string methodName, string guardMethodName)
        {
            MethodInfo target = AccessTools.Method(targetType, methodName);
            // A missing method skips only this one guard. The other guards are still applied.
            if (target == null)
            {
                api.Logger.Warning($"[SprintMomentumMobFix] Could not find {targetType.FullName}.{methodName} - skipping (mod version mismatch?).");
                return;
            }

            // The guard is added as a prefix; returning false skips the original.
            var guard = AccessTools.Method(typeof(SprintMomentumMobFixModSystem), guardMethodName);
            harmony.Patch(target, prefix: new HarmonyMethod(guard));
            api.Logger.Notification($"[SprintMomentumMobFix] Guarded {targetType.FullName}.{methodName}.");
        }

        // ---- Guards (Prefix returning false skips the original patch) ----

        /// <summary>
        /// GroundMomentumPatch Prefix/Postfix(__instance) - only let Sprint Momentum
        /// touch the physics of players.
        /// </summary>
        private static bool SkipUnlessPlayerPhysics(EntityBehaviorControlledPhysics __0)
        {
            // __0 is the first argument passed to Sprint Momentum's patch method, which is the
            // physics behaviour it patches. A null behaviour or a null entity yields false, so the
            // patch is skipped.
            return __0?.entity is EntityPlayer;
        }

        /// <summary>
        /// WalkSprintEaseOverridePatch Prefix(__instance) - fetch the entity behind
        /// the animation manager and skip unless it's an EntityPlayer. If the entity
        /// cannot be determined, the original runs.
        /// </summary>
        private static bool SkipUnlessPlayerAnim(object __0)
        {
            // With no manager there is nothing to classify, so the original runs.
            if (__0 == null) return true;

            // A manager whose entity can't be resolved is let through, so an unknown manager type
            // keeps Sprint Momentum's behaviour.
            Entity entity = GetEntityFromAnimationManager(__0);
            if (entity == null) return true;
            return entity is EntityPlayer;
        }

        /// <summary>
        /// Looks up the entity of an animation manager via reflection, trying a few
        /// likely field and property names.
        /// </summary>
        private static Entity GetEntityFromAnimationManager(object animManager)
        {
            Type type = animManager.GetType();
            // Names are tried in this order. For each name a field is checked before a property,
            // and the first member typed as Entity decides the result, even if its value is null.
            string[] candidateNames = { "entity", "Entity", "forEntity" };

            foreach (var name in candidateNames)
            {
                var field = AccessTools.Field(type, name);
                if (field != null && typeof(Entity).IsAssignableFrom(field.FieldType))
                    return field.GetValue(animManager) as Entity;

                var prop = AccessTools.Property(type, name);
                if (prop != null && typeof(Entity).IsAssignableFrom(prop.PropertyType))
                    return prop.GetValue(animManager) as Entity;
            }

            return null;
        }

        public override void Dispose()
        {
            // Only patches registered under this mod's id are removed. Sprint Momentum's own
            // patches are left in place.
            harmony?.UnpatchAll(HarmonyId);
            base.Dispose();
        }
    }
}
