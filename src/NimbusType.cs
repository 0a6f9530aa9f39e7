/// <summary>
/// Nimbus kinds; None, at 0, comes before the four named realms.
/// </summary>
public enum NimbusType
{
    None,
    /// <summary> 天界 </summary>
    QingLong,
    /// <summary> 人界 </summary>
    ZhuQue,
    /// <summary> 异界 </summary>
    BaiHu,
    /// <summary> 仙界 </summary>
    XuanWu,
}
