/*
 * Captures a player pawn's battle state so it can be saved and restored through ES2: its position,
 * its active skill countdown and six modifier and turn pairs. ExtractData reads these values from
 * a PlayerPawn, SerializeData writes them, and DeserializeData reads them back in the same order.
 * Modifiers are stored as whole hundredths, so a reloaded modifier keeps at most two decimal
 * places.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class PawnState {
    
    public Vector3 position = new Vector3();

    public int activeSkillCountdown;
    
    /// <summary>
    /// Each modifier starts at 1f and sits beside the int field that holds its turn value.
    /// </summary>
    public float internalSpeedModifier = 1f;
    public int internalSpeedModifiedTurn;
    
    public float internalDamageModifier = 1f;
    public int internalDamageModifiedTurn;
    
    public float internalDamageMitigationModifier = 1f;
    public int internalDamageMitigationModifiedTurn;
    
    public float externalSpeedModifier = 1f;
    public int externalSpeedModifiedTurn;
    
    public float externalDamageModifier = 1f;
    public int externalDamageModifiedTurn;
    
    public float externalDamageMitigationModifier = 1f;
    public int externalDamageMitigationModifiedTurn;
    
    /// <summary>
    /// The internal values come from velocityModifier, damageModifier and damageMitigatedPercentage
    /// with their turn fields. The external values come from the pawn's external modifier fields.
    /// pawn.activeSkill must be non-null, or reading countdownToActive throws.
    /// </summary>
    public void ExtractData(PlayerPawn pawn) {
        position = pawn.transform.position;
        activeSkillCountdown = pawn.activeSkill.countdownToActive;
        internalSpeedModifier = pawn.velocityModifier;
        internalSpeedModifiedTurn = pawn.velocityModifiedTurn;
        internalDamageModifier = pawn.damageModifier;
        internalDamageModifiedTurn = pawn.damageModifiedTurn;
        internalDamageMitigationModifier = pawn.damageMitigatedPercentage;
        internalDamageMitigationModifiedTurn = pawn.damageMitigatedTurn;
        externalSpeedModifier = pawn.externalSpeedModifier;
        externalSpeedModifiedTurn = pawn.externalSpeedModifierTurnActive;
        externalDamageModifier = pawn.externalDamageModifier;
        externalDamageModifiedTurn = pawn.externalDamageModifierTurnActive;
        externalDamageMitigationModifier = pawn.externalDamageMitigatedPercentage;
        externalDamageMitigationModifiedTurn = pawn.externalDamageMitigatedTurnActive;
    }
    
    public void SerializeData (ES2Writer writer) {
        writer.Write(position);
        writer.Write(activeSkillCountdown);
        // Floors the modifier to hundredths and writes it as an int. For example, 1.257 becomes
        // 125.7, floors to 125, divides to 1.25 and multiplies back to 125. Negative values floor
        // downward, so -0.505 is written as -51.
        writer.Write((int)(Mathf.Floor(internalSpeedModifier * 100f) / 100f * 100f));
        writer.Write(internalSpeedModifiedTurn);
        writer.Write((int)(Mathf.Floor(internalDamageModifier * 100f) / 100f * 100f));
        writer.Write(internalDamageModifiedTurn);
        writer.Write((int)(Mathf.Floor(internalDamageMitigationModifier * 100f) / 100f * 100f));
        writer.Write(internalDamageMitigationModifiedTurn);
        writer.Write((int)(Mathf.Floor(externalSpeedModifier * 100f) / 100f * 100f));
        writer.Write(externalSpeedModifiedTurn);
        writer.Write((int)(Mathf.Floor(externalDamageModifier * 100f) / 100f * 100f));
        writer.Write(externalDamageModifiedTurn);
        writer.Write((int)(Mathf.Floor(externalDamageMitigationModifier * 100f) / 100f * 100f));
        writer.Write(externalDamageMitigationModifiedTurn);
    }
    
    /// <summary>
    /// Each Read must match the type and position of the corresponding Write in SerializeData,
    /// since the values carry no names.
    /// </summary>
    public void DeserializeData(ES2Reader reader) {
        position = reader.Read<Vector3>();
        activeSkillCountdown = reader.Read<int>();
        // Reverses the hundredths encoding, so a stored 125 becomes 1.25f.
        internalSpeedModifier = reader.Read<int>() * 0.01f;
        internalSpeedModifiedTurn = reader.Read<int>();
        internalDamageModifier = reader.Read<int>() * 0.01f;
        internalDamageModifiedTurn = reader.Read<int>();
        internalDamageMitigationModifier = reader.Read<int>() * 0.01f;
        internalDamageMitigationModifiedTurn = reader.Read<int>();
        externalSpeedModifier = reader.Read<int>() * 0.01f;
        externalSpeedModifiedTurn = reader.Read<int>();
        externalDamageModifier = reader.Read<int>() * 0.01f;
        externalDamageModifiedTurn = reader.Read<int>();
        externalDamageMitigationModifier = reader.Read<int>() * 0.01f;
        externalDamageMitigationModifiedTurn = reader.Read<int>();
    }
}
