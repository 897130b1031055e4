// The engine's part that Unity does at a scene load: the scene that the game's scripts look up or are given is
// built here in code, not written as a scene file. Prefabs and sounds are blank placeholders with just the parts
// that the scripts reach.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Builds the scene with every object active, then loads it as Unity would.</summary>
    public static void Load()
    {
        // Must come first: it clears the old scene and sets Engine.loading, so nothing made below
        // gets OnEnable until Engine.Load at the end, when every reference set here is in place.
        Engine.NewScene();
        // These managers are reached through static ins, not through the scene, so NewScene leaves
        // them as they were; their event table and count down are reset here by hand.
        GameEventMgr.ins.eventDic.Clear();
        GameTimeMgr.ins.StopCountDown();
        // Camera maps screen to world through Screen.height: with orthographicSize 5, one pixel is
        // 10 / 1334 of a unit, and world (0, 0) under a camera at the origin is screen (375, 667).
        Screen.width = 750;
        Screen.height = 1334;

        // Made first, so it heads the scene order and is the Camera that Camera.main returns; at z
        // -10 it looks along +z onto points at z 0.
        Make("Main Camera", null, typeof(Camera), typeof(DrawLineX), typeof(LineXControl)).transform.position = new Vector3(0, 0, -10);
        Make("EventSystem", null, typeof(EventSystem));

        AudioPlayerMgr audio = Make("AudioPlayerMgr", null, typeof(AudioSource), typeof(AudioPlayerMgr)).GetComponent<AudioPlayerMgr>();
        audio.linkSound = new AudioClip { name = "linkSound" };
        audio.clickSound = new AudioClip { name = "clickSound" };
        audio.click2Sound = new AudioClip { name = "click2Sound" };
        audio.linkAllSound = new AudioClip { name = "linkAllSound" };
        audio.linkAllBombSound = new AudioClip { name = "linkAllBombSound" };
        audio.playbgmGameObject = Make("GameBGM", audio.gameObject);
        audio.menuBgmGameObject = Make("MenuBGM", audio.gameObject);

        GameEffectMgr effects = Make("GameEffectMgr", null, typeof(GameEffectMgr)).GetComponent<GameEffectMgr>();
        // Prefab takes the object out of the scene, so it is never enabled, updated or found by
        // name; only its clones join the scene, with copies of these components.
        effects.effect01Prefeb = Prefab("Effect01", typeof(AutoDestoryScript));

        LinkViewManager links = Make("LinkViewManager", null, typeof(LinkViewManager)).GetComponent<LinkViewManager>();
        links.bigBallPrefeb = new GameObject[8];
        links.smallBallPrefeb = new GameObject[8];
        links.linkPrefeb = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            GameObject big = links.bigBallPrefeb[i] = Prefab("BigBall" + i, typeof(BallScript), typeof(MeshRenderer));
            // Children of a prefab print no hide line, and clones copy the inactive flag, so every
            // clone starts with this effect hidden.
            Make("Galaxy_Pr_01", big, typeof(Galaxy_Rotation_01)).SetActive(false);
            Make("fireExplosionBase", big, typeof(SM_randomRotation), typeof(SM_destroyThisTimed)).SetActive(false);
            GameObject small = links.smallBallPrefeb[i] = Prefab("SmallBall" + i, typeof(SmallBallScript), typeof(MeshRenderer));
            Make("smallfireExplosionBase", small).SetActive(false);
            links.linkPrefeb[i] = Prefab("Link" + i, typeof(SegmentScript));
            Make("subline", links.linkPrefeb[i], typeof(MeshRenderer));
        }
        links.smallBallPrefeb0 = Prefab("SmallBall", typeof(MeshRenderer));

        Make("MainUIEventScript", null, typeof(MainUIEventScript));

        GameView game = Make("GameView", null, typeof(GameView)).GetComponent<GameView>();
        // Program's click line finds a button by exactly this name, and only while it is active.
        game.refreshButton = Make("RefreshButton", game.gameObject, typeof(Button));
        game.giveupButton = Make("GiveUpButton", game.gameObject, typeof(Button), typeof(ClickBtnSound));
        game.levelText = Make("LevelText", game.gameObject, typeof(Text));
        game.timeText = Make("TimeText", game.gameObject, typeof(Text));
        game.scoreText = Make("ScoreText", game.gameObject, typeof(Text));
        // With RectTransform in the list, the constructor makes it this object's transform instead
        // of a plain Transform.
        game.scoreChangeText = Make("ScoreChangeText", game.gameObject, typeof(RectTransform), typeof(Text), typeof(ScoreChangeTextScript));

        StartView start = Make("StartView", null, typeof(StartView)).GetComponent<StartView>();
        start.startButton = Make("StartButton", start.gameObject, typeof(Button), typeof(ClickBtnSound));
        start.rankViewButton = Make("RankViewButton", start.gameObject, typeof(Button), typeof(ClickBtnSound));
        start.totalScoreText = Make("TotalScoreText", start.gameObject, typeof(Text));

        GameObject rank = Make("RankView", null, typeof(RankViewScript));
        Make("CloseRankViewButton", rank, typeof(Button), typeof(ClickBtnSound));
        Make("ScoreRankText", rank, typeof(Text));

        UpRankScoreScript up = Make("UpRankScoreView", null, typeof(UpRankScoreScript)).GetComponent<UpRankScoreScript>();
        Make("CloseUpRankScoreViewButton", up.gameObject, typeof(Button), typeof(ClickBtnSound));
        Make("UpRankScoreButton", up.gameObject, typeof(Button), typeof(ClickBtnSound));
        Make("nameTipsText", up.gameObject, typeof(Text));
        Make("CurScoreRankText", up.gameObject, typeof(Text));
        // Program's type line finds this object by the name InputField and sets InputField.text,
        // which goes to textComponent, so that must be wired here before any typing.
        InputField field = Make("InputField", up.gameObject, typeof(InputField)).GetComponent<InputField>();
        up.inputFieldNameGO = Make("Text", field.gameObject, typeof(Text));
        field.textComponent = up.inputFieldNameGO.GetComponent<Text>();

        Make("MainGameLogic", null, typeof(MainGameLogic));
        // Runs OnEnable for every active component in the order made above; Start waits for the
        // first frame.
        Engine.Load();
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // Every new GameObject starts as a scene root; SetParent takes it off the root list, so
        // only parentless objects stay roots.
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        return Engine.MakePrefab(new GameObject(name, components));
    }
}
