/*
 * Flies a flamingo from its stored start to a point 5000 right and 3500 up in local space. A
 * leader starts every other flamingo in its list too.
 */
using UnityEngine;

public class Flamingo : ActualMapElement
{
    [SerializeField]
    private float smooth;

    [SerializeField]
    private Flamingo[] flamingos;

    [SerializeField]
	private bool leader;

	private Vector3 destination;
    
    public Vector3 InitialPosition
    {
        get { return initialPosition; }
        set { initialPosition = value; }
    }

    private Vector3 initialPosition;

    private void Awake()
    {        
        initialPosition = transform.localPosition;
        destination = new Vector3(transform.localPosition.x + 5000, transform.localPosition.y + 3500, transform.localPosition.z);
    }

    public override void Activate(bool firstTime = false)
    {                
		if(leader)
		{
			foreach(var flamingo in flamingos)
			{
                // Skipping itself stops the leader from activating itself twice.
                if (flamingo == this)
                {
                    continue;
                }

				flamingo.Activate();
			}
		}

        // Each flight restarts from the stored start. MoveTowards covers smooth units per second
        // for 10 seconds.
        transform.localPosition = initialPosition;
        StartCoroutine(Move(transform, destination, 10, smooth));
    }
}
