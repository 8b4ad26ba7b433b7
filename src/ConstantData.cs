/// <summary>
/// Values shared by the menu windows.
/// </summary>
public static class ConstantData
{
    /// <summary>
    /// Seconds a window's "deactive" animation takes before the window is destroyed.
    /// </summary>
    public const float MENUWINDOW_CLOSING_ANIMATION_TIME = 0.25f;
}
