/// <summary>
/// A screen or popup opened through UIMgr.Show: Init builds it, OnRegister adds its event
/// handlers, OnUnRegister removes them and Exit takes it down.
/// </summary>
public abstract class ViewBase
{
    public abstract void Init();

    public virtual void OnRegister()
    {
    }

    public virtual void OnUnRegister()
    {
    }

    public virtual void Exit()
    {
    }
}
