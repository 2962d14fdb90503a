using UnityEngine;

public class CreateButton : MonoBehaviour
{
    // The level the level-select screen starts at; -1 for its default.
    public static int StartPointIndex;
}
