/*
 * Registers a skill that, while loaded, watches creature spawns and attaches a LogicManager to the
 * player's creature. It also exposes static settings that the other classes read. IsEnabled gates
 * LogicManager's per-frame work, while HasDuration and TimeDuration control the timed release of
 * frozen parts.
 */
using ThunderRoad;
using ThunderRoad.Skill;
using UnityEngine;

namespace BloodConstraint
{
    public class BloodConstraintSkill : SpellSkillData
    {
        [ModOption("Duration", "Controls if the duration a person can be kept in the air.", defaultValueIndex = 0)]
        public static bool HasDuration;
        
        [ModOption("Time Duration", "Controls if the time duration a person can be kept in the air (in seconds).", defaultValueIndex = 10)]
        public static float TimeDuration;

        public static LogicManager ConstraintManager;
        public static bool IsEnabled;


        public override void OnSkillLoaded(SkillData skillData, Creature creature)
        {
            base.OnSkillLoaded(skillData, creature);

            // Unloading removes the same handler, so spawns are only watched while the skill is
            // loaded.
            EventManager.onCreatureSpawn += onCreatureSpawn;
            IsEnabled = true;
        }

        public override void OnSkillUnloaded(SkillData skillData, Creature creature)
        {
            base.OnSkillUnloaded(skillData, creature);

            EventManager.onCreatureSpawn -= onCreatureSpawn;
            IsEnabled = false;
        }

        private void onCreatureSpawn(Creature creature)
        {
            // Non-player creatures are ignored, and the static field means a LogicManager is added
            // only while none is recorded.
            if(!creature.isPlayer || ConstraintManager != null) return;
            ConstraintManager = creature.gameObject.AddComponent<LogicManager>(); 
        }
    }
}
