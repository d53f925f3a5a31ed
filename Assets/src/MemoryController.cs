/*
 * Forces garbage collection whenever the main window changes; a memory warning message also
 * unloads unused assets first.
 */
using UnityEngine;
using System.Collections;

public class MemoryController : MonoBehaviour
{
	[HideInInspector]	public bool WillGarbageCollectionCheckContinue;
	
	void Awake()
	{
        LegendaryTeam.Instance.MainWindowChanged += MemoryController_MainWindowChanged;
	}

	void Start()
	{
	}

    private void MemoryController_MainWindowChanged(LegendaryTeamWindows currWindow)
    {
        System.GC.Collect();
    }
	

	/// <summary>
	/// Polls every two seconds while the flag stays set, collecting only when the current frame
	/// count is a multiple of 30.
	/// </summary>
	IEnumerator GarbageCollectionCheck()
	{
		while (WillGarbageCollectionCheckContinue)
		{
			if ( Time.frameCount % 30 == 0)
			{
				System.GC.Collect();
			}
			
			yield return new WaitForSeconds(2f);
		}
	}
		
	public void ReceivedMemoryWarning(string message)
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
