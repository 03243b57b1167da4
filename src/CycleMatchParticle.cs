/*
 * Lets a button cycle the default match particle through the prefabs in Resources/Prefabs/Effects.
 * It starts from the prefab named "Match Particle" and shows the current name on an optional
 * label.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CycleMatchParticle : MonoBehaviour
{
	int currentIndex;
	[SerializeField] UILabel label;
	List<string> particleNames = new List<string>();
	
	void Start()
	{
		var particles = Resources.LoadAll<GameObject>("Prefabs/Effects/");
		
		particleNames.AddRange(particles.Select(g => g.name).ToList());
		currentIndex = particleNames.FindIndex(n => n == "Match Particle");

		Singleton<GlobalController>.Instance.DefaultMatchParticleName = particleNames[currentIndex];

		if(label)
		{
			label.text = "Current: " + Singleton<GlobalController>.Instance.DefaultMatchParticleName;
		}
	}
	
	void OnClick()
	{
		// Wraps from the last index back to 0, so with 3 prefabs the order is 0, 1, 2, 0.
		currentIndex = currentIndex < particleNames.Count - 1 ? currentIndex + 1 : 0;
		
		Singleton<GlobalController>.Instance.DefaultMatchParticleName = particleNames[currentIndex];

		if(label)
		{
			label.text = "Current: " + Singleton<GlobalController>.Instance.DefaultMatchParticleName;
		}
	}
}
