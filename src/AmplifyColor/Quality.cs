/*
 * Defines two quality levels with fixed values, Mobile as 0 and Standard as 1.
 */
namespace AmplifyColor
{
    public enum Quality
    {
        Mobile = 0,
        Standard = 1
    }
}
