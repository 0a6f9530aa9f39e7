/// <summary>
/// 8向动画
/// </summary>
public enum ActionEightDir : byte
{
    Front = 0,
    LeftFront = 1,
    Left = 2,
    LeftBack = 3,
    Back = 4,
    /// <summary>
    /// The right-hand values run front to back again after Back, so the order does not go round a
    /// circle, and adding or subtracting 1 does not turn to the next neighbour.
    /// </summary>
    RightFront = 5,
    Right = 6,
    RightBack = 7,

    /// <summary>
    /// Max equals the number of directions and is not itself a direction.
    /// </summary>
    Max = 8
};

/// <summary>
/// 4向动画
/// </summary>
public enum ActionFourDir : byte
{
    [EnumDesc("下")]
    Down = 0,
    [EnumDesc("左")]
    Left = 1,
    [EnumDesc("右")]
    Right = 2,
    [EnumDesc("上")]
    Up = 3,
    Max = 4
}

/// <summary>
/// 6向动画
/// </summary>
public enum ActionSixDir : byte
{
    LeftFront = 0,
    Left = 1,
    LeftBack = 2,
    RightBack = 3,
    Right = 4,
    RightFront = 5,
    Max = 6
};

/// <summary>
/// 2向动画
/// </summary>
public enum ActionTwoDir : byte
{
    Left = 0,
    Right = 1,
    Max = 2
}
