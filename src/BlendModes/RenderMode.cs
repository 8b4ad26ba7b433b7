/*
 * Three render modes with fixed values 0 to 2: Grab, UnifiedGrab and Framebuffer.
 */
namespace BlendModes
{
    public enum RenderMode
    {
        Grab = 0,
        UnifiedGrab = 1,
        Framebuffer = 2
    }
}
