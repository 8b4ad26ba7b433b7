/*
 * Only holds an inspector-assigned input field object; it has no behaviour.
 */
using UnityEngine;

public class CustomizePlateMenu : MonoBehaviour {
	public GameObject inputField;
}
