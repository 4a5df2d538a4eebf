// Jobs I1, I2, I3: hint papers, the hint list in pause, timed hint narration.
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class HintsTests
{
    /// <summary>
    /// I1: the manager shows as many papers as allowed; reading one saves the hint in the slot,
    /// gives the first locked ending a hint and takes the paper.
    /// </summary>
    [Fact]
    public void HintPaperIsCollectedIntoTheSlot()
    {
        var hero = World();
        var papers = Inactive("HintPapers");
        for (int i = 0; i < 5; i++)
            Child<BoxCollider2D>(papers.transform, "Paper" + i).gameObject.AddComponent<HintPaper>();
        Set(papers.AddComponent<HintPapersManager>(), "maxVisiblePapers", 2);
        papers.SetActive(true);
        Engine.Step();
        var shown = papers.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(2, shown.Count);

        var picked = Record<E_HintPicked>();
        var paper = shown[1].GetComponent<HintPaper>();
        int id = paper.transform.GetSiblingIndex();
        Touch(paper, hero);
        Press(KeyCode.Z);
        Wait(3);

        Assert.Equal(new List<int> { id }, Saved("HintsCollected", new List<int>()));
        Assert.Equal(1, Saved("LastHintIndex", 0));
        Assert.True(Progression.HasHint(EndingTypes.CrushedByOwnStuff));
        Assert.False(Progression.HasHint(EndingTypes.DestroyAllPots));
        Assert.Single(picked);
        Assert.False(paper.gameObject.activeSelf);
    }

    /// <summary>
    /// I1: with every ending but the first unlocked, the second hint already reaches the last
    /// ending; a third paper is still collected and taken.
    /// </summary>
    [Fact]
    public void PaperPastTheLastEndingIsCollected()
    {
        var hero = World();
        foreach (var ending in Progression.GetAllEndings().Skip(1))
            Progression.UnlockEnding(ending.endingType);
        Progression.CollectHint(0);
        Progression.CollectHint(1);
        var papers = Inactive("HintPapers");
        for (int i = 0; i < 3; i++)
            Child<BoxCollider2D>(papers.transform, "Paper" + i).gameObject.AddComponent<HintPaper>();
        Set(papers.AddComponent<HintPapersManager>(), "maxVisiblePapers", 1);
        papers.SetActive(true);
        Engine.Step();
        var paper = papers.GetComponentInChildren<HintPaper>();

        Touch(paper, hero);
        Press(KeyCode.Z);
        Wait(3);
        Assert.Equal(new List<int> { 0, 1, 2 }, Saved("HintsCollected", new List<int>()));
        Assert.Equal(Progression.GetAllEndings().Count, Saved("LastHintIndex", 0));
        Assert.False(paper.gameObject.activeSelf);
    }

    /// <summary>
    /// I2: the pause menu's hints button lists the endings that have a hint and are still locked; a hint can be
    /// marked only once a map was picked up, and marking points at the ending's marker.
    /// </summary>
    [Fact]
    public void HintListMarksAHintOnceTheMapIsPicked()
    {
        var hero = World();
        for (int i = 0; i < 3; i++)
            Progression.CollectHint(i);
        Progression.UnlockEnding(EndingTypes.FallIntoLava);
        var markers = new GameObject("EndingMarkers").transform;
        for (int i = 0; i < 3; i++)
            Child<EndingPositionMarker>(markers).UpdateEndingType();

        var pause = (PauseMenuController)Get(GameplayDirector.instance, "pauseMenu");
        var list = (HintList)Get(pause, "hintList");
        // The list's viewport and grid, and its element prefab, as the pause menu holds them.
        var viewport = new GameObject("Viewport", typeof(RectTransform)).transform;
        viewport.SetParent(list.transform, false);
        var parent = new GameObject("Grid", typeof(RectTransform)).transform;
        parent.SetParent(viewport, false);
        new GameObject("Header", typeof(RectTransform)).transform.SetParent(parent, false);
        var template = ((HintElement)Get(list, "hintElementBase")).gameObject;
        template.transform.SetParent(Inactive("Prefabs").transform, false);
        ((Image)Get(template.GetComponent<HintElement>(), "mark")).enabled = false;
        template.SetActive(true);
        Set(list, "hintsParent", parent, "scrollTransform", viewport, "grid", parent.gameObject.AddComponent<GridLayoutGroup>());
        pause.gameObject.SetActive(true);
        Engine.Step();
        Click((Button)Get(pause, "hintsButton"));
        var hints = parent.GetComponentsInChildren<HintElement>().ToList();

        Assert.True(list.gameObject.activeSelf);
        Assert.Equal(2, hints.Count);
        Assert.Equal("Some heroes carry far too much.", ((TMPro.TextMeshProUGUI)Get(hints[0], "description")).text);
        Assert.Equal("2:", ((TMPro.TextMeshProUGUI)Get(hints[1], "number")).text);

        var marks = Record<E_NewEndingMark>();
        hints[1].OnSubmit(null);
        Assert.Empty(marks);

        hero.ActivateSkill(Prefab<CharacterItem_Map>(ItemTypes.Map));
        Engine.Step();
        hints[1].OnSubmit(null);

        Assert.Equal(new[] { EndingTypes.CrushedByOwnStuff, EndingTypes.DestroyAllPots }, marks.Select(m => m.marker.endingType));
        Assert.Same(marks[1].marker, HintList.currentMarker);
        Assert.False(((Image)Get(hints[0], "mark")).enabled);
        Assert.True(((Image)Get(hints[1], "mark")).enabled);
    }

    /// <summary>
    /// I3: an area narrates its hint once its time passes without the hero coming in; counting can
    /// start with the intro's end, and the hero entering first cancels the hint.
    /// </summary>
    [Fact]
    public void HintAreaNarratesUnlessTheHeroComesFirst()
    {
        var hero = World();
        var narrations = Record<E_Narrate>();
        HintArea Area(int startCountingAt)
        {
            var go = Inactive("HintArea");
            go.AddComponent<BoxCollider2D>();
            var area = go.AddComponent<HintArea>();
            Set(area, "startCountingAt", Enum.ToObject(Get(area, "startCountingAt").GetType(), startCountingAt),
                "maxTimeToDisplayHint", 5f, "text", new LocalizedString { mTerm = "narrations/hints/castle" });
            go.SetActive(true);
            return area;
        }
        var onStart = Area(1);
        var afterIntro = Area(2);
        Engine.Step();
        GameplayDirector.instance.SetInitialCinematicEnded();
        Wait(4);
        Assert.Empty(narrations);
        Touch(afterIntro, hero);
        Wait(2);

        Assert.Equal(new[] { "The castle is to the east. Heroes usually go there." }, narrations.Select(n => n.text));
        Assert.False(onStart.gameObject.activeSelf);
        Assert.False(afterIntro.gameObject.activeSelf);
        Wait(10);
        Assert.Single(narrations);
    }
}
