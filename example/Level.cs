// The host's part: builds the level's objects as its scene would hold them, registered as scene 0, and runs the typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Level
{
    /// <summary>
    /// Loaded once in Start and kept across rebuilds, so PlayerInputHandler, RebindSaveLoad and
    /// ResetDeviceBindings in every built scene get this same asset object, and a rebind made
    /// through one is the one the others hold.
    /// </summary>
    static InputActionAsset controls;
    static AudioMixer mixer;

    // Options: -screen-width W -screen-height H -safe-area X,Y,W,H
    public static void Start(string[] args)
    {
        // Returns the argument after the named flag, or the fallback when the flag is absent; a
        // flag given last with no value after it throws IndexOutOfRangeException.
        string Option(string name, string fallback) => Array.IndexOf(args, name) is var i && i >= 0 ? args[i + 1] : fallback;
        Screen.width = int.Parse(Option("-screen-width", "1920"));
        Screen.height = int.Parse(Option("-screen-height", "1080"));
        // Four comma-separated numbers x,y,width,height read with Number; the default covers the
        // whole screen, so 1920 by 1080 gives 0,0,1920,1080, and fewer than four numbers make the
        // next line throw.
        var area = Option("-safe-area", $"0,0,{Screen.width},{Screen.height}").Split(',').Select(Number).ToArray();
        Screen.safeArea = new Rect(area[0], area[1], area[2], area[3]);
        controls = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerControls.inputactions")));
        mixer = new AudioMixer();
        // Set before the load below so the load has a builder; Build ignores the index it gets, so
        // every scene number builds this same level.
        Engine.BuildScene = Build;
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    // A serialized field, set as Unity's loader does.
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component, new()
    {
        var component = go.AddComponent<T>();
        // GetField finds public and private fields declared on T and public inherited ones; a
        // private base-class field or a misspelled name yields null and SetValue then throws
        // NullReferenceException, and a value of the wrong type makes SetValue throw
        // ArgumentException.
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    static AudioSource Sound(string name) => new GameObject(name).AddComponent<AudioSource>();

    static GameObject Panel(string name, bool active)
    {
        var panel = new GameObject(name);
        panel.SetActive(active);
        return panel;
    }

    /// <summary>
    /// Builds every object of the level in code; Find takes the first object with a name, so each
    /// name used here appears once.
    /// </summary>
    static void Build(int scene)
    {
        Add<PlayerInputHandler>(new GameObject("InputHandler"), ("playerControls", controls));

        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<CharacterController>();
        var camera = new GameObject("PlayerCamera").AddComponent<Camera>();
        var music = Sound("Music");
        var showPos = new GameObject("ShowPos");
        // All three HUD texts sit on ShowPos, so tests read position, angles and velocity as index
        // 0, 1 and 2; Music is the same source EndGame gets as snkey.
        var controller = Add<PlayerController>(player, ("playerCamera", camera), ("jumpAudio", Sound("Jump")), ("gameStartAudio", Sound("GameStart")),
            ("snkey", music), ("cl_showposObj", showPos), ("posText", showPos.AddComponent<TMP_Text>()), ("angText", showPos.AddComponent<TMP_Text>()),
            ("velText", showPos.AddComponent<TMP_Text>()), ("deathText", new GameObject("DeathText").AddComponent<TMP_Text>()));

        var timmah = new GameObject("Timmah");
        var timer = Add<SpeedrunTimer>(timmah, ("timerText", timmah.AddComponent<TMP_Text>()), ("pbText", timmah.AddComponent<TMP_Text>()));
        Add<DeathHandler>(new GameObject("TodesTag"), ("deathAudioClips", new[] { Sound("Death1"), Sound("Death2") }));
        Add<EndGame>(new GameObject("Goal"), ("disco", Sound("Disco")), ("snkey", music), ("player", controller), ("timer", timer));
        var countdown = new GameObject("Countdown");
        countdown.AddComponent<TMP_Text>();
        countdown.AddComponent<CountdownTimer>();

        Add<PauseMenu>(new GameObject("Pause"), ("pauseMenu", Panel("PauseMenu", false)), ("pauseRoot", Panel("PauseRoot", true)),
            ("settingsMenu", Panel("SettingsMenu", false)), ("master", mixer), ("player", controller), ("timer", timer));
        // Three components share this object, so a call command on Settings reaches the methods of
        // all three through Call's search.
        var settings = new GameObject("Settings");
        Add<SettingsHandler>(settings, ("master", mixer), ("volumeSlider", new GameObject("VolumeSlider").AddComponent<Slider>()));
        Add<RebindSaveLoad>(settings, ("actions", controls));
        Add<ResetDeviceBindings>(settings, ("_inputActions", controls));

        var resume = new GameObject("Resume");
        resume.AddComponent<Button>();
        resume.AddComponent<Image>();
        resume.AddComponent<CanvasRenderer>();
        resume.AddComponent<RectTransform>();
        Add<LORVARELButton>(resume, ("buttonText", resume.AddComponent<TMP_Text>()), ("defaultSprite", new Sprite { name = "default" }),
            ("hoverSprite", new Sprite { name = "hover" }), ("pressSprite", new Sprite { name = "press" }),
            ("disabledSprite", new Sprite { name = "disabled" }), ("buttonDown", Sound("ButtonDown")), ("buttonUp", Sound("ButtonUp")));

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>().rect = new Rect(0, 0, 1920, 1080);
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        var safeArea = new GameObject("SafeArea");
        safeArea.AddComponent<RectTransform>();
        Add<SafeArea>(safeArea, ("_CanvasRect", canvas.GetComponent<RectTransform>()));

        var menuCamera = new GameObject("MenuCamera");
        menuCamera.transform.position = new Vector3(0, 5, -10);
        menuCamera.AddComponent<Camera>();
        Add<CameraMover>(menuCamera, ("camTarget", camera.transform));
    }

    /// <summary>
    /// Invariant culture, so "0.5" means one half whatever the current culture; PlayerTests runs a
    /// wait under a comma culture.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("Kein Objekt " + name);

    // One command, then at least one frame.
    public static void Command(string line)
    {
        // Empty entries are dropped, so extra spaces do no harm; a blank line returns before any
        // frame is run.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        switch (words[0])
        {
            case "hold": Engine.Held.Add(words[1]); break;
            case "release": Engine.Held.Remove(words[1]); break;
            // Held for exactly one frame, then released before the closing frame below, so a press
            // spans two frames, the second with the key up.
            case "press": Engine.Held.Add(words[1]); Engine.Frame(); Engine.Held.Remove(words[1]); break;
            case "mouse": Engine.MouseDelta = new Vector2(Number(words[1]), Number(words[2])); break;
            case "scroll": Engine.Scroll = Number(words[1]); break;
            case "wait":
                // Runs round(seconds*60) - 1 frames here plus the closing frame: wait 1 gives 59 +
                // 1 = 60 frames, and wait 0 still runs the one closing frame. Math.Round rounds
                // halves to even, so wait 0.025 gives round(1.5) = 2 frames.
                for (int i = 1; i < Math.Round(Number(words[1]) * 60); i++)
                    Engine.Frame();
                break;
            case "touch": Find(words[1]).SendMessage("OnTriggerEnter", GameObject.Find("Player").GetComponent<Collider>()); break;
            case "hover":
                foreach (var handler in Find(words[1]).GetComponents<IPointerEnterHandler>())
                    handler.OnPointerEnter(new PointerEventData());
                break;
            case "leave":
                foreach (var handler in Find(words[1]).GetComponents<IPointerExitHandler>())
                    handler.OnPointerExit(new PointerEventData());
                break;
            case "call": Call(Find(words[1]), words[2], words.ElementAtOrDefault(3)); break;
            // Nothing happens here; the listing is printed after the closing frame, so it shows
            // the state after that frame.
            case "show": break;
            default: throw new ArgumentException("Unbekannter Befehl " + words[0]);
        }
        Engine.Frame();
        if (words[0] == "show")
            Show();
    }

    // What a UI event does: a public method of the object or of one of its components.
    static void Call(GameObject go, string name, string arg)
    {
        // Looks at the GameObject first, then its components in order, and takes the first whose
        // type has a public method of that name; none found throws InvalidOperationException, an
        // overloaded name makes GetMethod throw AmbiguousMatchException. call PauseRoot SetActive
        // false finds GameObject.SetActive on the object itself.
        var target = go.GetComponents<Component>().Prepend<object>(go).First(t => t.GetType().GetMethod(name) != null);
        var method = target.GetType().GetMethod(name);
        // The text is converted to the first parameter's type with invariant culture, so "-20"
        // becomes the float -20 and "false" the bool false; with no argument the method is invoked
        // with no parameters.
        method.Invoke(target, arg == null ? null : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
    }

    static void Show()
    {
        foreach (var o in Engine.Objects)
        {
            var line = $"{o.name} {(o.activeSelf ? "active" : "inactive")} {o.transform.position}";
            foreach (var c in o.GetComponents<Component>())
                line += c switch
                {
                    TMP_Text t => $" \"{t.text}\" {t.color}",
                    Image i => $" {i.sprite?.name} {i.color}",
                    Renderer r => $" {r.material.color}",
                    AudioSource a when a.isPlaying => " playing",
                    Button b when !b.interactable => " not interactable",
                    Slider s => $" value {s.value}",
                    RectTransform r => $" offsets {r.offsetMin} {r.offsetMax}",
                    CanvasScaler s => $" reference {s.referenceResolution}",
                    _ => ""
                };
            Console.WriteLine(line);
        }
        mixer.GetFloat("masterVolume", out var volume);
        Console.WriteLine($"mixer masterVolume {volume}");
        Console.WriteLine($"cursor {Cursor.lockState} visible {Cursor.visible}");
    }
}
