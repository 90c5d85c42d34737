/*
 * Drives the game from its start scene through a simulated engine and checks the options tab,
 * language switching, the tutorial book, its login window and the analytics traffic. Each test
 * builds state on its own Server, calls StartGame, then advances with Engine.Frames and feeds
 * taps, drags and typing through Input, reading results off singletons such as MainMenuManager,
 * PlayerBar, LanguageManager and SoundManager. For Kinesis, HttpHelpers.EndpointOverride redirects
 * HTTP to a one-shot loopback listener that parses a single request and answers 200, so the signed
 * PutRecord call can be inspected. The Swrve SDK's recorded user updates and named events are read
 * straight from its lists. The language is forced back to English before and after each test so a
 * German test cannot leak into the next one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using AWSSignatureV4_S3_Sample.Signers;
using AWSSignatureV4_S3_Sample.Util;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Options and language, the tutorial book, and the analytics: Kinesis records signed and posted to a listener on
/// this machine, Swrve's user properties.
/// </summary>
public class OptionsTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test gets its own server;
    /// tests seed its accounts and later read Accounts, RecoveryMails and ClientVersion from it.
    /// </summary>
    private readonly Server server = Server.Start();

    public OptionsTests()
    {
        BuildConfig.ReadFromFile();
        // The texts are read again in the language of each test.
        LanguageManager.Instance.CurrentLanguage = Language.English;
    }

    public override void Dispose()
    {
        // Restores English before the base cleanup, because several tests leave LanguageManager in
        // German.
        LanguageManager.Instance.CurrentLanguage = Language.English;
        base.Dispose();
    }

    /// <summary>
    /// Creates the start scene and runs ten frames so the login can progress, then fails at once if
    /// any of those frames threw.
    /// </summary>
    private static void StartGame()
    {
        StartScene.Create();
        Engine.Frames(10);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>One HTTP request as a listener on this machine received it.</summary>
    private class Received
    {
        public string Method;
        /// <summary>
        /// Case-insensitive so lookups like "Host" or "Content-Length" match however the client
        /// cased the header name.
        /// </summary>
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public JsonElement Body;
        /// <summary>
        /// The PutRecord body carries the record in Data as base64; decoding it gives JSON text
        /// whose root the tests index as an array of messages. It is parsed again on every access.
        /// </summary>
        public JsonElement Batch { get { return JsonDocument.Parse(Convert.FromBase64String(Body.GetProperty("Data").GetString())).RootElement; } }
    }

    /// <summary>
    /// Listens on a free port of 127.0.0.1, points HttpHelpers at it and gives the first request that arrives within
    /// the time (answered 200), or null.
    /// </summary>
    private static System.Threading.Tasks.Task<Received> Listen(TcpListener listener, int milliseconds = 10000)
    {
        // Start must come before reading LocalEndpoint: with port 0 the system picks a free port,
        // which is only known once the listener is started.
        listener.Start();
        // From here on, the game's HTTP calls go to this listener instead of the real endpoint.
        HttpHelpers.EndpointOverride = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        var accept = listener.AcceptTcpClientAsync();
        // The wait runs on a background task, so the caller can run game frames on its own thread
        // while the request arrives.
        return System.Threading.Tasks.Task.Run(() =>
        {
            // On timeout the task gives null and nothing is read or answered.
            if (!accept.Wait(milliseconds)) return null;
            using TcpClient client = accept.Result;
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.UTF8);
            // The request line looks like "POST / HTTP/1.1", so its first space-separated token is
            // the method.
            var received = new Received { Method = reader.ReadLine().Split(' ')[0] };
            // Header lines are read up to the blank line that ends them; each is split at its
            // first colon, so a value that contains colons stays whole, and the value is trimmed.
            for (string line = reader.ReadLine(); line != ""; line = reader.ReadLine())
                received.Headers[line.Substring(0, line.IndexOf(':'))] = line.Substring(line.IndexOf(':') + 1).Trim();
            // The body buffer is sized from Content-Length, so a request without that header
            // throws here; ReadBlock keeps reading until the buffer is full or the stream ends.
            char[] body = new char[int.Parse(received.Headers["Content-Length"])];
            reader.ReadBlock(body, 0, body.Length);
            received.Body = JsonDocument.Parse(new string(body)).RootElement;
            // A fixed reply whose Content-Length of 2 matches the "{}" body; Connection: close
            // tells the client not to wait for more on this socket.
            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\n{}"));
            return received;
        });
    }

    [Fact]
    public void TheLoginSendsOneSignedKinesisRecordToTheListenerThatTheSettingNames()
    {
        // Port 0 lets the system choose a free loopback port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        var received = Listen(listener);

        StartGame();

        // Blocks until the listener gets the login's request or its ten seconds run out; a null
        // result would then fail at the first assertion.
        Received request = received.Result;
        listener.Stop();
        Assert.Equal("POST", request.Method);
        Assert.Equal("kinesis.us-east-1.amazonaws.com", request.Headers["Host"]);
        Assert.Equal("Kinesis_20131202.PutRecord", request.Headers["X-Amz-Target"]);
        // The Authorization header must use the Signature Version 4 scheme with the configured
        // access key at the start of the credential scope.
        Assert.StartsWith("AWS4-HMAC-SHA256 Credential=YOUR_AWS_ACCESS_KEY/", request.Headers["Authorization"]);
        // Signed header names appear lowercased, sorted and separated by semicolons, as Signature
        // Version 4 requires, so this also checks which headers went into the signature.
        Assert.Contains("SignedHeaders=content-length;content-type;host;x-amz-date;x-amz-target, Signature=", request.Headers["Authorization"]);
        Assert.Equal("monitor", request.Body.GetProperty("StreamName").GetString());
        // The record is partitioned by the logged-in user's UUID, the same value the message
        // carries as user_id.
        Assert.Equal(UserInterface.CurrentUser.UUID, request.Body.GetProperty("PartitionKey").GetString());
        JsonElement message = request.Batch[0];
        Assert.Equal("Login", message.GetProperty("type").GetString());
        Assert.Equal("Monitor", message.GetProperty("sub_stream").GetString());
        Assert.Equal(UserInterface.CurrentUser.UUID, message.GetProperty("user_id").GetString());
        Assert.True(message.GetProperty("data").GetProperty("success").GetBoolean());
    }

    [Fact]
    public void AKinesisBatchGoesByItsFirstMessagesStreamAndANullMessageStopsIt()
    {
        // No StartGame here: a user is set directly so the messages have a user id without a
        // login.
        UserInterface.CurrentUser = new User { UUID = "u1" };
        // The stream name is read from ConfigLog; it is set back to "test_stream" once the request
        // is in.
        KinesisWrapper.ConfigLog.STREAM_NAME = "log_stream";
        var listener = new TcpListener(IPAddress.Loopback, 0);
        var received = Listen(listener);

        KinesisWrapper.post(BasicKinesisMessage.getBasicMessageStruct(BasicKinesisMessage.KinesisStreamTypes.Log, BasicKinesisMessage.KinesisMessageTypes.Exception, null), null);
        KinesisWrapper.post(BasicKinesisMessage.getBasicMessageStruct(BasicKinesisMessage.KinesisStreamTypes.Log, BasicKinesisMessage.KinesisMessageTypes.Exception, null),
            MonitorHelperForKinesis.prepareMessageForStartup());

        Received request = received.Result;
        // Listening again for half a second and getting null shows that the two posts produced
        // only the single request checked below.
        Assert.Null(Listen(listener, 500).Result);
        listener.Stop();
        KinesisWrapper.ConfigLog.STREAM_NAME = "test_stream";
        Assert.Equal("log_stream", request.Body.GetProperty("StreamName").GetString());
        // The batch holds the two messages of the second call in order, and the request went to
        // the Log stream's configured name.
        Assert.Equal(new[] { "Exception", "Launch" }, request.Batch.EnumerateArray().Select(m => m.GetProperty("type").GetString()));
        // An Exception message built with null data reaches the listener with data "error".
        Assert.Equal("error", request.Batch[0].GetProperty("data").GetString());
    }

    [Fact]
    public void TheProfilesValuesReachSwrveInOneUserUpdateAfterTheLoginAndItsFriendList()
    {
        Account own = server.CreateAccount();
        // Binding the account to this device's id ties it to the device's login, and the one
        // friend added is what num_friends reports.
        own.DeviceId = SystemInfo.deviceUniqueIdentifier;
        own.Friends.Add(server.CreateAccount().Uuid);
        StartGame();

        // Assert.Single proves the login and the friend list together produce exactly one user
        // update; all its values arrive as strings.
        Dictionary<string, string> update = Assert.Single(SwrveComponent.Instance.SDK.UserUpdates);
        Assert.Equal("1", update["level"]);
        Assert.Equal(UserInterface.CurrentUser.Gold.ToString(), update["gold_balance"]);
        Assert.Equal("factionless", update["faction"]);
        Assert.Equal("1", update["num_friends"]);
        Assert.Equal(UserInterface.CurrentUser.UUID, update["user_uuid"]);
        Assert.True(update.ContainsKey("location"));
    }

    [Fact]
    public void SwrvePropertiesWaitInTheBufferUntilACommitAndAnEmptyBufferSendsNothing()
    {
        StartGame();
        // Drops the update the login made, so only the commits below are counted.
        SwrveComponent.Instance.SDK.UserUpdates.Clear();

        SwrveUserPreferences.updateProperties("level", 3);
        // The second write for level replaces the first, so the buffered value is "4", not the int
        // 3.
        SwrveUserPreferences.updateProperties("level", "4");
        SwrveUserPreferences.updateProperties("faction", "mages");
        Assert.Empty(SwrveComponent.Instance.SDK.UserUpdates);
        SwrveUserPreferences.commitProperties();
        // The first commit sends and empties the buffer; this second one finds it empty and sends
        // nothing, which keeps the update list at one.
        SwrveUserPreferences.commitProperties();

        Dictionary<string, string> update = Assert.Single(SwrveComponent.Instance.SDK.UserUpdates);
        Assert.Equal(new Dictionary<string, string> { { "level", "4" }, { "faction", "mages" } }, update);
    }

    private static Vector2 OnScreen(Camera camera, GameObject obj)
    {
        // WorldToScreenPoint gives pixels with depth in z; only x and y are kept for Input.Drag.
        Vector3 point = camera.WorldToScreenPoint(obj.transform.position);
        return new Vector2(point.x, point.y);
    }

    /// <summary>Enters the city and taps its avatar, which opens the player bar on the options tab; gives the panel.</summary>
    private static OptionsItem ShowOptions()
    {
        // On a new device the start shows the tutorial book, which has to be left before the city
        // menu can be entered.
        LeaveTutorialBook();
        CardMenuHelper.MainMenu.Enter();
        Engine.Frames(2);
        // The bar is checked hidden first, so its showing afterwards can only come from the avatar
        // tap.
        Assert.False(PlayerBar.Instance.gameObject.activeSelf);
        TapOn(UnityEngine.Object.FindObjectOfType<CityMenu>().AvatarButton.gameObject, Vector3.zero);
        // Tab2 holds the options table; its first cell is the options panel.
        return (OptionsItem)PlayerBar.Instance.transform.Find("Tab2").GetComponent<OptionsPlayerBarTab>().Table.GetCellElement(0, 0);
    }

    [Fact]
    public void TheOptionsTabSwitchesTheLanguageAfterOkTheTextsChangeAndTheNextLoginGivesItBack()
    {
        StartGame();
        OptionsItem options = ShowOptions();
        Assert.Equal("PlayerBar", MainMenuManager.Instance.TopMenuName);
        Assert.Equal("Options", options.Texts[0].Text);
        // A label created outside the options panel, reading entry 437 of the interface sheet,
        // shows that a language switch also reaches components the panel does not own.
        TextMesh listener = new GameObject("Label", typeof(TextMesh), typeof(LanguageItem3dText)).GetComponent<TextMesh>();
        listener.GetComponent<LanguageItem3dText>().Sheet = Sheet.Interface;
        listener.GetComponent<LanguageItem3dText>().id = 437;
        Engine.Frames(1);
        Assert.Equal("Language", listener.text);

        TapOn(options.LanguageOptions.transform.Find(LanguageOptionsItem.langButtonNamePrefix + "German").gameObject, Vector3.zero);
        // dialogs[1] is the confirmation dialog; its first button accepts the switch.
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];
        Assert.True(dialog.IsActive);
        TapOn(dialog.Buttons[0].gameObject, Vector3.zero);

        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
        Assert.Equal(Language.German, LanguageManager.Instance.CurrentLanguage);
        Assert.Equal("Optionen", options.Texts[0].Text);
        Assert.Equal("Optionen", PlayerBar.Instance.TabButtons[0].GetComponentInChildren<TextMeshWrapper>().Text);
        Assert.Equal("Golddoppler", PlayerBar.Instance.TabButtons[1].GetComponentInChildren<TextMeshWrapper>().Text);
        Assert.Equal("Sprache", listener.text);
        // The switch is stored on the server account as the code "de".
        Assert.Equal("de", server.Accounts.Single().Language);

        Engine.Reset();
        // After the reset the client is forced to English, so German after the next start can only
        // come from the account the login loads.
        LanguageManager.Instance.CurrentLanguage = Language.English;
        StartGame();
        Assert.Equal(Language.German, LanguageManager.Instance.CurrentLanguage);
    }

    [Fact]
    public void CancelKeepsTheLanguageTheSwitchesTurnMusicAndSoundOffAndOnAcrossStartsAndTheBarsButtonsSwitchTabsAndClose()
    {
        StartGame();
        OptionsItem options = ShowOptions();
        TapOn(options.LanguageOptions.transform.Find(LanguageOptionsItem.langButtonNamePrefix + "German").gameObject, Vector3.zero);
        // The second dialog button cancels, leaving both the language and the panel texts as they
        // were.
        TapOn(((DialogBox)MainMenuManager.Instance.dialogs[1]).Buttons[1].gameObject, Vector3.zero);
        Assert.Equal(Language.English, LanguageManager.Instance.CurrentLanguage);
        Assert.Equal("Options", options.Texts[0].Text);

        // Switches[0] toggles music and Switches[1] sound; their labels are Texts[1] and Texts[3].
        TapOn(options.Switches[0].gameObject, Vector3.zero);
        TapOn(options.Switches[1].gameObject, Vector3.zero);
        Assert.False(SoundManager.Instance.MusicEnabled);
        Assert.False(SoundManager.Instance.SoundEnabled);
        Assert.Equal("Music: off", options.Texts[1].Text);
        Assert.Equal("Sounds: off", options.Texts[3].Text);
        Assert.True(options.Switches[0].Off.gameObject.activeSelf);

        Engine.Reset();
        // A fresh start keeps music off, so the switch state persists across starts; one more tap
        // turns it back on.
        StartGame();
        options = ShowOptions();
        Assert.False(SoundManager.Instance.MusicEnabled);
        TapOn(options.Switches[0].gameObject, Vector3.zero);
        Assert.True(SoundManager.Instance.MusicEnabled);
        Assert.Equal("Music: on", options.Texts[1].Text);

        // The second tab button opens Tab3, the gold doubler tab, and hides the options panel.
        TapOn(PlayerBar.Instance.TabButtons[1].gameObject, Vector3.zero);
        Assert.Equal("Tab3", PlayerBar.Instance.CurrentTab);
        Assert.False(options.gameObject.activeInHierarchy);
        Assert.NotNull(PlayerBar.Instance.transform.Find("Tab3").GetComponent<GoldDoublerPlayerBarTab>().Table.GetCellElement(0, 0));
        // The close button drops the bar and returns the menu stack to the main menu.
        TapOn(PlayerBar.Instance.CloseButton.gameObject, Vector3.zero);
        Assert.Equal("MainMenu", MainMenuManager.Instance.TopMenuName);
        Assert.False(PlayerBar.Instance.gameObject.activeSelf);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
    }

    [Fact]
    public void TheNotificationsScheduledAfterTheLoginCarryTheirTitleAndMessageInTheLanguage()
    {
        // German is set before the start so the notifications are scheduled with German texts.
        LanguageManager.Instance.CurrentLanguage = Language.German;
        StartGame();
        // Extra frames give the scheduling after the login time to run.
        Engine.Frames(30);
        Assert.NotEmpty(PushNotificationManager.Instance.Scheduled);
        // On failure the message shows the offending title and message.
        Assert.All(PushNotificationManager.Instance.Scheduled, n => Assert.False(string.IsNullOrEmpty(n.Title) || string.IsNullOrEmpty(n.Message), n.Title + ": " + n.Message));
        Assert.Contains(PushNotificationManager.Instance.Scheduled, n => n.Title == "Sonderangebot" && n.Message == "Dein Sonderangebot endet bald!");
    }

    [Fact]
    public void ANewDeviceSeesTheTutorialBookAndTheCardPutOnItStartsMissionZero()
    {
        StartGame();
        Assert.Equal("FUF_BookMenu", MainMenuManager.Instance.TopMenuName);
        FUF_BookMenu book = (FUF_BookMenu)MainMenuManager.Instance.TopMenu.EventCallback;
        // Waits 220 frames for the loading screen to go away before dragging; the next assertion
        // checks it did.
        Engine.Frames(220);
        Assert.False(Loading.Instance.IsEnabled);

        // Drags in ten steps from the card to the book's slot, both placed through the book's own
        // 3D camera rather than the menu camera.
        Input.Drag(OnScreen(book.Camera3D, book.BookCard.AttachedCard.gameObject), OnScreen(book.Camera3D, book.Book.Slot.gameObject), 10);
        Engine.Frames(400);

        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
        Assert.Contains("fuf.prologue_0.open_book", SwrveComponent.Instance.SDK.NamedEvents);
        // The card on the book starts tutorial mission 0 and closes the book menu.
        Assert.Equal(0, GameScene.Instance.Game.Options.FUFMissionNumber);
        Assert.False(MainMenuManager.Instance.Menus["FUF_BookMenu"].IsActive);
    }

    private static void TapOn(GameObject obj, Vector3 shift)
    {
        // The shift moves the tap point in world space, which lets a test hit a part of a button
        // away from its centre.
        Vector3 point = MainMenuManager.Instance.MenuCamera.WorldToScreenPoint(obj.transform.position + shift);
        Input.Tap(point.x, point.y);
        Engine.Frames(10);
    }

    private static void TypeInto(TextInputField field, string text)
    {
        TapOn(field.gameObject, Vector3.zero);
        Input.Type(text);
        Engine.Frames(2);
    }

    [Fact]
    public void TheBooksLoginWindowLogsInByEmailTellsARefusalAndSendsThePassword()
    {
        Account account = server.CreateAccount();
        account.Email = "ann@example.com";
        account.Password = "secret";
        StartGame();
        FUF_BookMenu book = (FUF_BookMenu)MainMenuManager.Instance.TopMenu.EventCallback;
        TapOn(book.LoginButton.gameObject, new Vector3(0.2f, 0f, 0f));
        TokenWindow window = UnityEngine.Object.FindObjectOfType<TokenWindow>();
        // The same dialog shows both the login refusal and the password recovery result.
        DialogBox dialog = (DialogBox)MainMenuManager.Instance.dialogs[1];

        TypeInto(window.NameField, "ann@example.com");
        TypeInto(window.PasswordField, "wrong");
        TapOn(window.LoginButton.gameObject, Vector3.zero);
        // The refusal names the server's reason code in the message.
        Assert.Equal("The login failed (LOGIN_WRONG_PASSWORD).", dialog.Message.Text);
        TapOn(dialog.Buttons[0].gameObject, Vector3.zero);
        TapOn(window.RecoveryButton.gameObject, Vector3.zero);
        Assert.Equal("The password went to ann@example.com.", dialog.Message.Text);
        Assert.Equal("ann@example.com", server.RecoveryMails.Single());
        TapOn(dialog.Buttons[0].gameObject, Vector3.zero);
        // Five backspaces erase "wrong" before typing the correct password; the field shows one
        // asterisk per character, six for "secret".
        TypeInto(window.PasswordField, "\b\b\b\b\bsecret");
        Assert.Equal("******", window.PasswordField.Label.Text);
        TapOn(window.LoginButton.gameObject, Vector3.zero);

        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
        Assert.Equal(account.Uuid, UserInterface.CurrentUser.UUID);
        // Unity's == treats a destroyed object as null, so this proves the window was destroyed
        // after the login.
        Assert.True(window == null);
        Assert.Equal("FUF_BookMenu", MainMenuManager.Instance.TopMenuName);
    }

    [Fact]
    public void TheBooksLoginButtonOpensTheTokenWindowAndItsSocialButtonLogsOutAndInAgain()
    {
        StartGame();
        FUF_BookMenu book = (FUF_BookMenu)MainMenuManager.Instance.TopMenu.EventCallback;
        string uuid = UserInterface.CurrentUser.UUID;

        TapOn(book.LoginButton.gameObject, new Vector3(0.2f, 0f, 0f));
        TokenWindow window = UnityEngine.Object.FindObjectOfType<TokenWindow>();
        Assert.True(window != null && window.IsActive);
        TapOn(window.CloseButton.gameObject, Vector3.zero);
        // The social button logs out and in again; with the device released, the new login creates
        // a second account.
        TapOn(book.transform.Find("SocialButton").gameObject, Vector3.zero);

        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
        Assert.Equal(2, SwrveComponent.Instance.SDK.UserUpdates.Count); // the profile was loaded again after the new login
        Assert.NotEqual(uuid, UserInterface.CurrentUser.UUID); // the logout let the device go, so it logged in anew
        // The first account made at the start plus the one created by the new login.
        Assert.Equal(2, server.Accounts.Count);
        Assert.Equal("FUF_BookMenu", MainMenuManager.Instance.TopMenuName);
    }

    [Fact]
    public void ACardDroppedAwayFromTheBookFliesBackAndStartsNothing()
    {
        StartGame();
        FUF_BookMenu book = (FUF_BookMenu)MainMenuManager.Instance.TopMenu.EventCallback;
        Engine.Frames(220);
        Vector3 start = book.BookCard.AttachedCard.transform.position;

        Vector2 from = OnScreen(book.Camera3D, book.BookCard.AttachedCard.gameObject);
        // Drops the card 300 pixels to the right, away from the book's slot.
        Input.Drag(from, from + new Vector2(300f, 0f), 10);
        Engine.Frames(30);

        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
        Assert.Equal(FUF_BookCard.State.Idle, book.BookCard.CurrentState);
        // The card must be back in its idle state at exactly its starting position.
        Assert.Equal(start, book.BookCard.AttachedCard.transform.position);
        Assert.DoesNotContain("fuf.prologue_0.open_book", SwrveComponent.Instance.SDK.NamedEvents);
    }

    [Fact]
    public void ACardPutOnTheBookByAClientNewerThanTheServerShowsTheUpdateDialogAndStartsNothing()
    {
        // A server version this low makes the client compare as newer, which VersionStatus reports
        // after the start.
        server.ClientVersion = "0.0.1";
        StartGame();
        Assert.Equal(SFSAPIUtils.VersionCompare.ClientVersionNewer, SFSAPIUtils.VersionStatus);
        FUF_BookMenu book = (FUF_BookMenu)MainMenuManager.Instance.TopMenu.EventCallback;
        Engine.Frames(220);

        Input.Drag(OnScreen(book.Camera3D, book.BookCard.AttachedCard.gameObject), OnScreen(book.Camera3D, book.Book.Slot.gameObject), 10);
        Engine.Frames(30);

        Assert.True(((DialogBox)MainMenuManager.Instance.dialogs[1]).IsActive);
        Assert.DoesNotContain("fuf.prologue_0.open_book", SwrveComponent.Instance.SDK.NamedEvents);
        // The card stays attached to the book, so nothing was started.
        Assert.NotNull(book.BookCard.AttachedCard);
    }
}
