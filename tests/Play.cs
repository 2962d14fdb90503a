using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through host/'s scenes, as the player would.</summary>
static class Play
{
    static Play()
    {
        Scenes.Register();
    }

    /// <summary>A fresh start from the first scene, then the game scene on a level given as rows of IDs.</summary>
    public static void Game(int moves, params string[] rows)
    {
        Game(Level(moves, rows));
    }

    /// <summary>Stores a test level as level 900.</summary>
    public static int Level(int moves, params string[] rows)
    {
        MapData.levelData[900] = MapData.Level(rows);
        MapData.moveData[900] = moves;
        return 900;
    }

    public static void Game(int level, GlobalData.GameMode mode = GlobalData.GameMode.MOVE_MODE)
    {
        Start();
        GlobalData.currentLevel = level;
        GlobalData.gameMode = mode;
        Player.Load("GameScene");
        Until(() => Gameplay != null && Gameplay.GameStarted);
        Player.Run(1f);
    }

    public static void Start()
    {
        Player.Reset();
        Bubble.dropCount = 0;
        Player.Load(Scenes.First);
    }

    public static GameplayController Gameplay { get { return GameplayController.Instance; } }
    public static GameManager Manager { get { return GameManager.currentInstance; } }
    public static GameSceneController Scene { get { return GameSceneController.instance; } }
    public static List<Bubble> Board { get { return Gameplay._board.getBubbleList().Where(b => b != null).ToList(); } }
    public static Bubble At(int column, int row) { return Board.FirstOrDefault(b => b._positionX == column && b._positionY == -row); }

    /// <summary>Steps frames until the condition holds; fails after the given seconds, or when a script threw.</summary>
    public static void Until(Func<bool> condition, float seconds = 15)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60, "timed out");
            Player.Step();
        }
        Assert.Equal(0, Player.Errors);
    }

    /// <summary>Touches the screen at a world point.</summary>
    public static void Tap(Vector3 world)
    {
        Player.Tap(world.x * 80 + 240, world.y * 80 + 400);
        Player.Step();
    }

    /// <summary>Shoots at a world point and waits until the shot has landed on the board.</summary>
    public static void Shoot(Vector3 world)
    {
        Tap(world);
        Until(() => Gameplay._flyingBubble.Count == 0);
        Player.Run(0.1f);
    }

    /// <summary>The world point of a grid cell.</summary>
    public static Vector3 Cell(int column, int row)
    {
        Vector3 board = Gameplay._board.transform.position;
        return new Vector3(board.x + column * Bubble.BUBBLE_RADIUS + (row % 2) * Bubble.BUBBLE_RADIUS / 2, board.y - row * (Bubble.BUBBLE_RADIUS - 0.075f));
    }

    public static void ShootAt(int column, int row)
    {
        Shoot(Cell(column, row));
    }
}
