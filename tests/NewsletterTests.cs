using System.IO;
using Credits;
using KeyboardSports;
using TMPro;
using UnityEngine;
using Xunit;

public class NewsletterTests : GameTest
{
    readonly TMP_Text feedback;
    readonly string saveFolder;

    public NewsletterTests()
    {
        Settings.Instance.hideNewsletter = false;
        saveFolder = Path.Combine(Folder, "emails");
        var go = new GameObject("Newsletter");
        go.SetActive(false);
        var form = go.AddComponent<PreviewNewsletter>();
        Set(form, "emailName", new GameObject("Name").AddComponent<TMP_InputField>());
        Set(form, "emailDomain", new GameObject("Domain").AddComponent<TMP_InputField>());
        Set(form, "feedbackText", feedback = go.AddComponent<TextMeshProUGUI>());
        Set(form, "savedText", "saved");
        Set(form, "invalidText", "invalid");
        Set(form, "saveFolder", "emails");
        go.SetActive(true);
    }

    public override void Dispose()
    {
        Settings.Instance.hideNewsletter = true;
        base.Dispose();
    }

    static void TypeAndReturn(string address)
    {
        EngineHost.Frame();
        foreach (var c in address)
        {
            EngineHost.PressKey((KeyCode)c, c);
            EngineHost.ReleaseKey((KeyCode)c);
            EngineHost.Frame();
        }
        EngineHost.PressKey(KeyCode.Return);
        EngineHost.RunFrames(3);
    }

    [Fact]
    public void AddressTypedAcrossBothFieldsIsSavedToAFileOnReturn()
    {
        TypeAndReturn("ann@mail.org");

        Assert.Equal("ann@mail.org", File.ReadAllText(Assert.Single(Directory.GetFiles(saveFolder))));
        Assert.Equal("saved", feedback.text);
    }

    [Fact]
    public void AddressWhoseDomainHasNoDotIsRefused()
    {
        TypeAndReturn("ann@mailorg");

        Assert.False(Directory.Exists(saveFolder));
        Assert.Equal("invalid", feedback.text);
    }
}
