/*
 * Turns a set of blend mode effects on only at the high graphic level and off at medium and low.
 * It reads the shared level from StaticValues when it starts, then applies it again whenever that
 * level changes during play.
 */
using UnityEngine;
using BlendModes;


public class BlendModeManager : MonoBehaviour
{
    public BlendModeEffect[] blendMode;
    private Setting.GraphicLevel lastGraphicLevel;

    void Start()
    {
        SetBlendMode();
    }

    /// <summary>
    /// A level that no case matches leaves the effects as they were, but it is still cached below
    /// so Update stops retrying it.
    /// </summary>
    void SetBlendMode()
    {
        switch (StaticValues.graphicLevel)
        {
            case Setting.GraphicLevel.high:
                foreach (var item in blendMode)
                {
                    item.enabled = true;
                }
                break;
            case Setting.GraphicLevel.low:
                foreach (var item in blendMode)
                {
                    item.enabled = false;
                }
                break;
            case Setting.GraphicLevel.medium:
                foreach (var item in blendMode)
                {
                    item.enabled = false;
                }
                break;
        }
        lastGraphicLevel = StaticValues.graphicLevel;
    }

    /// <summary>
    /// Polls every frame, but comparing against the cached level means the effects are only touched
    /// on the frame the level changes.
    /// </summary>
    void Update()
    {
        if (lastGraphicLevel != StaticValues.graphicLevel)
        {
            SetBlendMode();
        }
    }
}
