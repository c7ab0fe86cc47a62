/// <summary>
/// Particle effects that can be attached to an object.
/// </summary>
public enum AttachedParticleType { CharacterHit, Deflect, Dirt, Gunfire, ItemHit }

/// <summary>
/// Particle effects that are played at a place in the world.
/// </summary>
public enum WorldParticleType { CharacterHit, Deflect, Dirt, Gunfire, ItemHit }

/// <summary>
/// Kinds of computer-controlled opponents.
/// </summary>
public enum CPUType { STANDARD, SHIELD }

/// <summary>
/// Who controls a character.
/// </summary>
public enum CharacterControlType { PLAYER, CPU, NETWORKED }

/// <summary>
/// Kinds of items.
/// </summary>
public enum ItemType { HEALTH_PACK }
