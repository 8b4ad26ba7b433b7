/*
 * Three mask settings with fixed values: Disabled (0), NothingButMask (1) and EverythingButMask
 * (2).
 */
namespace BlendModes
{
    public enum MaskMode
    {
        Disabled = 0,
        NothingButMask = 1,
        EverythingButMask = 2
    }
}
