/*
 * Drives the app's first start through App and checks the consent window. Agreeing writes the
 * FirstLogin PlayerPrefs key and moves on to UILogin_Start, and a restart then skips consent. The
 * agreement and privacy pages each return to consent, and declining requests a quit without the
 * key. One test runs the app as a separate dotnet process, fed commands on standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The first start: the consent screen, its pages, and leaving.</summary>
public class ConsentTests
{
    [Fact]
    public void ConsentIsAskedOnceThenRemembered()
    {
        App.Start();
        Assert.True(App.Shows("UILogin_First"));
        App.Tap("UILogin_First/OperationPan/btnOk");
        Assert.True(PlayerPrefs.HasKey("FirstLogin"));
        Assert.True(App.Shows("UILogin_Start"));
        Assert.False(App.Shows("UILogin_First"));

        // The second start must go straight to UILogin_Start, which the FirstLogin key written by
        // the first start should decide.
        App.Restart();
        Assert.False(App.Shows("UILogin_First"));
        Assert.True(App.Shows("UILogin_Start"));
        App.NoErrors();
    }

    [Fact]
    public void APipedSessionFindsTheFirstScreen()
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "App.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // A fresh temporary data directory gives the child process no stored consent, so btnOk is
        // on screen; http_proxy sends its web requests to App.Server.
        start.Environment["APP_DATA_DIR"] = Directory.CreateTempSubdirectory("app-tests").FullName;
        start.Environment["http_proxy"] = App.Server.ProxyUrl;
        using Process program = Process.Start(start);
        // Commands, one per line: tap btnOk, wait one second, print what is shown, quit. Closing
        // the input afterwards ends the script.
        program.StandardInput.Write("tap btnOk\nwait 1\nshow\nquit\n");
        program.StandardInput.Close();
        // Reading all output before WaitForExit keeps the child from blocking on a full output
        // pipe while the test waits for it to exit.
        string said = program.StandardOutput.ReadToEnd();
        program.WaitForExit();
        // The child prints "tap: nothing" when a tap finds no object, so its absence means btnOk
        // was found on the first screen.
        Assert.DoesNotContain("tap: nothing", said);
        Assert.Contains("UILogin_Start/OperationPan/btnLogin", said);
    }

    [Fact]
    public void AgreementAndPrivacyPagesLeadBackToConsent()
    {
        App.Start();
        App.Tap("OperationPan/lblUserGreement");
        Assert.True(App.Shows("UISetting_UserGreement"));
        Assert.False(App.Shows("UILogin_First"));
        App.Tap("UISetting_UserGreement/OperationPan/btnBack");
        Assert.True(App.Shows("UILogin_First"));

        App.Tap("OperationPan/lblPrivacyPolicy");
        Assert.True(App.Shows("UISetting_PrivacyPolicy"));
        App.Tap("UISetting_PrivacyPolicy/OperationPan/btnBack");
        Assert.True(App.Shows("UILogin_First"));
        Assert.False(App.Shows("UISetting_PrivacyPolicy"));
        App.NoErrors();
    }

    [Fact]
    public void DecliningQuitsWithoutRecordingConsent()
    {
        App.Start();
        App.Tap("UILogin_First/OperationPan/btnCancel");
        // Declining must only request the quit; the consent key stays unwritten, so the next start
        // would ask again.
        Assert.True(EngineHost.Player.QuitRequested);
        Assert.False(PlayerPrefs.HasKey("FirstLogin"));
    }
}
