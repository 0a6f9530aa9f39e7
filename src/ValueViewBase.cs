/*
 * Named values set on a view element (in its view file), read as strings by the code that uses
 * the element.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValueViewBase : MonoBehaviour
{
    public List<ViewValueItem> ValueList = new List<ViewValueItem>();

    public string Getstring(string name)
    {
        foreach (ViewValueItem item in ValueList)
        {
            if (item.Name == name)
            {
                return item.Val;
            }
        }
        return string.Empty;
    }
}
