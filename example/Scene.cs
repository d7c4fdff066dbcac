/*
 * Builds the start scene as a tree of objects under one root. Build resets the player and
 * registers the scene list. It then hangs UIManager, BikeController, GameManager, SoundManger and
 * LevelComplete under an inactive root through Add, which fills each public reference field with a
 * new child object or asset. Next it adds what Add cannot infer: tweens, level buttons with number
 * and lock children, bikes, stars and the spinner. Last it hides panels, sets start positions and
 * activates the root. Wait advances the scene by whole frames at 60 per second.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The start scene, built as Unity would load it: wired while inactive, then made active so that
// Awake sees its fields.
public static class Scene
{
    /// <summary>
    /// Kept static so the example and the tests can read its rotation after Build returns.
    /// </summary>
    public static Transform spinner;

    public static UIManager Build()
    {
        Player.Reset();
        // StartScene sits at index 0 and Level1 to Level30 at indexes 1 to 30, so loading "Level3"
        // records loadedLevel 3.
        Player.Scenes = new[] { "StartScene" }.Concat(Enumerable.Range(1, 30).Select(i => "Level" + i)).ToArray();
        GameObject root = new GameObject("StartScene");
        // While the root is inactive, AddComponent below does not wake behaviours, because waking
        // needs the object to be active in the hierarchy.
        root.SetActive(false);

        // UIManager comes first because the loops below reach into the objects Add has just made
        // for its fields.
        UIManager ui = Add<UIManager>(root);
        ui.levelScrollView.gameObject.AddComponent<SpringPanel>();
        foreach (Component c in new Component[] { ui.homePanel, ui.levelPanel, ui.play, ui.settings, ui.upgrades })
            c.gameObject.AddComponent<TweenPosition>();
        foreach (Transform button in new[] { ui.twitterButton, ui.facebookButton, ui.LINEButton })
            button.gameObject.AddComponent<UI2DSprite>();
        ui.twitterTo = new Vector3(-150, 100, 0);
        ui.facebookTo = new Vector3(0, 100, 0);
        ui.LINETo = new Vector3(150, 100, 0);
        // The instruction panel gets "page" as child 0 and a hidden "help" as child 1; the help
        // page is read through GetChild(1).
        Make("page", ui.instructionPanel.gameObject);
        Make("help", ui.instructionPanel.gameObject).SetActive(false);
        ui.Levels = Enumerable.Range(1, 30).Select(i =>
        {
            GameObject button = Make("Level" + i, ui.levelScrollView.gameObject);
            button.AddComponent<UIButton>();
            Make("number", button);
            // Creation order fixes the child indexes: number is child 0 and lock is child 1, the
            // child that DataManager shows or hides.
            Make("lock", button);
            return button;
        }).ToArray();
        // Level 1 needs 1000, and each level after needs 100 more, up to 3900 for level 30.
        ui.minScore = Enumerable.Range(0, 30).Select(i => 1000 + 100 * i).ToArray();
        // Integer division steps the coin count every five levels: levels 1 to 5 get 5 coins, 6 to
        // 10 get 6, and level 30 gets 10.
        ui.coinsPerLevel = Enumerable.Range(0, 30).Select(i => 5 + i / 5).ToArray();
        ui.Bikes = Enumerable.Range(0, 3).Select(i =>
        {
            Transform bike = Make("bike" + i, ui.bikeSelectionPanel.gameObject).transform;
            // The bikes start 1000 apart going left, at x 0, -1000 and -2000.
            bike.localPosition = new Vector3(-1000 * i, 0, 0);
            return bike;
        }).ToList();

        BikeController bikeController = Add<BikeController>(root);
        bikeController.transform.localPosition = new Vector3(300, 0, 0);
        bikeController.characterRagdoll.SetActive(false);
        Add<GameManager>(root);
        Add<SoundManger>(root);
        LevelComplete levelComplete = Add<LevelComplete>(root);
        levelComplete.stars = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject star = Make("star" + i, levelComplete.gameObject);
            GameObject image = Make("image", star);
            image.AddComponent<TweenScale>();
            // Each star image starts at zero scale and inactive, so no star counts as shown until
            // its TweenScale grows it.
            image.transform.localScale = Vector3.zero;
            image.SetActive(false);
            return star;
        }).ToArray();
        spinner = Make("spinner", ui.loadingpanel.gameObject).transform;
        spinner.gameObject.AddComponent<autorotation>();

        foreach (Component c in new Component[] { ui.loadingpanel, ui.inGamePlayPanel, ui.pausePanel, ui.gameOverPanel,
            ui.fadepanel, ui.bikeSelectionPanel, ui.instructionPanel, ui.twitterButton, ui.facebookButton, ui.LINEButton, ui.background })
            c.gameObject.SetActive(false);
        ui.setting.SetActive(false);
        // Home and settings are moved under homePanel, so they slide with it and are hidden
        // whenever homePanel is.
        ui.home.transform.parent = ui.homePanel.transform;
        ui.setting.transform.parent = ui.homePanel.transform;
        ui.fadepanel.alpha = 0f;
        ui.levelCompletePanel.alpha = 0f;
        ui.homePanel.transform.localPosition = new Vector3(0, -40, 0);
        // The level panel starts 1500 to the right of the home panel.
        ui.levelPanel.transform.localPosition = new Vector3(1500, -40, 0);

        // Activation wakes each object's behaviours, then its children in creation order. Any
        // child hidden above keeps its Awake until it is itself set active.
        root.SetActive(true);
        return ui;
    }

    // Runs that many seconds of frames.
    public static void Wait(double seconds)
    {
        // The loop runs while i is below seconds*60, so 0.5 s is 30 frames and 1.01 s (60.6)
        // rounds up to 61.
        for (int i = 0; i < seconds * 60; i++) Player.Frame();
    }

    // An object named after the component, holding it, and for each of its public GameObject, component
    // and asset fields a new one named after the field.
    static T Add<T>(GameObject root) where T : Component
    {
        // Only the owner object takes the component. The objects made for its fields are siblings
        // under root, not children of the owner.
        T owner = Make(typeof(T).Name, root).AddComponent<T>();
        // Instance fields only, and only exact GameObject, Transform, component or asset types.
        // Arrays, lists and static fields are skipped, which is why Build sets Levels, Bikes,
        // stars and the like itself.
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            if (type == typeof(GameObject)) field.SetValue(owner, Make(field.Name, root));
            else if (type == typeof(Transform)) field.SetValue(owner, Make(field.Name, root).transform);
            else if (type.IsSubclassOf(typeof(Component))) field.SetValue(owner, Make(field.Name, root).AddComponent(type));
            else if (type.IsSubclassOf(typeof(UnityEngine.Object)))
            {
                // Assets such as AudioClip and Texture2D are made with their parameterless
                // constructor and named after the field, so the engine clip logs as "Sound:
                // engine".
                UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(type);
                asset.name = field.Name;
                field.SetValue(owner, asset);
            }
        }
        return owner;
    }

    static GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // Setting the parent appends to the parent's child list, which is why GetChild indexes
        // follow creation order.
        go.transform.parent = parent.transform;
        return go;
    }
}
