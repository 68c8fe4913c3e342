/// <summary>
/// Listener requirement modes: DONT_REQUIRE_LISTENER is 0, REQUIRE_LISTENER is 1.
/// </summary>
public enum vp_GlobalEventMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
