/// <summary>
/// The player's settings. Values are stored in table G by name or number and read back with
/// Enum.Parse, so the order of each enum is part of the saved data.
/// </summary>
public class Setting
{
    /// <summary>
    /// Stored in "a1" as its number; the quality level used is the number + 6. unknown lets the
    /// splash screen choose one from the device memory.
    /// </summary>
    public enum GraphicLevel
    {
        low, medium, high, unknown
    }

    /// <summary>
    /// on is 0, which GameSoundController tests directly.
    /// </summary>
    public enum onOrOff
    {
        on, off
    }

    public enum ControlType
    {
        touch, tilt, auto_touch, auto_tilt
    }

    /// <summary>
    /// highVolume shares its number with onOrOff.on: the car sound played loud.
    /// </summary>
    public enum SoundDevice
    {
        highVolume
    }
}
