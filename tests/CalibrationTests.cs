using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using KeyboardSports;
using KeyboardSports.Calibration;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static KeyboardSports.Calibration.CalibrationOption.OptionValue;

public class CalibrationTests : GameTest
{
    GameObject wakeUp;

    public CalibrationTests()
    {
        // Each test is a new run of the game, whose static click event has no listener yet.
        CalibrationOption.OnOptionSelected = null;
        SceneManager.LoadScene((int)SRScenes._5_Calibration);
        EngineHost.Frame();
    }

    static T Add<T>(GameObject inactive, params (string field, object value)[] fields) where T : Component
    {
        var component = inactive.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
        return component;
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static CalibrationQuestion Question(CalibrationOption.OptionValue a, CalibrationOption.OptionValue b) => new CalibrationQuestion
    {
        Question = "?", option1 = a, img1 = new Sprite(), scale1 = Vector3.one, option2 = b, img2 = new Sprite(), scale2 = Vector3.one,
    };

    static KeyboardLayout LayoutFor(string file, params CalibrationOption.OptionValue[] options) =>
        new KeyboardLayout { layoutFile = file, options = options.ToList() };

    // The calibration scene as the engine loads it, started by its Loader.
    void LoadCalibrationScene(params KeyboardLayout[] layouts)
    {
        var clips = new List<AudioClip> { Resources.Load<AudioClip>("SFX/silence") };
        var speechObject = Inactive("Speech");
        var speech = Add<SpeechBubble>(speechObject, ("textMesh", new GameObject("Text").AddComponent<TextMeshPro>()),
            ("container", new GameObject("Bubble").transform), ("normalClip", clips), ("spaceClip", clips), ("linebreakClip", clips), ("endClip", clips));
        speechObject.SetActive(true);
        var optionPrefab = Inactive("Option");
        var option = Add<CalibrationOption>(optionPrefab,
            ("imgRend", new GameObject("Image").AddComponent<SpriteRenderer>()), ("col", optionPrefab.AddComponent<BoxCollider>()));
        optionPrefab.SetActive(true);
        var levelObject = Inactive("Calibration");
        wakeUp = Inactive("WakeUp");
        var level = Add<CalibrationLevel>(levelObject, ("speech", speech), ("optionPrefab", option), ("buttonSound", clips[0]),
            ("optionTarget1", new GameObject("Target1").transform), ("optionTarget2", new GameObject("Target2").transform),
            ("questions", new List<CalibrationQuestion> { Question(SmallReturn, BigReturn), Question(Laptop, Desktop) }),
            ("smallEnterKeyboardQuestion", Question(Desktop, Laptop)), ("layouts", layouts.ToList()), ("wakeUpButton", wakeUp));
        Add<Hover>(wakeUp, ("level", level), ("uiTtext", wakeUp.AddComponent<Text>()));
        levelObject.SetActive(true);

        var root = Inactive("Loader");
        root.AddComponent<Loader>();
        new GameObject("Audio").AddComponent<AudioManager>().transform.parent = root.transform;
        root.SetActive(true);
    }

    static void Click(CalibrationOption.OptionValue value)
    {
        CalibrationOption option = null;
        Assert.True(EngineHost.RunUntil(() => (option = Object.FindObjectsOfType<CalibrationOption>()
            .FirstOrDefault(o => o.Value == value && o.transform.parent != null)) != null, 600));
        option.OnPointerDown(new PointerEventData());
        EngineHost.Frame();
    }

    static string Keys(Keyboard keyboard) =>
        string.Join(" ", keyboard.keyRows.SelectMany(r => r.keys).Select(k => k.humanName + ":" + k.width));

    static readonly KeyboardLayout[] AllLayouts =
    {
        LayoutFor("desktopSmallEnter", Desktop, SmallReturn), LayoutFor("desktopBigEnter", Desktop, BigReturn),
        LayoutFor("laptopSmallEnter", Laptop, SmallReturn), LayoutFor("laptopBigEnter", Laptop, BigReturn),
    };

    [Fact]
    public void AnswersPickTheMatchingLayoutWhichTheNextScenesLoaderLoads()
    {
        LoadCalibrationScene(AllLayouts);

        Click(SmallReturn);
        Click(Desktop);
        Click(Laptop); // the confirmation, which alone is kept
        Assert.True(EngineHost.RunUntil(() => wakeUp.activeSelf, 600));
        wakeUp.GetComponent<Hover>().OnPointerDown(new PointerEventData());
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == (int)SRScenes._5_Calibration + 1, 600));

        Assert.Equal("windows_laptopSmallEnter", PlayerPrefs.GetString("layout"));
        Log.Clear();
        var loader = new GameObject("Loader").AddComponent<Loader>();
        var expected = new Keyboard(new DefaultKeyboardInput());
        expected.Load(Layout("windows_laptopSmallEnter"));
        Assert.Equal(Keys(expected), Keys(loader.Keyboard));
        Assert.DoesNotContain(Log, l => l.StartsWith("Loader couldn't find"));
    }

    [Fact]
    public void AnswersMatchingNoLayoutTakeTheFirst()
    {
        LoadCalibrationScene(AllLayouts[3], AllLayouts[0]);

        Click(BigReturn);
        Click(Desktop);
        Click(Desktop);

        Assert.True(EngineHost.RunUntil(() => PlayerPrefs.HasKey("layout"), 600));
        Assert.Equal("windows_laptopBigEnter", PlayerPrefs.GetString("layout"));
    }
}
