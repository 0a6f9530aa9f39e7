/*
 * Which property an animation step drives: position, rotation, scale, color, size, a shader
 * parameter or alpha.
 */
using UnityEngine;

public enum AnimationType
{
    LocalPosition = 0,

    LocalRotation = 1,

    LocalScale = 2,

    Color = 3,

    WidthAndHeight = 4,

    WorldPosition = 5,
    //Vector4 矩阵的不均匀系数缩放
    ShaderAniParam = 6,

    //窗口的移动

    AnchoredPosition = 7,

    //用来做渐变的
    Alpha = 8
}
