/*
 * Drives whole games through the Play helpers and checks board layout, shot flight, popping,
 * dropping and the win and loss paths against the scene's labels and objects. Each test starts
 * with Play.Game, which resets the player, loads the game scene on a level and runs one second
 * past the start. Test levels are rows of IDs stored as level 900 with a move count. Shots go
 * through Play.ShootAt or Play.Tap, and Play.Until steps frames until a condition holds, failing
 * on time-out or on any script error.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void LevelAndBonusLevelLoadFromMapData()
    {
        Play.Game(1);
        Assert.Equal(MapData.levelData[1].Count, Play.Board.Count);
        foreach (int[] cell in MapData.levelData[1])
            Assert.Equal(cell[2], Play.At(cell[0], cell[1]).ID);
        Assert.Equal("15", Play.Gameplay.txtBubble.text);
        Assert.Equal("0/1", Play.Gameplay.txtTarget.text);
        int warp = BubblePrefabManager._instance.colorWarp;
        // The expected prefab shifts the colour index by the pool's warp and wraps within six:
        // with a warp of 4, (3 + 4) % 6 + 1 = 2, so Color2(Clone).
        Assert.Equal("Color" + ((3 + warp) % 6 + 1) + "(Clone)", Play.At(4, 0).ShowingPart.name);

        // Bonus level n is read at n + 100: its first creature is the target, the later ones are items.
        Play.Game(1, GlobalData.GameMode.BONUS_MODE);
        Assert.Equal(MapData.levelData[101].Count, Play.Board.Count);
        Assert.Equal(1, Play.Manager.DragonTarget);
        // Tags are read in board order, so the first ID-50 cell found is the one the comment above
        // calls the target.
        string[] tags = Play.Board.Where(b => b.ID == 50).Select(b => b.ShowingPart.tag).ToArray();
        Assert.Contains(tags[0], new[] { "SGreen", "SPink", "SBlue" });
        Assert.All(tags.Skip(1), tag => Assert.Contains(tag, new[] { "Rainbow", "Extend", "Pencil", "Bomb" }));
    }

    [Fact]
    public void ShotBouncesOffTheWallAndSnapsToTheGrid()
    {
        Play.Game(15, "1 0 0 0 0 0 0 0 0 50");
        // Play.Tap maps world to screen as x * 80 + 240 and y * 80 + 400, so this touches (160,
        // 280), below and left of centre, and the shot starts moving left.
        Play.Tap(new Vector3(-1, -1.5f));
        Bubble shot = Play.Gameplay._flyingBubble.Single();
        Assert.True(shot.velocity.x < 0);
        Play.Until(() => shot.velocity.x > 0);
        // At the moment of reversal the shot sits half a radius in from the left wall, checked to
        // three decimals.
        Assert.Equal(GameplayController.leftWall + Bubble.BUBBLE_RADIUS / 2, shot.transform.position.x, 3);
        Play.Until(() => Play.Gameplay._flyingBubble.Count == 0);
        // Grid rows are stored negated in _positionY, as Play.At also assumes, so the row is its
        // negation.
        int row = -shot._positionY;
        Assert.Same(shot, Play.At(shot._positionX, row));
        // Odd rows sit half a radius further right, and rows are spaced radius minus 0.075 apart:
        // column 3 on row 1 lands at 3.5 radii across.
        Assert.Equal(shot._positionX * Bubble.BUBBLE_RADIUS + row % 2 * Bubble.BUBBLE_RADIUS / 2, shot.transform.localPosition.x, 3);
        Assert.Equal(-row * (Bubble.BUBBLE_RADIUS - 0.075f), shot.transform.localPosition.y, 3);
        // One shot takes the count shown from the level's 15 down to 14.
        Assert.Equal("14", Play.Gameplay.txtBubble.text);
    }

    [Fact]
    public void ThreeOfAColourPopWithChainScores()
    {
        // Two ID-1 bubbles sit at columns 0 and 1, and the shot into column 2 completes a group of
        // three. Their labels 10, 10 and 20 add up to the awaited 40, leaving only the ID-50 cell.
        Play.Game(15, "1 1 0 0 0 0 0 0 0 50");
        Play.ShootAt(2, 0);
        Play.Until(() => Play.Manager.CurrentScore == 40);
        Assert.Equal(new[] { 50 }, Play.Board.Select(b => b.ID));
        Assert.Equal(new[] { "10", "10", "20" }, Player.Roots.Where(r => r.name == "ScoreText(Clone)").Select(r => r.transform.GetChild(0).GetComponent<TextMesh>().text).OrderBy(t => t));
    }

    [Fact]
    public void BubblesCutFromTheCeilingFallAndScoreAtTheDropkill()
    {
        // The ID-49 cells on row 1 hang only from the pairs at columns 0 and 1 and at 6 and 7, so
        // popping a pair cuts one loose. It leaves the board at once but scores its 100 only once
        // destroyed, and one drop fills an eighth of the gauge.
        Play.Game(15, "1 1 0 0 0 0 1 1 0 50", "49 0 0 0 0 0 49");
        Bubble hanging = Play.At(0, 1);
        Play.ShootAt(2, 0);
        Assert.DoesNotContain(hanging, Play.Board);
        Play.Until(() => hanging == null);
        Assert.Equal(40 + 100, Play.Manager.CurrentScore);
        Assert.Equal(0.125f, Play.Gameplay.SkillGauge.fillAmount);

        // A later drop starts a new chain: it scores 100 again, not 200.
        hanging = Play.At(6, 1);
        Player.Run(0.5f);
        Play.ShootAt(8, 0);
        Play.Until(() => hanging == null);
        // Each round adds 40 for the group and 100 for the drop, 280 in total.
        Assert.Equal(2 * (40 + 100), Play.Manager.CurrentScore);
    }

    [Fact]
    public void FreeingEveryCreatureWins()
    {
        // With three moves and the ID-50 cell boxed in at (4,1), the one shot that frees it ends
        // the game at once.
        Play.Game(3, "2 3 2 3 0 3 2 3 2 3", "0 0 0 0 50 0 0 0 0 0");
        Play.ShootAt(4, 1);
        Assert.True(Play.Gameplay.GameEnded);
        // The current level already reads one past the played level 900.
        Assert.Equal(901, GlobalData.currentLevel);
        // The two unused moves are either still counted or queued in listShootUp, which empties by
        // the time the win popup shows.
        Assert.Equal(2, Play.Gameplay.listShootUp.Count + Play.Gameplay.movesLeft);
        Play.Until(() => Play.Scene.WinPopup.activeSelf);
        Assert.Empty(Play.Gameplay.listShootUp);
        Assert.Equal("1/1", Play.Gameplay.txtTarget.text);
        Assert.True(Play.Manager.CurrentScore >= 200);
        Assert.Equal(Play.Manager.CurrentScore.ToString(), Play.Scene.txt_WScore.text);
        // The high score is stored under a key ending in the level number, here 900.
        Assert.Equal(Play.Manager.CurrentScore, PlayerPrefs.GetInt("HiScore900"));
    }

    [Fact]
    public void StoryModeWinScoresTheBubblesThatFallAtTheWin()
    {
        // Play.Level returns 900, so the same layout is played in story mode.
        Play.Game(Play.Level(15, "2 3 2 3 0 3 2 3 2 3", "0 0 0 0 50 0 0 0 0 0"), GlobalData.GameMode.STORY_MODE);
        Play.ShootAt(4, 1);
        Play.Until(() => Play.Scene.WinPopup.activeSelf);
        Player.Run(3f);
        Assert.True(Play.Manager.CurrentScore > 0);
        Assert.Equal(Play.Manager.CurrentScore.ToString(), Play.Scene.txt_WScore.text);
    }

    [Fact]
    public void CreatureCutLooseFromTheCeilingWins()
    {
        // The only ID-50 cell hangs below the pair at columns 0 and 1, and popping that pair drops
        // it, which alone wins.
        Play.Game(15, "1 1 0 0 0 0 0 0 0 0", "50");
        Play.ShootAt(2, 0);
        Assert.True(Play.Gameplay.GameEnded);
        Play.Until(() => Play.Scene.WinPopup.activeSelf);
    }

    [Fact]
    public void RunningOutOfMovesLosesThenPlayOnLeadsToTheLosePopup()
    {
        // One move and a shot at (5,0), away from the ID-2 and ID-3 pair, leaves no moves and no
        // win.
        Play.Game(1, "2 3 0 0 0 0 0 0 0 50");
        Play.ShootAt(5, 0);
        Assert.True(Play.Gameplay.GameEnded);
        Assert.True(Play.Scene.PlayOnPopup.activeSelf);
        Assert.Equal("DogSad", Play.Gameplay.DragonPosition.GetComponent<Animator>().state);
        // Declining play-on first plays the popup's PopupOut clip, and the lose popup appears only
        // frames later.
        Play.Scene.gameObject.SendMessage("ClosePlayOn");
        Assert.Equal("PopupOut", Play.Scene.PlayOnPopup.transform.GetChild(0).animation.clip);
        Play.Until(() => Play.Scene.LosePopup.activeSelf);
        Assert.False(Play.Scene.PlayOnPopup.activeSelf);
        Assert.Equal("l 900", Play.Gameplay.txt_levelPopLose.text);
    }

    [Fact]
    public void StoryModeBoardDescendsToTheAlertLineAndLoses()
    {
        // Column 0 is filled down eight rows so the lowest bubble starts near the alert line. In
        // story mode the move count is hidden and the board moves down after a shot.
        Play.Game(Play.Level(15, "1 0 0 0 0 0 0 0 0 50", "1", "1", "1", "1", "1", "1", "1", "1"), GlobalData.GameMode.STORY_MODE);
        Assert.False(Play.Gameplay.txtBubble.gameObject.activeSelf);
        float top = Play.Gameplay._board.transform.position.y;
        Play.Shoot(new Vector3(-1, 0));
        Assert.Equal(Play.Gameplay._board.Moves(), Play.Gameplay.movesLeft);
        Assert.True(Play.Gameplay._board.transform.position.y < top);
        // The descent can take up to 30 seconds, twice the default wait.
        Play.Until(() => Play.Gameplay.GameEnded, 30);
        Assert.True(Play.Gameplay.LowestBubblePos < Play.Gameplay.AlertLine.transform.position.y + Bubble.BUBBLE_RADIUS / 2);
        Assert.True(Play.Scene.PlayOnPopup.activeSelf);
    }
}
