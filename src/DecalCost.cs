/*
 * Serializable data pairing a decal and car class with its prices.
 */
using UnityEngine;
using System;

[Serializable]
public class DecalCost
{
	public string carClass;
	public string decalName;
	public int silverCost;
	public int goldCost;
	public int bonus;
}
