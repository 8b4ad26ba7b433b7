/*
 * Plain data holder for a car's engine, transmission, weight and nitro figures plus a class label.
 */
using UnityEngine;

public class LightCarInfo{

	public float power;
	public float torque;
	public float torqueRPM;
	public float transmission;
	public float weight;
	public float nitroTime;
	public float nitroAffect = 1;
	public string carClass = "";

}
