/*
 * Holds the game's score and creature counts; Awake publishes the latest instance in
 * currentInstance for other code to read.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager currentInstance;

    public int CurrentScore;
    public int ScoreInOneShoot;
    public int CurrentDragon;
    public int DragonTarget;
    public int EatRainbow;
    public int EatExtend;
    public int EatPencil;
    public int EatBomb;

    void Awake()
    {
        currentInstance = this;
    }
}
