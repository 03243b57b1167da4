using UnityEngine;

/// <summary>Gives the particle system on its object a start colour picked from the colours it is handed.</summary>
public class RandomParticleColor : MonoBehaviour
{
	[SerializeField] private Color32[] colors;

	public void SetColors(Color32[] colors)
	{
		this.colors = colors;

		ParticleSystem particles = GetComponent<ParticleSystem>();
		if (particles != null && colors.Length > 0)
		{
			particles.startColor = colors[Random.Range(0, colors.Length)];
		}
	}
}
