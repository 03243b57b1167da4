using System.Collections;
using UnityEngine;

/// <summary>An effect prefab the EffectManager keeps in a pool: plays its particle system, then goes back to sleep.</summary>
public class PooledParticleSystem : MonoBehaviour
{
	[SerializeField] private ParticleEffectType effectType;

	public ParticleEffectType EffectType
	{
		get { return effectType; }
	}

	/// <summary>Whether the effect is free for another emission.</summary>
	public bool Available
	{
		get { return !gameObject.activeSelf; }
	}

	/// <summary>Shows the effect at the position for its duration.</summary>
	public void Emit(Vector3 position)
	{
		transform.position = position;
		gameObject.SetActive(true);

		ParticleSystem particles = GetComponent<ParticleSystem>();
		float duration = 1f;
		if (particles != null)
		{
			particles.Play();
			duration = particles.duration;
		}
		StartCoroutine(Release(duration));
	}

	public void Stop()
	{
		StopAllCoroutines();
		ParticleSystem particles = GetComponent<ParticleSystem>();
		if (particles != null)
		{
			particles.Stop();
		}
		gameObject.SetActive(false);
	}

	private IEnumerator Release(float duration)
	{
		yield return new WaitForSeconds(duration);
		Stop();
	}
}
