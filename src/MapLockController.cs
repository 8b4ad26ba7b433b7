using UnityEngine;

public class MapLockController : ItemLockController {

	[Space(5)]
	public SceneLoading.Map map;
	public SceneLoading.Light light;

	
	/// <summary>
	/// The lock key is the map name and the light name joined by a space.
	/// </summary>
	public override void CheckMapLockState (SceneLoading.Map map)
	{
		this.map = map;
		base.CheckItemLockState(map.ToString() + " " + light.ToString());
	}

}
