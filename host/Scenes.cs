// What Unity's editor assets would hold: the scenes and prefabs, built in code with blank placeholder
// art and registered with the engine stand-in under the names the game loads.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register pairs each scene name with a builder; each builder creates that scene's objects in code
/// and wires their fields to one another.
/// </summary>
public static class Scenes
{
    public const string First = "Loading";

    /// <summary>
    /// Clip names for SoundController.audioClip, kept in this order in the array.
    /// </summary>
    static readonly string[] SoundCues = {
        "BlueDragon", "BlueStone", "Break", "CanLight", "Click", "DockOver", "Egg", "Excellent", "Exchange", "Fail",
        "Fall", "Fatastic", "FireBomb", "LightBomb", "Lose", "Magic", "MenuPop", "NewDragonGet", "Nice", "PauseOut",
        "PinkDragon", "SaveDragon", "Shoot", "UseGameItem", "Win", "Wonderfull", "Throught", "GotGameItem" };
    static readonly string[] ToolkitClips = { "bluestone", "gotgameitem", "break", "egg", "magic", "firebomb", "lightbomb", "throught", "canlight" };

    public static void Register()
    {
        Player.RegisterScene(First, BuildLoading);
        Player.RegisterScene("HomeScene", BuildHome);
        // SelectLevel gets an empty builder, so loading it leaves a scene with no objects.
        Player.RegisterScene("SelectLevel", () => { });
        Player.RegisterScene("GameScene", BuildGame);
    }

    /// <summary>
    /// SetParent with false keeps the new object's default local transform under its parent; a null
    /// parent leaves it a root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Places a root object at a world position with z 0; calls such as Make("Notice", 2f, 4.6f)
    /// pick this overload over the parent one.
    /// </summary>
    static GameObject Make(string name, float x, float y, params Type[] types)
    {
        GameObject go = Make(name, null, types);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// A 64 by 64 texture named after the art, used whole as the sprite with a centred pivot.
    /// </summary>
    static Sprite Art(string name)
    {
        return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Creates a child, or a root when parent is null, carrying only T, and returns that component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// The first scene: the loading controller, VGLib wired to the other component on its own
    /// object, and three audio controllers, each given the AudioSource beside it and its clips.
    /// </summary>
    static void BuildLoading()
    {
        Make("LoadingController", null, typeof(LoadingController));

        GameObject lib = Make("VGLib", null, typeof(VGLib), typeof(GoogleAnalyticsV3));
        VGLib vgLib = lib.GetComponent<VGLib>();
        vgLib.GA = lib.GetComponent<GoogleAnalyticsV3>();
        vgLib.APPID_ANDROID = "1";
        vgLib.packageName = "com.example.bubbles";

        GameObject music = Make("MusicController", null, typeof(MusicController), typeof(AudioSource));
        music.GetComponent<MusicController>().audioSource = music.GetComponent<AudioSource>();
        music.GetComponent<MusicController>().audioClip = Clip("Music");

        GameObject sound = Make("SoundController", null, typeof(SoundController), typeof(AudioSource));
        sound.GetComponent<SoundController>().audioSource = sound.GetComponent<AudioSource>();
        sound.GetComponent<SoundController>().audioClip = SoundCues.Select(Clip).ToArray();

        GameObject toolkit = Make("AudioController", null, typeof(AudioController), typeof(AudioSource));
        toolkit.GetComponent<AudioController>().audioSource = toolkit.GetComponent<AudioSource>();
        toolkit.GetComponent<AudioController>().clips = ToolkitClips.Select(Clip).ToArray();
    }

    static void BuildHome()
    {
        // The full-screen holder gets an Image child and starts inactive.
        VGAdsController ads = Make("VGAdsController", null, typeof(VGAdsController)).GetComponent<VGAdsController>();
        ads.FullScreen = Make("FullScreen");
        Add<Image>("Image", ads.FullScreen.transform);
        ads.FullScreen.SetActive(false);

        MoreApp moreApp = Make("MoreApp", null, typeof(MoreApp)).GetComponent<MoreApp>();
        // Container and TextDataMore are children of the MoreApp object; TextDataMore starts
        // hidden.
        moreApp.Container = Make("Container", moreApp.transform, typeof(RectTransform));
        moreApp.TextDataMore = Make("TextDataMore", moreApp.transform, typeof(Text));
        moreApp.TextDataMore.SetActive(false);
        moreApp.ItemPrefab = new[] { ItemPrefab("ItemLeft"), ItemPrefab("ItemRight") };
        ads.MoreApp = moreApp.gameObject;
        // The MoreApp object is also ads.MoreApp and is deactivated through that field, so it
        // starts hidden.
        ads.MoreApp.SetActive(false);
    }

    /// <summary>An item of the more-apps list: its image, the loading mark at child 1, title, description and a star.</summary>
    static GameObject ItemPrefab(string name)
    {
        Item item = Make(name, null, typeof(RectTransform), typeof(Item)).GetComponent<Item>();
        item.image = Add<Image>("Image", item.transform);
        // Made between Image and Title, so it sits at child index 1.
        Make("Loading", item.transform);
        item.Title = Add<Text>("Title", item.transform);
        item.Description = Add<Text>("Description", item.transform);
        // Star is its own root prefab, not a child of the item.
        item.Star = Player.Prefab(Make("Star", null, typeof(RectTransform), typeof(Image)));
        return Player.Prefab(item.gameObject);
    }

    static void BuildGame()
    {
        // Tagged MainCamera so that Camera.main, which GameplayController uses to turn a touch
        // into a world point, finds it.
        Make("Main Camera", 0, 0, typeof(Camera)).tag = "MainCamera";
        Make("GameManager", null, typeof(GameManager));

        BubblePrefabManager prefabs = Make("BubblePrefabManager", null, typeof(BubblePrefabManager)).GetComponent<BubblePrefabManager>();
        // Color1 to Color6 land at indexes 0 to 5; getPrefabs picks (id + colorWarp) % 6, e.g. ID
        // 6 with colorWarp 0 shows Color1.
        prefabs.ColorPrefabs = Enumerable.Range(1, 6).Select(i => Visual("Color" + i, "Untagged")).ToArray();
        prefabs.TransparentPrefab = Visual("Transparent", "Untagged");
        // Creature and item prefabs are tagged with their own names; BubblePrefabManager picks
        // among them at random for ID 50.
        prefabs.CreaturePrefabs = new[] { "SGreen", "SPink", "SBlue" }.Select(tag => Visual(tag, tag)).ToArray();
        prefabs.ItemPrefabs = new[] { "Rainbow", "Extend", "Pencil", "Bomb" }.Select(tag => Visual(tag, tag)).ToArray();
        // Fourteen prefabs, Special51 to Special64, at indexes 0 to 13, matching getPrefabs' id -
        // 51 for IDs 51 to 64.
        prefabs.SpecialPrefabs = Enumerable.Range(51, 14).Select(i => Visual("Special" + i, "Untagged")).ToArray();
        GameObject effect = Make("EffBreakBubble", null, typeof(Animator), typeof(DisableAnimation));
        for (int i = 0; i < 3; i++)
            Make("Star" + i, effect.transform, typeof(MovingQueue));
        prefabs.EffBreakBubblePrefabs = Player.Prefab(effect);
        GameObject scoreText = Make("ScoreText", null, typeof(Animator), typeof(DisableAnimation));
        Make("Label", scoreText.transform, typeof(TextMesh));
        prefabs.ScoreText = Player.Prefab(scoreText);
        prefabs.LightDropPrefabs = Player.Prefab(Make("LightDrop", null, typeof(SpriteRenderer), typeof(Animator), typeof(DisableAnimation)));

        // The board's columns 0 to 9 sit centred on the screen; its container is child 0.
        BubbleBoard board = Make("BubbleBoard", -4.75f * Bubble.BUBBLE_RADIUS, 2f, typeof(BubbleBoard)).GetComponent<BubbleBoard>();
        Make("Bubbles", board.transform);
        // The board's bubble prefab, also cloned by GameplayController for bullets and bonus
        // bubbles; it carries a PhysicsMaterial2D named Bouncy.
        Bubble bubble = Make("Bubble", null, typeof(Bubble), typeof(MovingQueue)).GetComponent<Bubble>();
        bubble.BouncyMat = new PhysicsMaterial2D { name = "Bouncy" };
        board.BubblePrefabs = Player.Prefab(bubble.gameObject);

        GameplayController gameplay = Make("GameplayController", null, typeof(GameplayController)).GetComponent<GameplayController>();
        // GameplayController reads its walls from _board.transform.position and waits on this
        // board before the game starts.
        gameplay._board = board;
        gameplay.txtBubble = Add<Text>("Moves", null);
        gameplay.txtTarget = Add<Text>("Target", null);
        gameplay.Notice = Make("Notice", 2f, 4.6f);
        // Starts in DogNormal; Lose plays DogSad on this Animator.
        gameplay.DragonPosition = Make("Dog", -2f, -4f, typeof(Animator), typeof(DisableAnimation));
        gameplay.DragonPosition.GetComponent<Animator>().state = "DogNormal";
        gameplay.AlertLine = Make("AlertLine", 0f, -2.5f);
        // GameplayController shoots only at touches above this y of -3.5.
        gameplay.Shooter = Make("Shooter", 0f, -3.5f).transform;
        gameplay.SkillGauge = Add<Image>("SkillGauge", null);
        // Starts empty; runFillAmount adds 0.125 a call, so the eighth call reaches 1, empties the
        // gauge and loads the skill bubble, ID 64.
        gameplay.SkillGauge.fillAmount = 0;

        // A 20 by 1 trigger strip at y -6 tagged dropkill, below the shooter at -3.5 and the alert
        // line at -2.5.
        GameObject dropkill = Make("DropKill", 0f, -6f, typeof(BoxCollider2D));
        dropkill.tag = "dropkill";
        dropkill.GetComponent<BoxCollider2D>().size = new Vector2(20, 1);
        dropkill.GetComponent<BoxCollider2D>().isTrigger = true;

        GameSceneController scene = Make("GameSceneController", null, typeof(GameSceneController)).GetComponent<GameSceneController>();
        scene.gamePlayController = gameplay;
        scene.bg = Make("Background", null, typeof(SpriteRenderer));
        scene.bgArr = new[] { Art("Background1"), Art("Background2"), Art("Background3") };
        scene.fallLight = Enumerable.Range(1, 6).Select(i => Art("FallLight" + i)).ToArray();
        scene.FlashLight = Enumerable.Range(0, 9).Select(i => Make("FlashLight" + i)).ToArray();
        foreach (GameObject light in scene.FlashLight)
            light.SetActive(false);
        scene.ima_RetryOff = Art("RetryOff");

        // Popup returns the root; its panel is child 0, so the score texts, the lose popup's level
        // text and the replay buttons go on the panels.
        scene.WinPopup = Popup("WinPopup");
        scene.txt_WScore = Add<Text>("Score", scene.WinPopup.transform.GetChild(0));
        scene.txt_WHiScore = Add<Text>("HiScore", scene.WinPopup.transform.GetChild(0));
        scene.LosePopup = Popup("LosePopup");
        gameplay.txt_levelPopLose = Add<Text>("Level", scene.LosePopup.transform.GetChild(0));
        // The lose popup's button is btn_Replay2 and the pause popup's is btn_Replay1.
        scene.btn_Replay2 = ReplayButton(scene.LosePopup);
        scene.PausePopup = Popup("PausePopup");
        scene.btn_Replay1 = ReplayButton(scene.PausePopup);
        scene.PlayOnPopup = Popup("PlayOnPopup");
        scene.RatePopup = Popup("RatePopup");
        // Unlike Popup, the Animation sits on InvitePopup's root and there is no panel.
        scene.InvitePopup = Make("InvitePopup", null, typeof(Animation));
        scene.InvitePopup.SetActive(false);
    }

    /// <summary>A popup: inactive, with its panel at child 0 playing the popup animations.</summary>
    static GameObject Popup(string name)
    {
        GameObject popup = Make(name);
        Make("Panel", popup.transform, typeof(Animation));
        popup.SetActive(false);
        return popup;
    }

    static Button ReplayButton(GameObject popup)
    {
        // The button is made under the popup's panel with an Image and a CanvasGroup on the same
        // object.
        return Make("Replay", popup.transform.GetChild(0), typeof(Button), typeof(Image), typeof(CanvasGroup)).GetComponent<Button>();
    }

    /// <summary>The look of a bubble: an Animator on the root and five children, Render first, the touch light last.</summary>
    static GameObject Visual(string name, string tag)
    {
        GameObject root = Make(name, null, typeof(SpriteRenderer), typeof(Animator));
        root.tag = tag;
        Make("Render", root.transform, typeof(SpriteRenderer));
        Make("Break", root.transform, typeof(Animator));
        // Children in order: Render 0, Break 1, Magic1 2, Magic2 3, Touch 4; the last three start
        // hidden.
        Make("Magic1", root.transform).SetActive(false);
        Make("Magic2", root.transform).SetActive(false);
        Make("Touch", root.transform).SetActive(false);
        return Player.Prefab(root);
    }
}
