/*
 * Runs each frame on the player's creature, letting either hand pin a ragdoll part held by
 * telekinesis when alternate use is pressed. It records the ConstraintController it used and
 * releases every recorded controller's parts when use is pressed.
 */
using System;
using System.Collections.Generic;
using ThunderRoad;
using UnityEngine;

namespace BloodConstraint
{
    public class LogicManager : MonoBehaviour
    {
        private readonly List<ConstraintController> constraintControllers = new List<ConstraintController>();
        
        /// <summary>
        /// Each tuple pairs a hand with its cooldown in seconds; the hands are read from
        /// Player.currentCreature when the component is created.
        /// </summary>
        private (RagdollHand, float) _leftHand = (Player.currentCreature.handLeft, 0.0f);
        private (RagdollHand, float) _rightHand = (Player.currentCreature.handRight, 0.0f);

        private void Update()
        {
            if (!BloodConstraintSkill.IsEnabled) return;
            // Passed by ref so the cooldown change is written back to the fields.
            ShouldConstraintTarget(ref _leftHand);
            ShouldConstraintTarget(ref _rightHand);
            
            ShouldReleaseTarget(_leftHand);
            ShouldReleaseTarget(_rightHand);
        }

        private void ShouldConstraintTarget(ref (RagdollHand, float) hand)
        {
            // After a pin the cooldown is 1 second, so holding alternate use pins at most one part
            // per second per hand.
            if (hand.Item2 > 0.0f)
            {
                hand.Item2 -= Time.deltaTime;
                return;
            }
            
            // Is in telekinesis
            Handle handle = hand.Item1.caster.telekinesis.catchedHandle;
            if (handle != null && hand.Item1.playerHand.controlHand.alternateUsePressed)
            {
                RagdollPart part = handle.GetComponentInParent<RagdollPart>();
                if (part == null) return;
                
                // One ConstraintController per creature is shared by all its pinned parts and is
                // added on the first pin.
                ConstraintController controller = part.ragdoll.creature.GetComponent<ConstraintController>();
                if (controller == null)
                    controller = part.ragdoll.creature.gameObject.AddComponent<ConstraintController>();
                controller.FreezePart(part);
                
                if(!constraintControllers.Contains(controller))
                    constraintControllers.Add(controller);

                // The telekinesis grab is dropped once the part is frozen.
                hand.Item1.caster.telekinesis.TryRelease(false, false);

                hand.Item2 = 1.0f;
            }
        }

        private void ShouldReleaseTarget((RagdollHand, float) hand)
        {
            // Continues when use is pressed, or when no controllers are recorded, in which case
            // the loop does nothing.
            if (!hand.Item1.playerHand.controlHand.usePressed && constraintControllers.Count > 0) return;

            foreach (var controller in new List<ConstraintController>(constraintControllers))
            {
                controller.UnFreeze();
                constraintControllers.Remove(controller);
            }
        }
    }
}
