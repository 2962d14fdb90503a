using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the visual prefab of each bubble ID and the pools of effects and score labels.
/// </summary>
public class BubblePrefabManager : MonoBehaviour
{
    public static BubblePrefabManager _instance;

    public GameObject[] ColorPrefabs;	// the six colour arts
    public GameObject TransparentPrefab;	// 49
    public GameObject[] CreaturePrefabs;	// 50 with arg 0, tagged SGreen, SPink or SBlue
    public GameObject[] ItemPrefabs;	// 50 with arg above 0, tagged Rainbow, Extend, Pencil or Bomb
    public GameObject[] SpecialPrefabs;	// 51 to 64

    public GameObject EffBreakBubblePrefabs;
    public GameObject ScoreText;
    public GameObject LightDropPrefabs;

    public List<GameObject> ScoreList;
    public List<GameObject> ScoreListDrop;
    public List<GameObject> EffBreakBubbleList;
    public List<GameObject> LightDropList;

    // Shifts the colour art, so colour ID n shows colour (n + colorWarp) % 6 in each game.
    public int colorWarp;

    void Awake()
    {
        _instance = this;
        colorWarp = Random.Range(0, 6);
    }

    public static GameObject getPrefabs(int id, int arg)
    {
        if (id >= 1 && id <= 6)
            return _instance.ColorPrefabs[(id + _instance.colorWarp) % 6];
        if (id == 49)
            return _instance.TransparentPrefab;
        if (id == 50)
        {
            GameObject[] kinds = arg == 0 ? _instance.CreaturePrefabs : _instance.ItemPrefabs;
            return kinds[Random.Range(0, kinds.Length)];
        }
        return _instance.SpecialPrefabs[id - 51];
    }
}
