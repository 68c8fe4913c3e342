/// <summary>
/// Trap contract with parameterless Trigger and Destroy operations.
/// </summary>
public interface ITrap
{
    void Trigger();
    void Destroy();
}
