/// <summary>
/// Controller modes Destroy (0) and Status (1).
/// </summary>
public enum ControllerType
{
    Destroy,
    Status
}
