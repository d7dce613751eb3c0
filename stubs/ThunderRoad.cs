// Stand-in for the game (ThunderRoad): only what the mod calls, plus spawning a creature.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ThunderRoad
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ModOptionAttribute : Attribute
    {
        public readonly string name;
        public int defaultValueIndex;

        public ModOptionAttribute(string name, string tooltip)
        {
            this.name = name;
        }
    }

    public class SkillData
    {
    }

    public static class EventManager
    {
        public static event Action<Creature> onCreatureSpawn;

        internal static void InvokeCreatureSpawn(Creature creature) => onCreatureSpawn?.Invoke(creature);
    }

    public static class Player
    {
        public static Creature currentCreature;
    }

    public class Creature : MonoBehaviour
    {
        public bool isPlayer;
        public RagdollHand handLeft = new RagdollHand();
        public RagdollHand handRight = new RagdollHand();
        public Ragdoll ragdoll;

        public static Creature Spawn(string name, bool isPlayer, params string[] partNames)
        {
            var creature = new GameObject(name).AddComponent<Creature>();
            creature.isPlayer = isPlayer;
            creature.ragdoll = new Ragdoll { creature = creature };
            foreach (var partName in partNames)
            {
                var part = new GameObject(partName).AddComponent<RagdollPart>();
                part.ragdoll = creature.ragdoll;
                part.gameObject.AddComponent<Handle>();
                creature.ragdoll.parts.Add(part);
            }
            if (isPlayer) Player.currentCreature = creature;
            EventManager.InvokeCreatureSpawn(creature);
            return creature;
        }
    }

    public class Ragdoll
    {
        public Creature creature;
        public readonly List<RagdollPart> parts = new List<RagdollPart>();
    }

    public class RagdollPart : MonoBehaviour
    {
        public Ragdoll ragdoll;
        public PhysicBody physicBody = new PhysicBody();
    }

    public class PhysicBody
    {
        public Rigidbody rigidBody = new Rigidbody();
    }

    public class Handle : MonoBehaviour
    {
    }

    public class RagdollHand
    {
        public SpellCaster caster = new SpellCaster();
        public PlayerHand playerHand = new PlayerHand();
    }

    public class SpellCaster
    {
        public SpellTelekinesis telekinesis = new SpellTelekinesis();
    }

    public class SpellTelekinesis
    {
        public Handle catchedHandle;

        /// <summary>
        /// In this stub the arguments are ignored and the only effect is clearing the caught
        /// handle, whereas the game's release also ends the telekinetic hold and can throw the
        /// object.
        /// </summary>
        public void TryRelease(bool throwing, bool silent)
        {
            catchedHandle = null;
        }
    }

    public class PlayerHand
    {
        public ControlHand controlHand = new ControlHand();
    }

    public class ControlHand
    {
        public bool usePressed;
        public bool alternateUsePressed;
    }
}

namespace ThunderRoad.Skill
{
    public class SpellSkillData : SkillData
    {
        public virtual void OnSkillLoaded(SkillData skillData, Creature creature)
        {
        }

        public virtual void OnSkillUnloaded(SkillData skillData, Creature creature)
        {
        }
    }
}
