// Stand-in for LLogger: LLogger.Debug, the game's logger, aliased as Debug in four files that call none of its members.
namespace LLogger
{
    public static class Debug
    {
    }
}
