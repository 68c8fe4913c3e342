/// <summary>
/// Base of the game's modules. GameManager creates them, calls OnModuleInit once at start and
/// OnModuleResetData whenever the modules are reset.
/// </summary>
public class GameModule
{
    public virtual void OnModuleInit(GameManager mgr)
    {
    }

    public virtual void OnModuleResetData(GameManager mgr)
    {
    }
}
