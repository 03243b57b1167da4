using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Emits particle effects by type from pools of the effect prefabs (Resources/Prefabs/Effects, each with a
/// PooledParticleSystem naming its type).
/// </summary>
public class EffectManager : Singleton<EffectManager>
{
	private const string EffectFolder = "Prefabs/Effects";

	[SerializeField] private List<PooledParticleSystem> effectPrefabs = new List<PooledParticleSystem>();

	private readonly Dictionary<ParticleEffectType, List<PooledParticleSystem>> pools = new Dictionary<ParticleEffectType, List<PooledParticleSystem>>();
	private PooledParticleSystem previewEffect;

	/// <summary>Plays an effect of the type at the world position and returns its transform.</summary>
	public Transform EmitAt(ParticleEffectType type, Vector3 position)
	{
		PooledParticleSystem effect = GetFree(type);
		effect.Emit(position);
		if (type == ParticleEffectType.MatchParticle)
		{
			previewEffect = effect;
		}
		return effect.transform;
	}

	/// <summary>Stops the last match effect shown (the one a drag preview may leave running).</summary>
	public void StopPreviewEffect()
	{
		if (previewEffect != null && !previewEffect.Available)
		{
			previewEffect.Stop();
		}
		previewEffect = null;
	}

	private PooledParticleSystem GetFree(ParticleEffectType type)
	{
		List<PooledParticleSystem> pool;
		if (!pools.TryGetValue(type, out pool))
		{
			pool = new List<PooledParticleSystem>();
			pools[type] = pool;
		}

		foreach (PooledParticleSystem pooled in pool)
		{
			if (pooled != null && pooled.Available)
			{
				return pooled;
			}
		}

		PooledParticleSystem prefab = FindPrefab(type);
		if (prefab == null)
		{
			return null;
		}

		PooledParticleSystem created = Instantiate(prefab);
		created.transform.parent = transform;
		created.gameObject.SetActive(false);
		pool.Add(created);
		return created;
	}

	private PooledParticleSystem FindPrefab(ParticleEffectType type)
	{
		if (effectPrefabs.Count == 0)
		{
			foreach (GameObject prefab in Resources.LoadAll<GameObject>(EffectFolder))
			{
				PooledParticleSystem pooled = prefab.GetComponent<PooledParticleSystem>();
				if (pooled != null)
				{
					effectPrefabs.Add(pooled);
				}
			}
		}

		foreach (PooledParticleSystem prefab in effectPrefabs)
		{
			if (prefab != null && prefab.EffectType == type)
			{
				return prefab;
			}
		}
		return null;
	}
}
