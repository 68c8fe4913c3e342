/// <summary>
/// Buff logic contract taking buff data and a role in Init, a time in Update and Replace; also
/// disposable.
/// </summary>
public interface IBuffLogic:System.IDisposable
{
    void Init(BaseBuffData data, Role role);
    void Update(float time);
    void Replace(float time, BaseBuffData data);
    void Close();
    BaseBuffData GetBuffData();
}
