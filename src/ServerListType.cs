/// <summary>
/// Two server-list kinds: login-related data, or servers shown to the player.
/// </summary>
public enum ServerListType
{
    OldLogin = 0,   //可以登录操作相关信息        
    NewLogin = 1,   //能显示的服务器列表（未维护的、新服、爆满、推荐）
    NORMAL = OldLogin,  //选服后关闭窗口的方式，即账号登录
}
