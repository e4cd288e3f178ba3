// Stand-in for the Vintage Story game API (the host, not rebuilt here): only
// the members that this mod, its example and tests call.
using System;

namespace Vintagestory.API.Common.Entities
{
    /// <summary>Any entity in the world; a mob is one that is not a player.</summary>
    public class Entity
    {
    }
}

namespace Vintagestory.API.Common
{
    using Vintagestory.API.Common.Entities;

    /// <summary>A player's entity.</summary>
    public class EntityPlayer : Entity
    {
    }

    /// <summary>Runs the animations of one entity.</summary>
    public class AnimationManager
    {
        public Entity entity;
    }

    /// <summary>The game's log.</summary>
    public interface ILogger
    {
        void Warning(string message);
        void Notification(string message);
    }

    /// <summary>What the game hands a mod system when it starts it.</summary>
    public interface ICoreAPI
    {
        ILogger Logger { get; }
    }

    /// <summary>The game's ICoreAPI, whose logger writes to the console.</summary>
    public class CoreAPI : ICoreAPI, ILogger
    {
        public ILogger Logger => this;
        public void Warning(string message) => Console.WriteLine("Warning: " + message);
        public void Notification(string message) => Console.WriteLine("Notification: " + message);
    }

    /// <summary>A mod's system; the game starts systems in ExecuteOrder, lowest first.</summary>
    public abstract class ModSystem
    {
        public virtual double ExecuteOrder() => 0.1;
        public virtual void Start(ICoreAPI api)
        {
        }
        public virtual void Dispose()
        {
        }
    }
}

namespace Vintagestory.GameContent
{
    using Vintagestory.API.Common.Entities;

    /// <summary>The physics of an entity that walks.</summary>
    public class EntityBehaviorControlledPhysics
    {
        public Entity entity;
    }
}
