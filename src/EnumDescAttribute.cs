/*
 * The text label of an enum member: [EnumDesc("...")].
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
public class EnumDescAttribute : Attribute
{
    public string Desc { get; private set; }

    public EnumDescAttribute(string desc)
    {
        Desc = desc;
    }
}
