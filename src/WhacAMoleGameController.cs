/*
 * Passes Run and Pause on to every hamster in the array, and routes presses on collider objects to
 * the matching hamster's hit check.
 */
using UnityEngine;

public class WhacAMoleGameController : MonoBehaviour 
{
    public GameObject hammerPrefab;
    public GameObject bombParticle;
	public HamsterController[] hamsters;
	
	private void Start()
	{
	
	}
	public void Run()
	{
		foreach(HamsterController hamster in hamsters )
		{
			hamster.Run();
		}
	}
	public void Pause()
	{
		foreach(HamsterController hamster in hamsters )
		{
			hamster.Pause();
		}
	}
	private void OnDown(SpriteLayerInputManager.TouchEvent evt)
	{
		if( WhacAMoleGameManager.instance.isRunningGame )
		{
			// An object named "Col" followed by a number maps to that index, so a press on "Col2"
			// parses "2" and checks hamsters[2]. Presses are ignored while no round is running.
			if(evt.pressObject.name.IndexOf("Col")==0)
			{
                int index = int.Parse(evt.pressObject.name.Substring(3));
				
				HamsterController hamster = hamsters[index];
				
				hamster.CheckHit();
				
			}
		}
	}
}
