using UnityEngine;

public class Revealable : Resident
{
    public override void UpdateResident()
    {
		//Sprite update is handled in cell to save update time.
    }
}
