/*
 * Builds an endless road from a fixed ring of map sections laid end to end along z. Two sections
 * are active at a time. Each call to NextMapInstantiate followed by destroyPreviousPart hides the
 * section left behind and moves it one spacing past the last one, so the sections keep cycling in
 * order. The static mt points at the live instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MapTiler : MonoBehaviour {

	public  static MapTiler mt;

	public  Transform[] mapParts;

	Transform currentMap;
	Transform waitForDestroyMap;

	public float z;
	public float changePositionAmount = 600;

	public  int index = -1;

	ArrayList currMapOpponet;
	ArrayList waitForDestroyMapOpponet;
	// Use this for initialization
	void Start () {
        if (SceneManager.GetSceneByName(StaticValues.GetSceneName()).IsValid())
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(StaticValues.GetSceneName()));
        }
        mt = this;
		if (index == -1) {
			index = UnityEngine.Random.Range (0, mapParts.Length);
		}
		// Starts one spacing back so the first section placed lands at z = 0; with three sections
		// and index 1, sections 1, 2 and 0 sit at 0, 600 and 1200.
		z = -changePositionAmount;
		for (int i = 0; i < mapParts.Length; i++) {
			SetPartPosition (mapParts [(index+i)%mapParts.Length]);
			mapParts [i].gameObject.SetActive (false);
		}
		currentMap = mapParts [ChangeIndex ()];
		currentMap.gameObject.SetActive (true);
		NextMapInstantiate ();
	}

	int ChangeIndex(){
		int temp = index;
		index++;
		if (index == mapParts.Length) {
			index = 0;		
		}
		return temp;
	}
	void SetPartPosition(Transform part){
		z += changePositionAmount;
		part.position = new Vector3 (0, 0, z);
	}
	public  void NextMapInstantiate(){
		waitForDestroyMap = currentMap;
		currentMap = mapParts[ChangeIndex()];
		currentMap.gameObject.SetActive (true);
	}
	/// <summary>
	/// Relies on NextMapInstantiate having set waitForDestroyMap first; z already holds the last
	/// section's position, so the hidden section goes one spacing beyond it.
	/// </summary>
	internal void destroyPreviousPart(){
		waitForDestroyMap.gameObject.SetActive (false);
		SetPartPosition(waitForDestroyMap);
		System.GC.Collect ();
	}
}
