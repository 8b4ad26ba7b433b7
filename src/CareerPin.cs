/*
 * Colours a career's map pin by its status. On enable it finds the career among its parents and
 * waits in a coroutine until the career has parsed its number. Careers beyond the next unlocked
 * one show a lock, and one whose bonus was taken shows a key. Passed careers get the passed
 * material. The rest are coloured by how the selected car's power meets the requirement.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class CareerPin : MonoBehaviour {
    public CareerBase careerController;
    public MeshRenderer pinMeshRenderer;
    public GameObject lockPin;
    public GameObject keyPin;
    float carPower;

    [Header("Pin Anim")]
    public Animator pinAnim;

    [Header("SunShine")]
    public GameObject sunShineObject;
    public Image sunShineImage;
    public Color easyModeColor;
    public Color hardModeColor;
    public Color superHardColor;
    public Color passedColor;

    void OnEnable() {
        sunShineObject.SetActive(false);
        pinAnim.enabled = false;
        if (careerController == null) {
            careerController = GetComponentInParent<CareerBase>();
        }
        carPower = SharedMenuData.GetSelectedCar().GetCarPower();
        if (careerController != null) {
            StartCoroutine(SetPinMaterial());
        }
    }

    IEnumerator SetPinMaterial() {
        // careerNumber stays zero until the career's Start names it, so the pin checks again each
        // frame.
        while (careerController.careerNumber == 0) {
            yield return null;
        }

        if (careerController.careerNumber > StaticValues.careerNumber + 1) {
            keyPin.SetActive(false);
            lockPin.SetActive(true);
        }
        // Runs after the lock check, so the key pin wins if both apply.
        if (careerController.isBonusGotten()) {
            lockPin.SetActive(false);
            keyPin.SetActive(true);
        }
        // A number equal to the unlocked count plus one is the current career, coloured by
        // difficulty; lower numbers are passed.
        if (careerController.careerNumber < StaticValues.careerNumber + 1) {
            pinMeshRenderer.material = CareerPinManager.instance.passedMissionMat; sunShineImage.color = passedColor;
        }
        else {
            switch (careerController.GetMissionDifficulty(SharedMenuData.GetSelectedCar())) {
                case CareerBase.CareerDifficulty.easy:
                    pinMeshRenderer.material = CareerPinManager.instance.easyMissionMat; sunShineImage.color = easyModeColor; break;
                case CareerBase.CareerDifficulty.hard:
                    pinMeshRenderer.material = CareerPinManager.instance.hardMissionMat; sunShineImage.color = hardModeColor; break;
                case CareerBase.CareerDifficulty.super_hard:
                    pinMeshRenderer.material = CareerPinManager.instance.superHardMissionMat; sunShineImage.color = superHardColor; break;
            }
        }
    }

    /// <summary>
    /// Highlights the pin by switching its glow object and animator together.
    /// </summary>
    public void SetSunShineActive(bool active) {
        sunShineObject.SetActive(active);
        pinAnim.enabled = active;
    }
}
