/*
 * Scene identifiers with fixed values 0 to 3, start scene through battle scene.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public enum SceneType
{
    StartScene = 0,     //启服场景
    LobbyScene = 1,     //主场景	
    LoadingScene = 2,   //加载场景
    BattleScene = 3,    //战斗场景
}
