/// <summary>
/// Particle effect kinds, with None as 0 and BombCreationParticle as 5.
/// </summary>
public enum ParticleEffectType
{
	None,
	MatchParticle,
	ExplosionParticle,
	MinigameParticle,
	PrizeParticle,
    BombCreationParticle
}
