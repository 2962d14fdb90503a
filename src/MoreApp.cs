/*
 * Builds the scrollable list of other apps from VGLib.vgLib.MoreApp. ShowMoreApp either reveals a
 * no-data text or starts Spawner, which sizes the Container and creates one prefab per entry, one
 * per frame, in pairs that share a 295-unit slot. Each new tile's Item component gets its entry
 * through SetItem, which shortens the texts, adds star icons and downloads the thumbnail into a
 * sprite made at runtime. HideMoreApp tears down every spawned Item, including its sprite and
 * texture, and deactivates the panel. Layout follows Input.deviceOrientation at spawn time:
 * landscape lays slots out along x, and every other orientation lays them out along y.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Fills one app tile from a MoreVo and owns the Sprite and Texture2D it creates, which DestroyItem
/// releases.
/// </summary>
public class Item : MonoBehaviour
{
    /// <summary>
    /// Besides capping the title length, this value is reused by setStar as the spacing in units
    /// between star icons.
    /// </summary>
    private const int TITLE_CHAR_LIMIT = 15;
    private const int DES_CHAR_LIMIT = 50;

    private MoreVo item;
    public UnityEngine.UI.Text Description;
    public UnityEngine.UI.Text Title;
    public UnityEngine.UI.Image image;
    public GameObject Star;
    private Sprite sprite;
    private Texture2D text2d;
    WWW www;

    /// <summary>
    /// MoreApp calls this right after instantiation. star is parsed with Int32.Parse, so a
    /// non-numeric value throws here and the image coroutine below never starts.
    /// </summary>
    public void SetItem(MoreVo _item)
    {
        item = _item;
        Description.text = getLimit(item.description, DES_CHAR_LIMIT);
        Title.text = getLimit(item.title, TITLE_CHAR_LIMIT);
        setStar(Int32.Parse(item.star));
        StartCoroutine(LoadImage());
    }

    private void setStar(int stars)
    {
        // Only LandscapeLeft and LandscapeRight take this branch; portrait, face up, face down and
        // unknown orientations all use the row laid along x below.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight || Input.deviceOrientation == DeviceOrientation.LandscapeLeft) // Orientation = Landscape)
        {
            // The loop starts at 1, so a rating of n adds n - 1 Star copies. Each is shifted 15
            // units per index: for 4 stars the copies sit at +15, +30 and +45 on y.
            for (int i = 1; i < stars; i++)
            {
                GameObject obj = Instantiate(Star) as GameObject;
                obj.transform.SetParent(transform, false);
                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, rect.anchoredPosition.y + TITLE_CHAR_LIMIT * i);
            }
        }
        else
        {
            for (int i = 1; i < stars; i++)
            {
                GameObject obj = Instantiate(Star) as GameObject;
                obj.transform.SetParent(transform, false);
                RectTransform rect = obj.GetComponent<RectTransform>();
                // Same spacing along x: the i-th copy moves 15 * i units right of the prefab's own
                // position.
                rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + TITLE_CHAR_LIMIT * i, rect.anchoredPosition.y);
            }
        }
    }

    /// <summary>
    /// Downloads item.thumbnailUrl and, on success, turns the bytes into a sprite with its pivot at
    /// the centre of the texture.
    /// </summary>
    IEnumerator LoadImage()
    {
        string URL = item.thumbnailUrl;
        if (URL.LastIndexOf('.') == 4)
            URL = string.Empty;
        www = new WWW(URL);
        yield return www;

        if (www.error == null)
        {
            // The 1x1 texture is only a placeholder, because Texture2D.LoadImage resizes it to the
            // decoded image.
            text2d = new Texture2D(1, 1, TextureFormat.RGB24, false);
            text2d.LoadImage(www.bytes);
            yield return new WaitForSeconds(0.5f);
            sprite = Sprite.Create(text2d, new Rect(0, 0, text2d.width, text2d.height), new Vector2(0.5f, 0.5f));
            sprite.name = item.title;
            image.sprite = sprite;
            // The tile's second child is removed only after a successful download, once the
            // thumbnail is in place.
            Destroy(transform.GetChild(1).gameObject);
            www.Dispose();
        }
        else
            www.Dispose();
    }

    /// <summary>
    /// Cuts the text to limit characters and appends an ellipsis: a 20-character title with limit
    /// 15 becomes its first 15 characters plus "...", 18 in all. Strings of length limit or less
    /// come back unchanged.
    /// </summary>
    private string getLimit(string input, int limit)
    {
        if (input.Length > limit)
        {
            return input.Substring(0, limit) + "...";
        }

        return input;
    }

    /// <summary>
    /// The sprite and texture are runtime assets not owned by the GameObject, so destroying the
    /// object alone would not release them.
    /// </summary>
    public void DestroyItem()
    {
        Destroy(sprite);
        Destroy(text2d);
        Destroy(gameObject);
    }

    public void ItemClick()
    {
        Application.OpenURL(item.appUrl);
    }
}

public class MoreApp : MonoBehaviour
{

    public List<GameObject> MoreAppItem;
    public GameObject[] ItemPrefab;
    public GameObject TextDataMore;
    public GameObject Container;
    /// <summary>
    /// tmp and mrect are scratch fields reused across calls. The InsItem methods overwrite mrect
    /// with each new tile's RectTransform, so Spawner must finish with the Container's rect before
    /// its loop.
    /// </summary>
    GameObject tmp;
    RectTransform mrect;
    float contentSize;
    IEnumerator Spawner()
    {
        int count = 8; // At least we have 8 apps :)
        if (count < VGLib.vgLib.MoreApp.Count)
            count = VGLib.vgLib.MoreApp.Count;
        // Slots hold two entries, and odd counts round up: 8 entries give 4 * 295 = 1180, and 11
        // give 6 * 295 = 1770.
        contentSize = (count / 2 + (count % 2)) * 295; // So we have more scroll :)
        mrect = Container.GetComponent<RectTransform>();
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight) // Orientation = Landscape)
        {
            // For 8 entries the container becomes 1040 wide and sits at x = 590, half the content
            // size.
            mrect.sizeDelta = new Vector2(contentSize - 140, mrect.sizeDelta.y);
            mrect.anchoredPosition = new Vector2(contentSize / 2, mrect.anchoredPosition.y);
            //Instance appItems
            int slot = 0;

            for (int i = 0; i < VGLib.vgLib.MoreApp.Count; i++)
            {
                // Even indices use prefab 0 on the positive side, and odd ones use prefab 1 on the
                // mirrored side. slot advances only after the odd one, so entries 0 and 1 share
                // slot 0, and 2 and 3 share slot 1.
                if (i % 2 == 0)
                {
                    InsItemHorizontal(i, slot, ItemPrefab[0], true, 1);
                }
                else
                {
                    InsItemHorizontal(i, slot, ItemPrefab[1], true, -1);
                    slot++;
                }

                // Yielding after each tile spreads instantiation and thumbnail requests over
                // successive frames.
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            mrect.sizeDelta = new Vector2(mrect.sizeDelta.x, contentSize + 10); // So we have more scroll :)
            // For 8 entries the container is anchored at y = -(1180 / 2) - 140 = -730.
            mrect.anchoredPosition = new Vector2(mrect.anchoredPosition.x, -contentSize / 2 - 140);
            //Instance appItems
            int slot = 0;

            for (int i = 0; i < VGLib.vgLib.MoreApp.Count; i++)
            {
                if (i % 2 == 0)
                {
                    InsItemVertical(i, slot, ItemPrefab[0], true, 1);
                }
                else
                {
                    InsItemVertical(i, slot, ItemPrefab[1], true, -1);
                    slot++;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }

    void InsItemHorizontal(int index, int slot, GameObject prefab, bool setItem, int side)
    {
        tmp = Instantiate(prefab) as GameObject;
        mrect = tmp.GetComponent<RectTransform>();
        mrect.SetParent(Container.transform, false);

        // x steps 295 units per slot, while y keeps the prefab's own value, negated for the second
        // tile of a pair.
        mrect.anchoredPosition = new Vector2(slot * 295, side * mrect.anchoredPosition.y);

        // The mirrored tile gets fixed top and bottom insets in place of the prefab's.
        if (side < 0)
        {
            //adjust height
            mrect.offsetMax = new Vector2(mrect.offsetMax.x, -20);
            mrect.offsetMin = new Vector2(mrect.offsetMin.x, 10);
        }
        if (setItem)
        {
            tmp.GetComponent<Item>().SetItem(VGLib.vgLib.MoreApp[index]);
        }

        MoreAppItem.Add(tmp);
    }

    void InsItemVertical(int index, int slot, GameObject prefab, bool setItem, int side)
    {
        tmp = Instantiate(prefab) as GameObject;
        mrect = tmp.GetComponent<RectTransform>();
        mrect.SetParent(Container.transform, false);

        // Vertical counterpart: slots step 295 units downward and x is mirrored for the second
        // tile.
        mrect.anchoredPosition = new Vector2(side * mrect.anchoredPosition.x, -slot * 295);

        if (side < 0)
        {
            mrect.offsetMax = new Vector2(-20, mrect.offsetMax.y);
            mrect.offsetMin = new Vector2(10, mrect.offsetMin.y);
        }
        if (setItem)
        {
            tmp.GetComponent<Item>().SetItem(VGLib.vgLib.MoreApp[index]);
        }
        MoreAppItem.Add(tmp);
    }

    /// <summary>
    /// The list itself is kept here; ShowMoreApp replaces it with a new one before the next spawn.
    /// </summary>
    public void HideMoreApp()
    {
        if (TextDataMore.activeSelf)
            TextDataMore.SetActive(false);
        for (int i = 0; i < MoreAppItem.Count; i++)
        {
            MoreAppItem[i].GetComponent<Item>().DestroyItem();
        }
        gameObject.SetActive(false);
    }

    public void ShowMoreApp()
    {
        // With no entries, only the no-data text is shown and nothing is spawned.
        if (VGLib.vgLib.MoreApp.Count <= 0)
        {
            TextDataMore.SetActive(true);
        }
        else
        {
            MoreAppItem = new List<GameObject>();
            StartCoroutine(Spawner());
        }

    }
}
