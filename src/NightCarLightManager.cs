/*
 * Keeps the car body material's matcap intensity eased toward a base value, shifted by the car's
 * sideways position. LightChanger triggers set a new base value as the car drives through them.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class NightCarLightManager : MonoBehaviour {
    public float baseLightIntensity;
    private float currentLightIntensity;
    private Material mat;
    private Transform playerTransform;
    public int direction = 1;
    private bool inited;

    private IEnumerator Start() {
        // The 0.1-second wait happens before the CarBody-tagged object is looked up. Update does
        // nothing until inited is set.
        yield return new WaitForSeconds(0.1f);
        mat = GameObject.FindGameObjectWithTag("CarBody").GetComponent<MeshRenderer>().sharedMaterials[0];
        playerTransform = transform;
        currentLightIntensity = baseLightIntensity;
        inited = true;
    }

    private void Update() {
        if (!inited) return;

        float posX = playerTransform.position.x;
        // Each frame closes 8 × deltaTime of the remaining gap. For example, at 0.02 s per frame
        // that is 16 % of the gap.
        currentLightIntensity = Mathf.Lerp(currentLightIntensity, baseLightIntensity, 8 * Time.deltaTime);
        // The x offset adds posX × direction / 20. For example, x = 2 with direction 1 adds 0.1,
        // and direction -1 subtracts it.
        mat.SetFloat("_MatCapLookupIntensity", currentLightIntensity + posX * direction / 20);
    }

    private void OnTriggerEnter(Collider c) {
        if (c.gameObject.tag == "LightChanger") {
            // The trigger's BoxCollider center.y is read as the new base intensity.
            baseLightIntensity = c.gameObject.GetComponent<BoxCollider>().center.y;
        }
    }
}
