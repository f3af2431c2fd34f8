// The host's scene list: what the game's scenes hold, made in the order Unity would load them, with
// every field the scripts read wired as the scene files would. Art and sounds are blank placeholders.
using System.Collections.Generic;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from code: every builder creates its objects and assigns the component fields
/// that link them, in the order written.
/// </summary>
public static class Scenes
{
    /// <summary>"main" and one stage layout for every name "1-1" to "1-100".</summary>
    public static void Register()
    {
        SceneManager.AddScene("main", BuildMain);
        // Registers 100 names, "1-1" up to "1-100", all with the same builder, so every stage has
        // the identical layout and only the scene name tells stages apart.
        for (int i = 1; i <= 100; i++)
            SceneManager.AddScene("1-" + i, BuildStage);
    }

    static GameObject Ui(string name, Component parent, float x = 0, float y = 0)
    {
        // Made with a RectTransform so the cast two lines down always holds; with a null parent
        // the object stays at the root, as the Canvas does.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.parent = parent.transform;
        ((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
        return go;
    }

    /// <summary>
    /// Each component gets its own new UI object, so two calls of Add never put their components on
    /// one GameObject.
    /// </summary>
    static T Add<T>(string name, Component parent, float x = 0, float y = 0) where T : Component
    {
        return Ui(name, parent, x, y).AddComponent<T>();
    }

    static Text Label(string name, Component parent, string text, float x = 0, float y = 0)
    {
        Text label = Add<Text>(name, parent, x, y);
        label.text = text;
        return label;
    }

    static T Press<T>(string name, Component parent, float x = 0, float y = 0) where T : Component
    {
        // The Image goes on first and T joins it on the same object, so Press<Button> gives one
        // GameObject carrying both an Image and a Button, and Press<Toggle> the same with a
        // Toggle.
        Image image = Add<Image>(name, parent, x, y);
        return image.gameObject.AddComponent<T>();
    }

    /// <summary>A screen whose child 0 is the Image overlay that UIMain fades.</summary>
    static T Panel<T>(string name, Component canvas, bool active = true) where T : Component
    {
        T panel = Add<T>(name, canvas);
        // Overlay is added before anything else so it is child 0; callers add the rest afterwards,
        // yet the panel is deactivated here already, so for VideoUI and EndUI those later children
        // are built under an inactive parent.
        Add<Image>("Overlay", panel);
        panel.gameObject.SetActive(active);
        return panel;
    }

    static void BuildMain()
    {
        SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.AudioClipList = new List<AudioClip>();
        // One AudioClip per Sound value below _END, added in enum order so that AudioClipList[i]
        // belongs to (Sound)i and is named after it; each is 44100 samples on one channel at 44100
        // Hz, so one second long.
        for (int i = 0; i < (int)SoundManager.Sound._END; i++)
            sound.AudioClipList.Add(AudioClip.Create(((SoundManager.Sound)i).ToString(), 44100, 1, 44100, false));
        UIMain main = new GameObject("UIMain").AddComponent<UIMain>();
        new GameObject("AdControll").AddComponent<AdControll>();
        new GameObject("TapjoyIns").AddComponent<TapjoyIns>();
        new GameObject("TapjoyUnity").AddComponent<TapjoyUnityInit>();
        new GameObject("UI Camera").AddComponent<Camera>().gameObject.AddComponent<AudioListener>();
        // The canvas has no parent, so it is a root object; the same RectTransform is also handed
        // to UIMain as r_BGImage.
        RectTransform canvas = (RectTransform)Ui("Canvas", null).transform;
        main.r_BGImage = canvas;

        main.mIntro = Panel<IntroUI>("IntroUI", canvas);
        main.mIntro.Text_StageNum = Label("Text_StageNum", main.mIntro, "", 0, 300);
        main.mIntro.BtnStart = Press<CustomButton>("BtnStart", main.mIntro, 0, -100);
        main.mIntro.Btn_SelectStage = Press<Button>("Btn_SelectStage", main.mIntro, 0, -250);
        main.mIntro.Btn_Option = Press<Button>("Btn_Option", main.mIntro, 0, -400);

        SelectStageUI select = main.mSelectStage = Panel<SelectStageUI>("SelectStageUI", canvas);
        select.img_BGImage = new Image[10];
        // Ten backgrounds, each with a Pattern child at its centre and a Picture child 100 units
        // below.
        for (int i = 0; i < 10; i++)
        {
            select.img_BGImage[i] = Add<Image>("Background " + (i + 1), select);
            Add<Image>("Pattern", select.img_BGImage[i]);
            Add<Image>("Picture", select.img_BGImage[i], 0, -100);
        }
        select.mScrollRect = Add<ScrollRect>("Scroll View", select);
        // Content is a child of the Scroll View object, and every page below is placed under it.
        select.t_Content = Ui("Content", select.mScrollRect).transform;
        for (int page = 0; page < 10; page++)
        {
            // Pages sit side by side 1920 units apart, one screen width, so the third page starts
            // at x 3840.
            GameObject pageObject = Ui("Page " + (page + 1), select.t_Content, page * 1920);
            for (int j = 0; j < 10; j++)
                Add<Text>("Number", Press<CustomButton>((page * 10 + j + 1).ToString("00"), pageObject.transform, -720 + j % 5 * 360, 150 - j / 5 * 300));
        }
        select.g_Paging_Panel = Ui("Paging", select, 0, -480);
        select.i_Paging = new Image[10];
        // Ten dots, one per page, 60 apart from x -270 to 270, on a panel 480 below the middle.
        for (int i = 0; i < 10; i++)
            select.i_Paging[i] = Add<Image>("Dot " + (i + 1), select.g_Paging_Panel.transform, -270 + i * 60);
        select.Btn_Back = Press<Button>("Btn_Back", select, -860, 460);
        select.Btn_Prev = Press<Button>("Btn_Prev", select, -860);
        select.Btn_Next = Press<Button>("Btn_Next", select, 860);
        select.g_BestStage = Ui("BestStage", select);

        PlayUI play = main.mPlay = Panel<PlayUI>("PlayUI", canvas);
        play.Text_StageNum = Label("Text_StageNum", play, "", 0, 480);
        play.Btn_Restart = Press<Button>("Btn_Restart", play, 760, 480);
        play.Btn_Menu = Press<Button>("Btn_Menu", play, 880, 480);
        play.g_Message_Panel = Ui("Message_Panel", play);
        // The three result labels share the message panel's centre; Text_Retry alone sits 120
        // below.
        play.g_Text_Clear = Label("Text_Clear", play.g_Message_Panel.transform, "Clear").gameObject;
        play.g_Text_Fail = Label("Text_Fail", play.g_Message_Panel.transform, "Fail").gameObject;
        play.g_Text_AllClear = Label("Text_AllClear", play.g_Message_Panel.transform, "All Clear").gameObject;
        play.Text_Retry = Label("Text_Retry", play.g_Message_Panel.transform, "", 0, -120);

        OptionUI option = main.mOption = Panel<OptionUI>("OptionUI", canvas);
        option.toggle_SoundEffect = Press<Toggle>("toggle_SoundEffect", option, 0, 200);
        option.toggle_SoundBG = Press<Toggle>("toggle_SoundBG", option, 0, 50);
        option.toggle_Login = Press<Toggle>("toggle_Login", option, 0, -100);
        option.Btn_Achievement = Press<Button>("Btn_Achievement", option, 0, -250);
        option.Btn_Close = Press<Button>("Btn_Close", option, 600, 400);

        // Created inactive, like EndUI below, while the other panels start active.
        VideoUI video = main.mVideoUI = Panel<VideoUI>("VideoUI", canvas, false);
        // This label is kept in no VideoUI field; it only carries the offer text.
        Label("Text_Offer", video, "Watch a video for the magnet bonus?");
        video.Btn_Video = Press<Button>("Btn_Video", video, -150, -200);
        video.Btn_Close = Press<Button>("Btn_Close", video, 150, -200);

        EndUI end = main.mEnd = Panel<EndUI>("EndUI", canvas, false);
        Label("Text_Quit", end, "Quit the game?");
        end.Btn_Exit = Press<Button>("Btn_Exit", end, -150, -200);
        end.Btn_Close = Press<Button>("Btn_Close", end, 150, -200);

        main.mPlayBG = Add<PlayBG>("PlayBG", canvas);
        // The Image sits on the PlayBG object itself, not on a child; the ten sprites, "bg 0" to
        // "bg 9", get only a name, and the object is hidden once its fields are set.
        main.mPlayBG.gameObject.AddComponent<Image>();
        main.mPlayBG.BGBlur = new List<Sprite>();
        for (int i = 0; i < 10; i++)
            main.mPlayBG.BGBlur.Add(new Sprite { name = "bg " + i });
        main.mPlayBG.gameObject.SetActive(false);
        main.g_Banner = Ui("Banner", canvas);
        main.g_ParticleEffect = Ui("ParticleEffect", canvas);
    }

    static GameObject Thing(string name, float x, float y, Transform parent = null)
    {
        // A plain GameObject with an ordinary Transform, unlike Ui; the position is local, so with
        // a null parent it is the world position, at z 0.
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static PlayerFire Piece(string name, float x, float y)
    {
        GameObject go = Thing(name, x, y);
        // A piece has a sphere collider of radius 0.43 and a Rigidbody without gravity; its two
        // effect children sit at its own centre.
        go.AddComponent<SphereCollider>().radius = 0.43f;
        go.AddComponent<Rigidbody>().useGravity = false;
        PlayerFire piece = go.AddComponent<PlayerFire>();
        piece.b_DrawTrajectory = true;
        piece.g_itemEff = Thing("ItemEffect", 0, 0, go.transform);
        piece.g_stickEff = Thing("StickEffect", 0, 0, go.transform);
        return piece;
    }

    static Landmark Mark(string name, Landmark.TYPE type, float x, float y, float width, float height)
    {
        GameObject go = Thing(name, x, y);
        // The box is centred on (x, y) and one unit deep, so the Wall at (9.5, 3) sized 0.5 by 2
        // covers x 9.25 to 9.75 and y 2 to 4.
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
        Landmark mark = go.AddComponent<Landmark>();
        mark.mTYPE = type;
        return mark;
    }

    /// <summary>
    /// Pieces FireA at (-6, -4) and FireB at (6, 3); each obstacle is one straight flick away from one
    /// of them (the README lists the flicks), and the line between the pieces is clear.
    /// </summary>
    static void BuildStage()
    {
        GameObject eye = Thing("Main Camera", 0, 0);
        // The camera sits 10 units in front of the stage plane; the MainCamera tag is what Unity's
        // Camera.main looks up.
        eye.transform.position = new Vector3(0, 0, -10);
        eye.tag = "MainCamera";
        eye.AddComponent<Camera>();
        eye.AddComponent<AudioListener>();
        InGameManager game = new GameObject("InGameManager").AddComponent<InGameManager>();
        // The three effect objects are children of the manager; the bump effect starts inactive
        // while the other two stay active.
        game.g_eff_destroy = Thing("eff_destroy", 0, 0, game.transform);
        game.g_eff_fusion_result = Thing("eff_fusion_result", 0, 0, game.transform);
        game.g_eff_bump = Thing("eff_bump", 0, 0, game.transform);
        game.g_eff_bump.SetActive(false);
        Piece("FireA", -6, -4);
        Piece("FireB", 6, 3);
        // The hint sits 1.5 units above FireA at (-6, -4).
        GameObject hint = Thing("TutorialHint", -6, -2.5f);
        hint.AddComponent<TutorialGuide>();
        hint.AddComponent<DelayAni>();
        hint.AddComponent<Animation>();

        Mark("Wall", Landmark.TYPE._NONE, 9.5f, 3, 0.5f, 2);
        Mark("SlowZone", Landmark.TYPE._Velocity, 0, -4, 2, 2);
        // Only this mark sets mWAY, to _UP; the others keep its default.
        Mark("OneWayWall", Landmark.TYPE._ONEWAY, 0, 2, 0.5f, 3).mWAY = Landmark.WAY._UP;
        Mark("BounceWall", Landmark.TYPE._BOUNCE, -9.2f, -4, 0.5f, 2);
        Mark("StickWall", Landmark.TYPE._STICK, -6, 2.5f, 3, 0.5f);
        // At (6, -2.5) and 2 by 1, the KillZone spans y -3 to -2, below FireB at (6, 3); the
        // StickWall above covers x -7.5 to -4.5 over FireA.
        Mark("KillZone", Landmark.TYPE._DIE, 6, -2.5f, 2, 1);
        Mark("ShrinkItem", Landmark.TYPE._SizeChange, 6, 5, 1, 1);
        // Only the wind zone sets windVelocity, 60 units along +x.
        Mark("WindZone", Landmark.TYPE._Wind, 3.5f, 5, 3, 1.5f).windVelocity = new Vector3(60, 0, 0);
    }
}
