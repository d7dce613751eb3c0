/*
 * Tracks the pinned ragdoll parts of one creature by freezing each rigidbody's position and
 * rotation. Constraints are cleared either all at once through UnFreeze or, when HasDuration is
 * set, per part once its countdown drops below zero.
 */
using System;
using System.Collections.Generic;
using ThunderRoad;
using UnityEngine;

namespace BloodConstraint
{
    public class ConstraintController : MonoBehaviour
    {
        private readonly Dictionary<RagdollPart, float> _frozenParts = new Dictionary<RagdollPart, float>();

        public void FreezePart(RagdollPart part)
        {
            // A part that is already frozen keeps its current remaining time instead of being
            // reset.
            if (_frozenParts.ContainsKey(part)) return;
            
            part.physicBody.rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
            
            // Each part starts with TimeDuration seconds; with 10, Update subtracts frame time
            // until the value goes below 0, roughly ten seconds later.
            _frozenParts.Add(part, BloodConstraintSkill.TimeDuration);
        }

        public void UnFreeze()
        {
            if (_frozenParts.Count <= 0) return;

            // Keys are copied to a list because removing entries while enumerating the dictionary
            // itself would throw.
            foreach (var frozenPart in new List<RagdollPart>(_frozenParts.Keys))
            {
                frozenPart.physicBody.rigidBody.constraints = RigidbodyConstraints.None;
                _frozenParts.Remove(frozenPart);
            }
        }

        private void Update()
        {
            // Without HasDuration, parts stay frozen until UnFreeze is called.
            if(!BloodConstraintSkill.HasDuration) return;

            foreach (var part in new List<RagdollPart>(_frozenParts.Keys))
            {
                _frozenParts[part] -= Time.deltaTime;
                if(_frozenParts[part] >= 0.0f) continue;
                part.physicBody.rigidBody.constraints = RigidbodyConstraints.None;
                _frozenParts.Remove(part);
            }
        }
    }
}
