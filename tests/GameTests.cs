/*
 * Plays the game only through Example.Begin and Example.Command and compares the status lines they
 * return. Said builds an expected dialogue piece from the files beside the program, so checks
 * follow the files' contents. Manager fetches the current GameManager by its tag for flags the
 * status doesn't show. Walks are counted in frames of 0.1 each.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test plays the game through the example's command method, from a fresh world; being in one
// class, they run one at a time.
public class GameTests
{
    // From a new game through the opening, the closed-door and the first way out's dialogue to the
    // Corridor, at -5.5.
    static readonly string[] toCorridor = { "start", "space", "space", "space", "left 67", "space", "space", "space", "space", "space" };

    /// <summary>
    /// Begin resets the world, so a second Play in one test starts over; only the last status is
    /// returned.
    /// </summary>
    static string Play(params string[] commands)
    {
        string status = Example.Begin();
        foreach (string command in commands)
            status = Example.Command(command);
        return status;
    }

    static string Said(int file, int pair = 0)
    {
        string[] lines = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogue", file + ".txt")).Split('\n');
        return $"dialogue \"{lines[2 * pair]}: {lines[2 * pair + 1]}\"";
    }

    static GameManager Manager => GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

    [Fact]
    public void NewGameStartsInTheCharacterRoomWithTheOpening()
    {
        Assert.Equal("scene MainScene | no player", Play());
        GameObject made = GameObject.FindGameObjectWithTag("GameManager");
        // The opening panel is shown before the first space fills it, so both labels are still
        // empty.
        Assert.Equal("scene Character | player 1.0 right Stop | dialogue \": \"", Example.Command("start"));
        Assert.True(Manager.isPause);
        Assert.Same(made, GameObject.Find("Initer").GetComponent<Initer>().gameManager);
    }

    [Fact]
    public void SpacePagesThroughTheDialogueAndClosesIt()
    {
        Assert.EndsWith(Said(0, 0), Play("start", "space"));
        Assert.EndsWith(Said(0, 1), Example.Command("space"));
        Assert.Equal("scene Character | player 1.0 right Stop", Example.Command("space"));
        Assert.False(Manager.isPause);
    }

    [Fact]
    public void ThePlayerWalksAndTurns()
    {
        // Ten frames left take x from 1.0 to 0.0, so a frame moves 0.1; with no axis the trigger
        // turns to Stop.
        Assert.Equal("scene Character | player 0.0 left Move", Play("start", "space", "space", "space", "left 10"));
        Assert.Equal("scene Character | player 0.0 left Stop", Example.Command("wait"));
        Assert.Equal("scene Character | player 0.5 right Move", Example.Command("right 5"));
    }

    [Fact]
    public void DoorsShowTheirPromptAndTravel()
    {
        // left 67 takes x from 1.0 to -5.7, 0.8 from the door at -6.5, so its prompt shows; the
        // door's talk opens with file 0's last pair still on the labels.
        Assert.Equal("scene Character | player -5.7 left Move | prompt OutCharacter | " + Said(0, 1), Play(toCorridor.Take(5).ToArray()));
        Assert.EndsWith(Said(1), Example.Command("space"));
        Assert.Equal("scene Character | player -5.7 left Stop | prompt OutCharacter", Example.Command("space"));
        Assert.Equal("scene Character | player -4.7 right Move", Example.Command("right 10"));
        Assert.Equal("scene Character | player -5.7 left Move | prompt OutCharacter", Example.Command("left 10"));
        // Going through puts the player at the Corridor's InCharacter door, x -5.5.
        Assert.StartsWith("scene Corridor | player -5.5 left Stop | prompt InCharacter", Example.Command("space"));
        Assert.Equal("scene Friend | player -6.5 left Stop | prompt OutFriend", Play(toCorridor.Append("left 45").Append("space").ToArray()));
    }

    [Fact]
    public void TheFirstWayOutPlaysItsDialogueOnce()
    {
        // Arriving in the Corridor the first time opens the first way out's talk with empty
        // labels; after it closes, a round trip through the door brings no talk.
        Assert.Equal("scene Corridor | player -5.5 left Stop | prompt InCharacter | dialogue \": \"", Play(toCorridor.Take(8).ToArray()));
        Assert.EndsWith(Said(2), Example.Command("space"));
        Assert.Equal("scene Corridor | player -5.5 left Stop | prompt InCharacter", Example.Command("space"));
        Assert.Equal("scene Character | player -6.5 left Stop | prompt OutCharacter", Example.Command("space"));
        Assert.Equal("scene Corridor | player -5.5 left Stop | prompt InCharacter", Example.Command("space"));
    }

    [Fact]
    public void EachCharacterOpensTheNextDoorGivenItsItem()
    {
        Play(toCorridor);
        // Each tuple holds the walk to this room's door, the room, and the files of the first
        // talk, the item and the last talk; right 91 from InFriend at -10 ends at -0.9 by
        // InParents.
        foreach (var (walk, room, first, item, last) in new[] { ("left 45", "Friend", 4, 5, 6), ("right 91", "Parents", 7, 7, 8), ("right 41", "Nurse", 9, 10, 11) })
        {
            Example.Command(walk);
            Assert.StartsWith("scene " + room, Example.Command("space"));
            // From the Out door at -6.5, right 46 ends at -1.9 by the character at -2, right 52 at
            // 3.3 by the item at 3, and left 50 at -6.9 by the door.
            Example.Command("right 46");
            Assert.EndsWith($"prompt {room} | {Said(first)}", Example.Command("space"));
            Assert.True(Manager.isPause);
            Example.Command("space");
            Example.Command("right 52");
            Assert.EndsWith(Said(item), Example.Command("space"));
            Example.Command("space");
            Example.Command("left 52");
            Assert.EndsWith(Said(last), Example.Command("space"));
            Example.Command("space");
            Example.Command("left 50");
            Example.Command("space");
        }
        Example.Command("right 51");
        Assert.StartsWith("scene Doctor", Example.Command("space"));
    }

    [Fact]
    public void TheDoctorsTalkEndsTheGame()
    {
        Play(toCorridor);
        // Opens the Doctor's door directly instead of through the three rooms; right 136 from -5.5
        // then ends at 8.1 by InDoctor at 8.
        Manager.isDoor4Open = true;
        Example.Command("right 136");
        Example.Command("space");
        // The Doctor's talk opens on arrival beside the Doctor, before any space.
        Assert.EndsWith("prompt Doctor | dialogue \": \"", Example.Command("right 46"));
        Assert.EndsWith(Said(14), Example.Command("space"));
        Assert.Equal("scene Doctor | player -1.9 right Stop | prompt Doctor | the end", Example.Command("space"));
        Assert.True(Manager.isPause);
    }

    [Fact]
    public void EscapeAndThePauseButtonsShowAndHideThePausePage()
    {
        Assert.Equal("scene Character | player 1.0 right Stop | paused", Play("start", "space", "space", "space", "esc"));
        Assert.True(Manager.isPause);
        Assert.Equal("scene Character | player 1.0 right Stop", Example.Command("esc"));
        Assert.Equal("scene Character | player 1.0 right Stop | paused", Example.Command("pause"));
        Assert.Equal("scene Character | player 1.0 right Stop", Example.Command("continue"));
        Assert.False(Manager.isPause);
    }

    [Fact]
    public void BackToTheMenuStartsAFreshGame()
    {
        Assert.Equal("scene MainScene | no player", Play(toCorridor.Append("menu").ToArray()));
        Assert.True(Manager.isFirstCloseDoor);
        Assert.Equal("scene Character | player 1.0 right Stop | dialogue \": \"", Example.Command("start"));
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var output = new StringWriter();
        // quit ends the loop, so start is never read and only Begin's and quit's statuses print.
        Console.SetIn(new StringReader("quit\nstart\n"));
        Console.SetOut(output);
        Example.Main();
        Assert.Equal("scene MainScene | no player\nscene MainScene | no player\n", output.ToString());
    }

    [Fact]
    public void LockedRoomsPausedDoorsAndEscapeInTheMenuGoNowhere()
    {
        Assert.Equal("scene MainScene | no player", Play("esc"));
        Assert.False(Manager.isPause);
        // From -5.5, right 46 ends at -0.9 by InParents, whose space leaves the player in the
        // Corridor while it is locked.
        Assert.Equal("scene Corridor | player -0.9 right Stop | prompt InParents", Play(toCorridor.Append("right 46").Append("space").ToArray()));
        Assert.Equal("scene Corridor | player -10.0 left Stop | prompt InFriend | paused", Play(toCorridor.Append("left 45").Append("esc").Append("space").ToArray()));
    }
}
