/*
 * Plays small hand-built levels to check the special bubble IDs: pass-through, bonus items, ice,
 * egg, magic, black hole and the skill bubble. It also checks that pooled labels and effects are
 * handed back. Each level is rows of IDs given to Play.Game, and results are read off the board,
 * animator states and GameManager counters after the shot lands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpecialTests
{
    [Fact]
    public void ShotPassesThroughSeeThroughBubbles()
    {
        // The ID-49 cell at (4,1) sits below the gap in row 0, where the shot is aimed.
        Play.Game(15, "2 3 2 3 0 3 2 3 2 50", "0 0 0 0 49");
        Bubble seeThrough = Play.At(4, 1);
        Play.ShootAt(4, 1);
        Assert.DoesNotContain(seeThrough, Play.Board);
        Assert.True(seeThrough.isKilled);
        Assert.Equal("TransBubble", seeThrough.ShowingPart.GetComponent<Animator>().state);
        // Passing through frees nothing, so the freed count stays 0.
        Assert.Equal(0, Play.Manager.CurrentDragon);
    }

    [Fact]
    public void BonusItemCollectedInPassingIsCounted()
    {
        // Bonus mode reads level n at n + 100, so the layout goes in slot 1000, while
        // Play.Level(15) only sets the 15 moves for level 900.
        MapData.levelData[1000] = MapData.Level("2 3 2 3 0 3 2 3 2 50", "0 0 0 0 50");
        Play.Game(Play.Level(15), GlobalData.GameMode.BONUS_MODE);
        string tag = Play.At(4, 1).ShowingPart.tag;
        Play.ShootAt(4, 1);
        GameManager m = Play.Manager;
        // The item's tag picks which counter must read 1: a Pencil tag is index 2, so EatPencil.
        Assert.Equal(1, new[] { m.EatRainbow, m.EatExtend, m.EatPencil, m.EatBomb }[new[] { "Rainbow", "Extend", "Pencil", "Bomb" }.ToList().IndexOf(tag)]);
        Assert.Equal(0, m.CurrentDragon);
    }

    [Fact]
    public void IceNextToAPoppedBubbleThawsIntoItsColour()
    {
        Play.Game(15, "1 1 0 52 0 0 0 0 0 50");
        Bubble ice = Play.At(3, 0);
        Play.ShootAt(2, 0);
        // Ice first plays its break animation and takes ID 1 only later, hence the wait.
        Assert.Equal("IceBreak", ice.ShowingPart.GetComponent<Animator>().state);
        Play.Until(() => ice.ID == 1);
    }

    [Fact]
    public void EggTakesTheShotColourAndFillsItsEmptyNeighbours()
    {
        // The egg at (1,0) sits between an empty (0,0) and the shot landing at (2,0).
        Play.Game(15, "0 53 0 0 0 0 0 1 0 50");
        Bubble egg = Play.At(1, 0);
        Play.ShootAt(2, 0);
        Play.Until(() => egg.ID == 1);
        Player.Run(0.1f);
        Assert.Equal(1, Play.At(0, 0).ID);
        Assert.Equal(1, Play.At(0, 1).ID);
        Assert.Equal(1, Play.At(1, 1).ID);
        // The fill stays within the board: no cell has a positive stored row, which would be above
        // row 0.
        Assert.DoesNotContain(Play.Board, b => b._positionY > 0);
    }

    [Fact]
    public void MagicTurnsItsRowIntoItsColour()
    {
        Play.Game(15, "2 3 2 0 55 2 3 0 0 50");
        Play.ShootAt(3, 0);
        Player.Run(1f);
        // Row 0 holds six non-50 cells, so with the shot there are seven of ID 1, plus the ID-50
        // cell, giving eight.
        Assert.All(Play.Board.Where(b => b.ID != 50), b => Assert.Equal(1, b.ID));
        Assert.Equal(8, Play.Board.Count);
    }

    [Fact]
    public void BlackHolePullsInTheGroupsAroundIt()
    {
        Play.Game(15, "1 1 0 60 0 0 0 0 0 50");
        Play.ShootAt(2, 0);
        Assert.Equal(new[] { 50 }, Play.Board.Select(b => b.ID));
    }

    [Fact]
    public void FullGaugeGivesTheSkillBubbleThatClearsAroundIt()
    {
        // Column 0 holds eight ID-49 cells hanging from row 0, and popping columns 0 to 2 drops
        // all of them, where one drop filled 0.125 of the gauge in the game tests.
        Play.Game(15, "1 1 0 0 0 0 1 1 1 50", "49", "49", "49", "49", "49", "49", "49", "49");
        Bubble[] hanging = Play.Board.Where(b => b.ID == 49).ToArray();
        Play.ShootAt(2, 0);
        Play.Until(() => hanging.All(b => b == null));
        // The gauge reads 0 again once the skill bubble is handed out, and the next tap fires it
        // as ID 64.
        Assert.Equal(0, Play.Gameplay.SkillGauge.fillAmount);
        Play.Tap(Play.Cell(7, 1));
        Assert.Equal(64, Play.Gameplay._flyingBubble.Single().ID);
        Play.Until(() => Play.Gameplay.GameEnded);
        // The skill shot clears the ID-1 cells at columns 6 to 8 and frees the ID-50 cell.
        Assert.Equal(1, Play.Manager.CurrentDragon);
        Assert.DoesNotContain(Play.Board, b => b.ID == 1);
    }

    [Fact]
    public void AnimationEventsReturnPooledObjects()
    {
        Play.Game(15, "1 1 0 0 0 0 0 0 0 50");
        Play.ShootAt(2, 0);
        Player.Run(1f);
        GameObject[] labels = Player.Roots.Where(r => r.name == "ScoreText(Clone)").ToArray();
        foreach (GameObject label in labels)
            label.SendMessage("DisableScoreText");
        GameObject effect = Player.Roots.First(r => r.name == "EffBreakBubble(Clone)");
        effect.SendMessage("DisableEffBreakBubble");
        BubblePrefabManager pools = BubblePrefabManager._instance;
        // Disabling each label and effect through its animation event hands it back to its pool
        // list, in order, and deactivates it.
        Assert.Equal(labels, pools.ScoreList);
        Assert.All(labels, label => Assert.False(label.activeSelf));
        Assert.Equal(new[] { effect }, pools.EffBreakBubbleList);
        Assert.False(effect.activeSelf);
    }
}
