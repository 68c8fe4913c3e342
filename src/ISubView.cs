/// <summary>
/// Sub-view hooks for initialization and deinitialization, both parameterless.
/// </summary>
public interface ISubView
{
    void OnInit();
    void OnDeinit();
}
