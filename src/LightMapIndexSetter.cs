/*
 * Saves the renderer's lightmap index and scale-offset on first Start, then restores them on later
 * starts if the index is outside 0 to 1000.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightMapIndexSetter : MonoBehaviour 
{
	public Vector4 offset;
	/// <summary>
	/// -1 means nothing is saved yet, so Start captures instead of restoring.
	/// </summary>
	public int index = -1;

	void Start () 
	{
		if (index == -1)
		{
			index = GetComponent<Renderer>().lightmapIndex;
			offset = GetComponent<Renderer>().lightmapScaleOffset;
		}else
		{
			if (GetComponent<Renderer>().lightmapIndex < 0 || GetComponent<Renderer>().lightmapIndex > 1000)
			{
				GetComponent<Renderer>().lightmapIndex = index;
				GetComponent<Renderer>().lightmapScaleOffset = offset;
			}
		}	
	}
}
