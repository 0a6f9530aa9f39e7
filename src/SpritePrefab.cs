/*
 * A sprite atlas: GetSprite finds a sprite of the atlas by name; art that is not in the atlas is
 * a blank placeholder of that name.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpritePrefab : MonoBehaviour
{
    public List<Sprite> SpriteList = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        Sprite sprite = SpriteList.Find(s => s != null && s.name == name);
        if (sprite == null)
        {
            sprite = Resources.Load<Sprite>("Part/" + name);
            SpriteList.Add(sprite);
        }
        return sprite;
    }
}
