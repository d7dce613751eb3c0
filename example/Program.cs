// Plays the game's part: applies the options' defaults, loads the skill, spawns the player, then
// takes the player's hands and time from standard input (see the README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BloodConstraint;
using ThunderRoad;
using UnityEngine;

// Gives null for fields without the attribute, which is how the line below keeps only the option
// fields.
ModOptionAttribute Option(FieldInfo field) => field.GetCustomAttribute<ModOptionAttribute>();
// As the options menu does: a switch is on at index 1, a number is the index in seconds.
void SetOption(FieldInfo field, int index) =>
    field.SetValue(null, field.FieldType == typeof(bool) ? index == 1 : (object)(float)index);
var options = typeof(BloodConstraintSkill).GetFields().Where(f => Option(f) != null).ToList();
// Each option gets its default before the skill loads, so a switch whose default index is 0 starts
// off and a number with index 5 starts at 5 seconds.
options.ForEach(f => SetOption(f, Option(f).defaultValueIndex));
var skill = new BloodConstraintSkill();
// Creature.Spawn raises the spawn event at once, so the skill is loaded first; a handler
// subscribed after the player's spawn would miss it.
skill.OnSkillLoaded(new SkillData(), null);
// Every creature in this list has its parts printed after each command.
var creatures = new List<Creature> { Creature.Spawn("player", true) };

for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var command = words.FirstOrDefault();
    var side = words.ElementAtOrDefault(1);
    var hand = side == "left" ? Player.currentCreature.handLeft : side == "right" ? Player.currentCreature.handRight : null;
    // The option name is every word between the command and the last word, so "option A B 3" looks
    // for an option named "A B" and gives it index 3.
    var option = options.FirstOrDefault(f => Option(f).name == string.Join(" ", words.Skip(1).SkipLast(1)));
    // For spawn the second word is the creature's name and the rest are its parts, so "spawn
    // goblin head arm" adds a goblin with two parts. For grab, a part not found gets a new handle
    // on a bare object, which stands for a held item.
    if (command == "spawn" && side != null)
        creatures.Add(Creature.Spawn(side, false, words[2..]));
    else if (command == "grab" && hand != null && words.Length == 4)
        hand.caster.telekinesis.catchedHandle = creatures.Where(c => c.name == words[2]).SelectMany(c => c.ragdoll.parts)
            .FirstOrDefault(p => p.name == words[3])?.GetComponent<Handle>() ?? new GameObject(words[3]).AddComponent<Handle>();
    else if ((command == "alt" || command == "use") && hand != null)
    {
        var control = hand.playerHand.controlHand;
        control.alternateUsePressed = command == "alt";
        control.usePressed = command == "use";
        // One 1/60-second frame lets each component's Update see the press before it is cleared.
        // Wait uses the same step for round(seconds × 60) frames, so "wait 1.5" runs 90 frames.
        Engine.Frame(1 / 60f);
        control.usePressed = control.alternateUsePressed = false;
    }
    else if (command == "wait" && float.TryParse(side, out var seconds))
        for (var frame = 0; frame < Math.Round(seconds * 60); frame++) Engine.Frame(1 / 60f);
    else if (command == "option" && option != null && int.TryParse(words[^1], out var index))
        SetOption(option, index);
    else if (command == "unload")
        skill.OnSkillUnloaded(new SkillData(), null);
    else
        Console.WriteLine("commands: spawn NAME PART..., grab left|right NAME PART, alt|use left|right, wait SECONDS, option NAME... INDEX, unload");
    // This print follows every command, even the usage line. A part with both flags prints as
    // "goblin head: FreezePosition, FreezeRotation".
    foreach (var part in creatures.SelectMany(c => c.ragdoll.parts))
        Console.WriteLine($"{part.ragdoll.creature.name} {part.name}: {part.physicBody.rigidBody.constraints}");
}
