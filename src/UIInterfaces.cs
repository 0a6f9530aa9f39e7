/// <summary>
/// Small UI contracts: refresh a badge, choose a server by index, perform an action, and refresh or
/// reset a scroll item.
/// </summary>
public interface IBadgeUI
{
    void FreshBadge();
}

public interface IChooseServer
{
    void ChooseServer(int serverIdx);
}

public interface IDoAct
{
    void DoAct(DoActData actData);
}

public interface IFitScrollWindow
{
    void FreshFitScrollItem(int index);
    void Reset();
}
