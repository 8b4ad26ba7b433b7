/*
 * Turns map detail on or off to match StaticValues.graphicLevel. It applies the level on Start and
 * again whenever the level changes.
 */
using UnityEngine;

public class MapOptimezer : MonoBehaviour {
    public GameObject[] high, medium, low;
    public Cloth[] flags;
    /// <summary>
    /// Caches the applied level so that Update does work only on a change.
    /// </summary>
    private Setting.GraphicLevel lastGraphicLevel;
    // Use this for initialization
    void Start() {
        lastGraphicLevel = StaticValues.graphicLevel;
        // A level other than low, medium or high leaves every object as it is in the scene.
        if (lastGraphicLevel == Setting.GraphicLevel.low) {
            SetLow();
        } else if (lastGraphicLevel == Setting.GraphicLevel.medium) {
            SetMedium();
        } else if (lastGraphicLevel == Setting.GraphicLevel.high) {
            SetHigh();
        }
    }

    // Update is called once per frame
    void Update() {

        // The level is polled each frame instead of pushed, so a settings change takes effect on
        // the next frame.
        if (lastGraphicLevel != StaticValues.graphicLevel) {
            lastGraphicLevel = StaticValues.graphicLevel;
            if (lastGraphicLevel == Setting.GraphicLevel.low) {
                SetLow();
            } else if (lastGraphicLevel == Setting.GraphicLevel.medium) {
                SetMedium();
            } else if (lastGraphicLevel == Setting.GraphicLevel.high) {
                SetHigh();
            }
        }
    }

    /// <summary>
    /// High turns on everything: high and medium objects and the flag cloth.
    /// </summary>
    private void SetHigh() {
        if (high != null) {
            foreach (GameObject g in high) {
                g.SetActive(true);
            }
        }
        if (flags != null) {
            foreach (Cloth c in flags) {
                c.enabled = true;
            }
        }
        if (medium != null) {
            foreach (GameObject g in medium) {
                g.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Medium hides only the high objects and keeps the flags and the medium objects.
    /// </summary>
    private void SetMedium() {
        if (high != null) {
            foreach (GameObject g in high) {
                g.SetActive(false);
            }
        }
        if (flags != null) {
            foreach (Cloth c in flags) {
                c.enabled = true;
            }
        }
        if (medium != null) {
            foreach (GameObject g in medium) {
                g.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Low hides both object groups and stops the cloth simulation, which also pauses FlagWind's
    /// updates.
    /// </summary>
    private void SetLow() {
        // Each null check lets a map leave any group unassigned.
        if (high != null) {
            foreach (GameObject g in high) {
                g.SetActive(false);
            }
        }
        if (flags != null) {
            foreach (Cloth c in flags) {
                c.enabled = false;
            }
        }
        if (medium != null) {
            foreach (GameObject g in medium) {
                g.SetActive(false);
            }
        }
    }
}
