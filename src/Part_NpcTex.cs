/*
 * Shows an NPC half-body picture on the same object in one of two ways. The texture overload hides
 * any instantiated silhouette and draws a loaded texture through a RawImage that is added on
 * demand. The icon overload disables the RawImage and instantiates or reuses a silhouette prefab
 * picked from the icon index and sex. It then tints the silhouette's cloth by sect colour and its
 * weapon by weapon quality. The cached mPlayerTexObj is shared by both overloads, so switching to
 * texture mode only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

//Npc半身图Part
public class Part_NpcTex : MonoBehaviour
{
    int mCurIconIdx;
    ViewObj mPlayerTexObj;
    RawImage mRawImage;
    public void Init(WindowBase win, string texName)
    {
        if (mPlayerTexObj != null)
            mPlayerTexObj.View.gameObject.SetActive(false);
        SetRawImageEnable(true);
        mRawImage.texture = win.GetAsset<Texture>(SharedAsset.Instance.LoadSpritePart<Texture>(texName));
    }

    public void Init(WindowBase win, int iconIdx, Hero.Sex sex, Sect.SectType sect, int weaponQuality)
    {
        SetRawImageEnable(false);
        mCurIconIdx = iconIdx;
        string prefabName = HeadIcon.GetTexIcon(iconIdx, sex);
        // The instance is renamed to its prefab name after creation, so comparing names tells
        // whether the cached silhouette matches. If the prefab differs, the old instance is
        // destroyed and a new one is loaded.
        if (mPlayerTexObj != null && !prefabName.Equals(mPlayerTexObj.View.gameObject.name))
        {
            Destroy(mPlayerTexObj.View.gameObject);
            mPlayerTexObj = null;
        }
        if (mPlayerTexObj == null)
        {
            // The bundle path is the part-bundle prefix plus the lowercased prefab name; the asset
            // name keeps its original case.
            Object obj = win.GetAsset<Object>(SharedAsset.Instance.LoadAssetSync(BundleType.PartBundle.BundleDictName() + (prefabName).ToLower(), prefabName));
            if (obj != null)
            {
                GameObject go = Instantiate(obj, this.transform) as GameObject;
                TUtility.SetParent(go.transform, this.transform, false, true);
                mPlayerTexObj = new ViewObj(go.GetComponent<UIViewBase>());
                mPlayerTexObj.View.gameObject.name = prefabName;
            }
        }
        // If loading failed, the error is logged and the method returns with the RawImage already
        // disabled, so nothing is drawn.
        if (mPlayerTexObj == null)
        {
            TDebug.LogError(string.Format("没有此剪影:{0}", iconIdx));
            return;
        }
        if (mPlayerTexObj != null)
            mPlayerTexObj.View.gameObject.SetActive(true);
        mPlayerTexObj.ImageCloth.color = Sect.GetSectHeroColor(sect).Switch16ToColor();
        mPlayerTexObj.ImageWeapon.color = TUtility.GetColorByQuality(weaponQuality);
    }

    /// <summary>
    /// Disabling only looks up an existing RawImage and never adds one. Enabling adds the RawImage
    /// when it is missing, so the texture overload can rely on mRawImage being non-null.
    /// </summary>
    private void SetRawImageEnable(bool isEnable)
    {
        if (!isEnable)
        {
            if (mRawImage == null)
                mRawImage = base.gameObject.GetComponent<RawImage>();
            if (mRawImage != null)
                mRawImage.enabled = false;
        }
        else
        {
            if (mRawImage == null)
                mRawImage = base.gameObject.CheckAddComponent<RawImage>();
            mRawImage.enabled = true;
        }
    }

    /// <summary>
    /// Looks up the silhouette's child parts by name from its UIViewBase, once, when constructed.
    /// </summary>
    public class ViewObj
    {
        public UIViewBase View;
        public Transform Root;
        public Image ImageBg;
        public Image ImageCloth;
        public Image ImageWeapon;

        public ViewObj(UIViewBase view)
        {
            View = view;
            if (Root == null)
                Root = view.GetCommon<Transform>("Root");
            if (ImageBg == null)
                ImageBg = view.GetCommon<Image>("ImageBg");
            if (ImageCloth == null)
                ImageCloth = view.GetCommon<Image>("ImageCloth");
            if (ImageWeapon == null)
                ImageWeapon = view.GetCommon<Image>("ImageWeapon");
        }
    }
}
