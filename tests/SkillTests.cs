/*
 * Checks BloodConstraintSkill against the stubbed game and engine. Each test starts from a clean
 * state: the constructor clears the skill's static manager and duration switch, loads the skill
 * and spawns the player, and Dispose unloads the skill again. Pin puts a ragdoll part's handle
 * into a hand's telekinesis and calls Press. Press holds a control for one 0.25-second frame, and
 * Pin then reads the part's constraints through State. Time passes only through Engine.Frame
 * calls, so every timing check below is counted in those frame lengths.
 */
using System;
using ThunderRoad;
using UnityEngine;
using Xunit;
using static UnityEngine.RigidbodyConstraints;

namespace BloodConstraint.Tests
{
    // One class, as the tests share the stand-ins' static state, which it resets.
    public class SkillTests : IDisposable
    {
        /// <summary>
        /// A pinned part has both flags set, which is 3 in the stub's enum; an untouched part reads
        /// None.
        /// </summary>
        private const RigidbodyConstraints Pinned = FreezeRotation | FreezePosition;
        private readonly BloodConstraintSkill _skill = new BloodConstraintSkill();
        private readonly Creature _player;

        public SkillTests()
        {
            // The statics are cleared before loading so that no test sees a manager or a duration
            // left by another test. Loading comes before the player's spawn because that spawn is
            // what should get the manager.
            BloodConstraintSkill.ConstraintManager = null;
            BloodConstraintSkill.HasDuration = false;
            _skill.OnSkillLoaded(new SkillData(), null);
            _player = Creature.Spawn("player", true);
        }

        public void Dispose() => _skill.OnSkillUnloaded(new SkillData(), null);

        private static void Press(RagdollHand hand, bool use)
        {
            var control = hand.playerHand.controlHand;
            control.usePressed = use;
            control.alternateUsePressed = !use;
            // Each press advances time by a quarter second. The rate and duration checks below
            // count this frame.
            Engine.Frame(0.25f);
            control.usePressed = control.alternateUsePressed = false;
        }

        private static RigidbodyConstraints Pin(RagdollHand hand, RagdollPart part)
        {
            // Each part spawned with a name carries its own Handle, so this is what a telekinetic
            // grab of that part would hold.
            hand.caster.telekinesis.catchedHandle = part.GetComponent<Handle>();
            Press(hand, false);
            return State(part);
        }

        private static RigidbodyConstraints State(RagdollPart part) => part.physicBody.rigidBody.constraints;

        [Fact]
        public void OnlyThePlayersFirstSpawnWhileLoadedGetsTheManager()
        {
            Assert.NotNull(_player.GetComponent<LogicManager>());
            // A creature that is not the player gets no manager, and neither does a second player
            // spawn.
            Assert.Null(Creature.Spawn("goblin", false).GetComponent<LogicManager>());
            Assert.Null(Creature.Spawn("player", true).GetComponent<LogicManager>());

            _skill.OnSkillUnloaded(new SkillData(), null);
            // Once unloaded, alternate use on a held head leaves it free. The spawn after clearing
            // ConstraintManager shows that unloading also stops the skill from reacting to new
            // player spawns.
            Assert.Equal(None, Pin(_player.handLeft, Creature.Spawn("goblin", false, "head").ragdoll.parts[0]));
            BloodConstraintSkill.ConstraintManager = null;
            Creature.Spawn("player", true);
            Assert.Null(BloodConstraintSkill.ConstraintManager);
        }

        [Fact]
        public void AlternateUsePinsAHeldBodyPartOncePerSecondAndLeavesItemsAlone()
        {
            var parts = Creature.Spawn("goblin", false, "head", "arm").ragdoll.parts;
            Assert.Equal(Pinned, Pin(_player.handLeft, parts[0]));
            // Pinning lets go of the part: the hand no longer holds a handle.
            Assert.Null(_player.handLeft.caster.telekinesis.catchedHandle);
            // Too soon after the head's pin, the arm stays free. The 0.25-second press plus the
            // 0.75-second frame make one second since the first pin, and only then does the arm
            // pin.
            Assert.Equal(None, Pin(_player.handLeft, parts[1]));
            Engine.Frame(0.75f);
            Assert.Equal(Pinned, Pin(_player.handLeft, parts[1]));

            // A Handle on an object with no RagdollPart stands for an item: it is not pinned and
            // the hand keeps holding it.
            var item = new GameObject("sword").AddComponent<Handle>();
            _player.handRight.caster.telekinesis.catchedHandle = item;
            Press(_player.handRight, false);
            Assert.Same(item, _player.handRight.caster.telekinesis.catchedHandle);
        }

        [Fact]
        public void UseOnEitherHandFreesThePartsOfEveryCreature()
        {
            var head = Creature.Spawn("goblin", false, "head").ragdoll.parts[0];
            var leg = Creature.Spawn("troll", false, "leg").ragdoll.parts[0];
            Pin(_player.handLeft, head);
            Pin(_player.handRight, leg);
            // One use press on the right hand frees both parts. That includes the head pinned by
            // the left hand and parts of two different creatures.
            Press(_player.handRight, true);
            Assert.Equal(None, State(head));
            Assert.Equal(None, State(leg));
        }

        [Fact]
        public void WithDurationOnAPartFreesItselfAfterTheTimeDuration()
        {
            var parts = Creature.Spawn("goblin", false, "head", "arm").ragdoll.parts;
            BloodConstraintSkill.HasDuration = true;
            BloodConstraintSkill.TimeDuration = 1;
            Pin(_player.handLeft, parts[0]);
            // With a one-second duration, the part is still pinned after a one-second frame and is
            // free after another quarter second.
            Engine.Frame(1);
            Assert.Equal(Pinned, State(parts[0]));
            Engine.Frame(0.25f);
            Assert.Equal(None, State(parts[0]));

            BloodConstraintSkill.HasDuration = false;
            Pin(_player.handRight, parts[1]);
            // With the switch off, even five seconds leave the part pinned.
            Engine.Frame(5);
            Assert.Equal(Pinned, State(parts[1]));
        }
    }
}
