/*
 * Repeatedly checks the animation triggers, and for each one that has been rendered it randomly
 * starts the leader flamingo's flight. It stops after flamingoAppearences launches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FlamingoTriggerManager : MonoBehaviour 
{
	[SerializeField]
	private ActualMapElement leader;

	[SerializeField]
	private List<AnimationTrigger> triggers;

	[SerializeField]
	private int probability = 30;

	[SerializeField]
	private int flamingoAppearences = 2;

	[SerializeField]
	private GameObject original;

	private float retryInterval;
	private int launchCounter = 0;
	private Vector3 originalPosition;    

    private void Start()
    {        
        originalPosition = new Vector3(-2f, -1f, 0);
        StartCoroutine(LaunchBirds());
    }

	private IEnumerator LaunchBirds()
	{
		while(true)
		{		
			foreach (AnimationTrigger it in triggers)//Recorremos los triggers
			{
				if(it.Visible)
				{
					// Random.Range with int arguments excludes the upper bound, giving 0 to 98, so
					// probability 30 succeeds for 30 of 99 values.
					if (Random.Range(0, 99) < probability)//Rand para calcular el lanzamiento de la animación
					{
                        retryInterval = 20;

						original.transform.position = originalPosition;
						leader.Activate();
						// Only a launch clears the trigger, so a failed roll retries the same
						// trigger on the next pass.
						it.Visible = false;
                        launchCounter++;
					}
                    else
                    {
                        retryInterval = 10;
                    }
                    // Waits 20 seconds after a launch or 10 after a miss before checking the next
                    // trigger.
                    yield return new WaitForSeconds(retryInterval);

                    if (launchCounter >= flamingoAppearences) yield break;
				}
			}

			// Yields once per pass so that a pass with no rendered triggers does not loop within a
			// single frame.
			yield return null;
		}
	}
}
