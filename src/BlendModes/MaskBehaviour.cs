/*
 * Names two mask behaviours with fixed values, Cutout as 0 and Normal as 1.
 */
namespace BlendModes
{
    public enum MaskBehaviour
    {
        Cutout = 0,
        Normal = 1
    }
}
