/*
 * Checks the rules under the features by calling each piece directly rather than through scenes:
 * row formatting, the HTTP callback wrapper, the network manager against a local listener, cached
 * data, events, scoring and level tables, note drawing, pitch detection, score parsing and the
 * tutorial chain. Most tests begin with Host.Fresh(false). EngineHost.Step or Run advances engine
 * frames wherever a request or frame update must finish before an assert.
 */
using LitJson;
using MelriTro.Bean;
using MelriTro.CacheData;
using MelriTro.DrawSymbol;
using MelriTro.Http;
using MelriTro.Manager;
using MelriTro.Score;
using MelriTro.Single;
using MelriTro.Tutorial;
using MelriTro.Util;
using UnityEngine;
using UnityEngine.UI;
using EventType = MelriTro.Manager.EventType;

namespace MelriTro.Tests;

/// <summary>The rules, branches and error paths that the features rest on.</summary>
public class RulesTests
{
    [Fact]
    public void Top10RowsFormatTimesAndRates()
    {
        // Today's date exercises the time-only format, while the older date shows day and hour.
        string today = DateTime.Now.ToString("yyyy-MM-dd") + " 09:05:00";
        var rows = ProfileTop10Bean.GetProfileTop10PO(JsonMapper.ToObject($$"""
            [{"createDate": "{{today}}", "level": 3, "rightNote": 7, "errorNote": 3, "combo": 4, "score": 120},
             {"createDate": "2020-03-05 14:30:00", "level": 1, "rightNote": 2, "errorNote": 1, "combo": 2, "score": 20},
             {"createDate": null, "level": null, "rightNote": 0, "errorNote": 5, "combo": null, "score": null},
             {"createDate": null, "level": null, "rightNote": null, "errorNote": null, "combo": null, "score": null},
             {"createDate": null, "level": 2, "rightNote": 5, "errorNote": null, "combo": 0, "score": 0}]
            """)).Cast<ProfileTop10Bean>().Select(b => string.Join("|", b.PlayTime, b.Level, b.RightNote, b.Combo, b.RightRate, b.Score));
        // Rate is right / (right + errors), rounded: 7/10 = 70% and 2/3 = 67%. Zero right gives 0%
        // even when every count is null, but 5 right with null errors gives "--". Null level,
        // combo and score print "--", while zeros print as numbers.
        Assert.Equal(new[] { "09:05|3|7个|4|70%|120分", "5日14时|1|2个|2|67%|20分", "--|--|0个|--|0%|--", "--|--|--|--|0%|--", "--|2|5个|0|--|0分" }, rows);
    }

    [Fact]
    public void WvCallBackSuccessFailureAndExpiredToken()
    {
        Host.Fresh(false);
        var got = new List<string>();
        // The wrapper takes a callback with a success flag and a message. The first argument fed
        // to the wrapper is an error flag.
        var cb = new WvHttp().wvCallBack((ok, m) => got.Add(ok + " " + m));
        CacheDataUser.Instance.setXAccessToken("stale");
        // success true passes the raw JSON on with true, and success false passes only its
        // message. Text that is not JSON, and input arriving with the error flag set, both pass on
        // as failures with their raw text.
        cb(false, """{"success":true,"message":"","result":1}""");
        cb(false, """{"success":false,"message":"缺少参数x","result":null}""");
        cb(false, "<html>");
        cb(true, "{error:HTTP/1.1 500}");
        Assert.Equal(new[] { """True {"success":true,"message":"","result":1}""", "False 缺少参数x", "False <html>", "False {error:HTTP/1.1 500}" }, got);
        // None of these four answers clears the stored token.
        Assert.Equal("stale", CacheDataUser.Instance.getXAccessToken());
        Assert.Null(new WvHttp().wvCallBack(null));
        // 服务器以 HTTP 错误回答失效的令牌：令牌被清掉
        new UserHttp().logout((ok, m) => got.Add(ok + " " + m));
        // Run lets the request complete. Its answer is the fifth entry, at index 4.
        EngineHost.Run(0.1f);
        Assert.StartsWith("False {error:HTTP/1.1 401", got[4]);
        Assert.Contains("message:Token失效，请重新登录", got[4]);
        Assert.Equal("", CacheDataUser.Instance.getXAccessToken());
    }

    [Fact]
    public void NetworkManagerGetsPutsAndReportsNoServer()
    {
        Host.Fresh(false);
        var net = UnityNetworkManager.Instance;
        var got = new List<string>();
        bool posted = false;
        // The first Get uses the default server. Success shows as err False and a body that begins
        // like a PNG file read as text.
        net.Get("files/a.png", (err, s) => got.Add(err + " " + s.StartsWith("\uFFFDP")));
        // 服务器地址指向测试自己的监听器，再指向没有人监听的端口
        var baseUrl = typeof(UnityNetworkManager).GetField("serverBaseUrl", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        var old = baseUrl.GetValue(null);
        // Binding port 0 and stopping again yields a free local port for the listener.
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        string url = $"http://127.0.0.1:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}/";
        port.Stop();
        using var listener = new System.Net.HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Accepts one request, reads its body and reports the method and the body bytes.
        var seen = Task.Run(() =>
        {
            var c = listener.GetContext();
            var body = new MemoryStream();
            c.Request.InputStream.CopyTo(body);
            c.Response.Close();
            return c.Request.HttpMethod + " " + string.Join(",", body.ToArray());
        });
        try
        {
            baseUrl.SetValue(null, url);
            net.UploadByPut("up", new byte[] { 1, 2, 3 }, err => got.Add("put " + err));
            // The listener records PUT 1,2,3. The Get and Post issued after Stop both report
            // errors.
            listener.Stop();
            net.Get("files/a.png", (err, s) => got.Add(err + " " + s.StartsWith("\uFFFDP")));
            net.Post("x", new() { new UnityEngine.Networking.MultipartFormDataSection("a", "1") }, (err, s) => posted = err);
        }
        finally { baseUrl.SetValue(null, old); }
        EngineHost.Run(0.1f);
        // The first Get succeeded and the PUT had no error. The second Get failed, and its body
        // does not look like the image.
        Assert.Equal(new[] { "False True", "put False", "True False" }, got);
        Assert.Equal("PUT 1,2,3", seen.Result);
        Assert.True(posted);
    }

    [Fact]
    public void NotSubmittedQueueByUuid()
    {
        Host.Fresh(false);
        var q = CacheDataSingle.Instance;
        // Removing a bean that was never added leaves the queue as it was.
        q.removeNotSubmitList(new SingleBean());
        // a fills every field so the round trip through the cache can be compared field by field.
        SingleBean a = new() { Level = "2", Score = "70", RightNote = 7, ErrorNote = 3, PlayType = 1, PlayDate = new DateTime(2024, 1, 2, 3, 4, 5) }, b = new() { Level = "3" };
        q.addNotSubmitList(a);
        q.addNotSubmitList(b);
        var l = q.getNotSubmitList();
        Assert.Equal(new[] { a.Uuid, b.Uuid }, l.Select(x => x.Uuid));
        Assert.Equal(("2", "70", 7, 3, 1, a.PlayDate), (l[0].Level, l[0].Score, l[0].RightNote, l[0].ErrorNote, l[0].PlayType, l[0].PlayDate));
        // Removal matches on Uuid alone: a new bean carrying a's Uuid removes a.
        q.removeNotSubmitList(new SingleBean { Uuid = a.Uuid });
        Assert.Equal(b.Uuid, Assert.Single(q.getNotSubmitList()).Uuid);
    }

    [Fact]
    public void SettingsArePerMemberAndLevelIsClamped()
    {
        Host.Fresh(false);
        var p = CacheUserParameter.Instance;
        // Logs in as a member with the given id and empty other fields.
        void As(string id) => CacheDataUser.Instance.setUser(new UserInfoBean { Id = id, NickName = "", OpenId = "", HeadImgUrl = "", AppleUserId = "" });
        (int, int, int, int) Read() => (p.getSingleSpeed(), p.getSingleCurrentLevel(), p.getSingleShowNoteType(), p.getSingleAmount());
        As("A");
        p.setSingleSpeed(7); p.setSingleCurrentLevel(4); p.setSingleShowNoteType(2); p.setSingleAmount(3);
        As("B");
        // Settings belong to member A. Member B and the logged-out state both read the defaults of
        // 1.
        Assert.Equal((1, 1, 1, 1), Read());
        CacheDataUser.Instance.removeUser();
        Assert.Equal((1, 1, 1, 1), Read());
        As("A");
        Assert.Equal((7, 4, 2, 3), Read());
        // Levels of 0 and below are read back as 1.
        p.setSingleCurrentLevel(0);
        Assert.Equal(1, p.getSingleCurrentLevel());
        p.setSingleCurrentLevel(-2);
        Assert.Equal(1, p.getSingleCurrentLevel());
        // Setting the audio source also sets the static field on CommonParamsSingle.
        p.setSingleAudioSource(2);
        Assert.Equal(2, CommonParamsSingle.GetInstance().SingleAudioSourceStatic);
    }

    [Fact]
    public void SaveDataRoundTripAndClear()
    {
        Host.Fresh(false);
        var s = SaveDataManager.Instance;
        s.Load();
        s.Set("name", "x");
        s.Set("n", 3);
        // Set marks the store dirty until Save is called.
        Assert.True(s.IsDirty);
        s.Save();
        Assert.False(s.IsDirty);
        s.Set("name", "y");
        // Load discards the unsaved "y" and restores "x". Get with a default returns that default
        // for a missing key, and Get without one returns an object that is converted before
        // comparing.
        s.Load();
        Assert.Equal(("x", 3, "d"), (s.Get("name", ""), Convert.ToInt32(s.Get("n")), s.Get("none", "d")));
        s.Delete("name");
        Assert.False(s.HasKey("name"));
        // Clear removes every PlayerPrefs key, not only the SaveData entry: a key set directly is
        // gone too.
        PlayerPrefs.SetString("other", "1");
        s.Clear();
        Assert.False(s.HasKey("n") || PlayerPrefs.HasKey("other") || PlayerPrefs.HasKey("SaveData"));
    }

    [Fact]
    public void EventsReachListenersUntilRemoved()
    {
        Host.Fresh(false);
        var seen = new List<object>();
        DelegateEvent.EventHandler a = d => seen.Add(d.data), b = d => seen.Add(d.type);
        EventManager.AddEventListener(EventType.StaveScore, a);
        EventManager.AddEventListener(EventType.StaveScore, b);
        // Both StaveScore listeners receive the event in the order they were added. An event type
        // with no listeners does nothing.
        EventManager.TriggerEvent(EventType.StaveScore, 5);
        EventManager.TriggerEvent(EventType.ErrorNoteSingle, 6);
        Assert.Equal(new object[] { 5, EventType.StaveScore }, seen);
        EventManager.RemoveEventListener(EventType.StaveScore, a);
        // After a is removed, only b sees the value 9, so one more type is added to the list.
        EventManager.TriggerEvent(EventType.StaveScore, 9);
        EventManager.RemoveEventListener(EventType.StaveScore, b);
        EventManager.AddEventListener(EventType.ClearSingle, a);
        // The no-argument remove drops every listener, so 7 and 8 reach nobody.
        EventManager.RemoveEventListener();
        EventManager.TriggerEvent(EventType.StaveScore, 7);
        EventManager.TriggerEvent(EventType.ClearSingle, 8);
        Assert.Equal(new object[] { 5, EventType.StaveScore, EventType.StaveScore }, seen);
    }

    [Fact]
    public void ComboScoreRowsAsScoreComboControllerReadsThem()
    {
        Host.Fresh(false);
        var p = CommonParamsSingle.GetInstance();
        var rule = p.singleSceneComboScoreRule;
        // Eight rows with both columns strictly rising. The last threshold is int.MaxValue, so
        // every combo falls into some row.
        Assert.Equal(8, rule.GetLength(0));
        for (int i = 1; i < 8; i++) Assert.True(rule[i, 0] > rule[i - 1, 0] && rule[i, 1] > rule[i - 1, 1]);
        Assert.Equal(int.MaxValue, rule[7, 0]);
        // The controller gets by hand the fields it writes to. One Step runs a frame before any
        // event is sent.
        var c = new GameObject("Score").AddComponent<ScoreComboController>();
        c.scoreText = c.gameObject.AddComponent<Text>();
        c.comboAnim = c.gameObject.AddComponent<Animator>();
        c.comboImg = new GameObject("Img").AddComponent<Image>();
        c.comboText = new GameObject("Combo").AddComponent<Text>();
        EngineHost.Step();
        EventManager.TriggerEvent(EventType.ClearSingle, null);
        int Hit() { EventManager.TriggerEvent(EventType.RightNoteSingle, null); EngineHost.Step(); return c.score; }
        // 连击1-4每个1分，5-9每个2分，乘RightNumberWeight 10
        Assert.Equal(new[] { 10, 20, 30, 40, 60, 80 }, Enumerable.Range(0, 6).Select(_ => Hit()));
        // An error resets the combo, so the next hit is combo 1 worth 10, making 90.
        EventManager.TriggerEvent(EventType.ErrorNoteSingle, null);
        Assert.Equal(90, Hit());
        EngineHost.Run(3);
        // The next hit is combo 2 at 1 point, giving 100. ComboNumber holds the best run of 6, not
        // the current run of 2, and RightNumber is 6 + 2.
        Assert.Equal(100, Hit());
        Assert.Equal((6, 8, 1, 100), (p.ComboNumber, p.RightNumber, p.ErrorNumber, p.LevelFinalScore));
        // The score text updates later, padded to four digits: 0100.
        EngineHost.Run(3);
        Assert.Equal("0100", c.scoreText.text);
        // ClearSingle resets the score, the right count and the text, which then shows "0"
        // unpadded.
        EventManager.TriggerEvent(EventType.ClearSingle, null);
        Assert.Equal((0, 0, "0"), (c.score, p.RightNumber, c.scoreText.text));
    }

    [Fact]
    public void LevelRules()
    {
        var p = CommonParamsSingle.GetInstance();
        var r = p.singleSceneLevelPlayRule;
        int n = p.freeStep.Length;
        // Rule rows, weights and distinct free steps each have one entry per level.
        Assert.Equal((n, n, n), (r.GetLength(0), p.freeStepWeight.Length, p.freeStep.Distinct().Count()));
        for (int l = 1; l <= n; l++)
        {
            // For level l, only the first l weights are positive. Row l - 1 holds l and the play
            // time, and the star thresholds rise strictly.
            p.resetFreeStepWeight(l);
            Assert.Equal(Enumerable.Range(0, n).Select(i => i < l), p.freeStepWeight.Select(w => w > 0));
            Assert.Equal((l, r[l - 1, 1]), (r[l - 1, 0], p.LevelPlayTime));
            Assert.True(0 < p.StarNumber1 && p.StarNumber1 < p.StarNumber2 && p.StarNumber2 < p.StarNumber3, "level " + l);
            // A letter, then an optional "#" for sharp or "$" for flat, then one octave digit.
            Assert.Matches(@"^[A-G][#$]?\d$", p.freeStep[l - 1]);
        }
        // The file path of each song entry, the part after the first "*", must exist under
        // streaming assets.
        foreach (var s in p.singleSongList.Values) Assert.True(File.Exists(Application.streamingAssetsPath + s.Split('*')[1]), s);
    }

    [Theory]
    [InlineData("C", "sharp", "4", 0, "C#4*D$4*")]
    [InlineData("E", "sharp", "4", 0, "E#4*F4*")]
    [InlineData("B", "sharp", "4", 0, "B#4*C5*")]
    [InlineData("C", "flat", "4", 0, "C$4*B3*")]
    [InlineData("F", "flat", "4", 0, "F$4*E4*")]
    [InlineData("B", "flat", "3", 1, "B$3*A#3*")]
    [InlineData("G", "", "4", 0, "G4*")]
    public void NoteObjectNames(string step, string accidental, string octave, int staff, string name)
    {
        Host.Fresh(false);
        CommonParams.GetInstance().SetPrefabSymbol((GameObject)Resources.Load("Prefabs/SymbolPrefab"));
        CommonParams.GetInstance().SetPrefabLine((GameObject)Resources.Load("Prefabs/LinePrefab"));
        // Two staves with one half rest each. The note replaces the rest on the chosen staff.
        var v = new List<List<Symbol>> { new() { new Rest(0.5f) }, new() { new Rest(0.5f) } };
        v[staff][0] = new Note(step, octave, accidental, 0.5f);
        var m = new Measure();
        m.GetMeasureSymbolList().Add(v);
        new ScoreViewSingle(new() { m }, new GameObject("Canvas"), new() { 1080, 1920 }).OnDrawMeasure(new() { m });
        // Only the note object has "*" in its name: the written note, then its enharmonic partner,
        // each followed by "*". B sharp 4 crosses to C5 and C flat 4 drops to B3, while a natural
        // note has a single part.
        var note = Assert.Single(GameObject.Find("Paragraph1").GetComponentsInChildren<Transform>(), t => t.name.Contains('*'));
        Assert.Equal(name, note.name);
        // The glyph text appears only for a sharp or flat. Staff 0 gets the high bubble and staff
        // 1 the low one.
        Assert.Equal(accidental switch { "sharp" => "♯", "flat" => "♭", _ => "" }, string.Concat(note.GetComponentsInChildren<Text>().Select(t => t.text)));
        Assert.NotNull(note.Find(staff == 0 ? "HighBubbleST(Clone)" : "LowBubbleST(Clone)"));
    }

    [Fact]
    public void RandomByWeightPicksOnlyWeighted()
    {
        // Across 400 draws only the indices with positive weight (1 and 3) appear. All-zero
        // weights give -1.
        var seen = Enumerable.Range(0, 400).Select(_ => RandomScript.RandomByWeight(new[] { 0, 3, 0, 1 })).ToHashSet();
        Assert.Equal(new HashSet<int> { 1, 3 }, seen);
        Assert.Equal(-1, RandomScript.RandomByWeight(new int[3]));
    }

    [Theory]
    [InlineData(440, 0, true, "A4")]
    [InlineData(261.63, 0, true, "C4")]
    [InlineData(277.18, 0, true, "C#4")]
    [InlineData(233.08, 0, false, "B$3")]
    [InlineData(220, 2, true, "A3")]
    [InlineData(0, 0, true, null)]
    public void PitchOfSynthesizedTones(double hz, double overtone, bool sharps, string name)
    {
        // overtone: 第二泛音相对基音的强度（钢琴音常见），不能听成高八度
        float pitch = new WvnewFFT(44100, 1024).getPitch(Host.Tone(hz, 1024).Zip(Host.Tone(2 * hz, 1024), (a, b) => a + (float)overtone * b).ToArray()).getPitch();
        if (name == null)
        {
            Assert.Equal(-1, pitch);
            return;
        }
        // sharps chooses "#" or "$" spelling, so 233.08 Hz with flats reads B$3. The result must
        // fall within 15 cents of the note.
        PitchDsp.PitchToMidiNote(pitch, out int note, out int cents);
        Assert.Equal(name, PitchDsp.GetNoteName(note, sharps, true));
        Assert.InRange(cents, -15, 15);
    }

    [Fact]
    public void ScoresParseAndSplitByVoice()
    {
        var p = CommonParams.GetInstance();
        string Read(string f) => File.ReadAllText(Path.Combine(Application.streamingAssetsPath, f));
        // STDemo is in 2/4 and has one measure. Its first voice is B4 with no accidental and shift
        // 0, and its second voice is a rest.
        p.xmlText = Read("STDemo.xml");
        var x = new XmlFacade();
        Assert.Equal(("2", "4"), (x.GetBeat().GetBeats(), x.GetBeat().GetBeatType()));
        var v = Assert.Single(new ScoreGeneratorSingle("2", "4").Generate(x.GetMeasureList())).GetMeasureSymbolList()[0];
        var n = (Note)v[0][0];
        Assert.Equal(("B", "4", "", 0), (n.GetStep(), n.GetOctave(), n.GetAccidental(), n.GetShift()));
        Assert.IsType<Rest>(v[1][0]);
        // Song1 has 4 measures, and the upper voice carries the 14-note melody. The last measure's
        // lower voice holds a single C3.
        p.xmlText = Read("Song1.xml");
        x = new XmlFacade();
        var m = new ScoreGeneratorSingle(x.GetBeat().GetBeats(), x.GetBeat().GetBeatType()).Generate(x.GetMeasureList());
        Assert.Equal(4, m.Count);
        Assert.Equal("C4 C4 G4 G4 A4 A4 G4 F4 F4 E4 E4 D4 D4 C4", string.Join(" ", m.SelectMany(y => y.GetMeasureSymbolList()[0][0]).Cast<Note>().Select(y => y.GetStep() + y.GetOctave())));
        var low = (Note)Assert.Single(m[3].GetMeasureSymbolList()[0][1]);
        var c4 = (Note)m[0].GetMeasureSymbolList()[0][0][0];
        Assert.Equal(("C3", -10, -60, true), (low.GetStep() + low.GetOctave(), low.GetShift(), c4.GetShift(), c4.GetUpOrDown()));
        // alter 1 maps to sharp and alter -1 to flat, and staff 2 places the note in the second
        // voice list. The assert checks each note's shift and up-or-down flag.
        p.xmlText = @"<score-partwise><part><measure><note><pitch><step>F</step><alter>1</alter><octave>5</octave></pitch><duration>1</duration></note>
            <note><pitch><step>B</step><alter>-1</alter><octave>2</octave></pitch><duration>1</duration><staff>2</staff></note></measure></part></score-partwise>";
        var v2 = new XmlFacade().GetMeasureList()[0].GetMeasureSymbolList()[0];
        Note sharp = (Note)v2[0][0], flat = (Note)v2[1][0];
        Assert.Equal(("sharp", 40, false, "flat", -20, true), (sharp.GetAccidental(), sharp.GetShift(), sharp.GetUpOrDown(), flat.GetAccidental(), flat.GetShift(), flat.GetUpOrDown()));
    }

    [Fact]
    public void TutorialStepsChainThroughTheTable()
    {
        Host.Fresh(false);
        var ids = new List<int>();
        // Follows nextID from the welcome step until it reaches 0. The visited ids must equal the
        // positive enum values in order.
        for (int id = (int)TutorialTID.TEXT_WELCOME_FIRST; id != 0; id = new TutorialInfoBean(id, null).nextID) ids.Add(id);
        Assert.Equal(Enum.GetValues<TutorialTID>().Cast<int>().Where(i => i > 0), ids);
        // An id missing from the table gives tid 0.
        Assert.Equal(0, new TutorialInfoBean(42, null).tid);
    }
}
