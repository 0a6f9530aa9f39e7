/*
 * Byte codes for the network state: none, a cellular link, or WIFI.
 */
using UnityEngine;

public enum NetworkType : byte
{
    NONE = 0,//当前无信号               
    GPRS = 1,//ER2G
    WIFI = 2,//WIFI
}
