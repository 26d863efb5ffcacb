/*
 * Drives the app end to end. Each test starts from Fresh, sends text commands (click, toggle,
 * type, slider, wait) through Do, and checks widgets found by scene path together with the cached
 * user, parameter and queue singletons. Fresh(data: Data) restarts on the previous run's data
 * folder, which is how the restart, declined-update and queued-round behaviour is observed. Wait
 * commands advance game time. An assert placed between two waits therefore checks a state that
 * lasts only briefly, such as the cached token before the refresh answer arrives.
 */
using MelriTro.CacheData;
using MelriTro.Home;
using MelriTro.Single;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static MelriTro.Tests.Host;

namespace MelriTro.Tests;

/// <summary>Each feature played as a player would, through the start's scenes and typed commands, against the server stand-in.</summary>
public class PlayTests
{
    /// <summary>
    /// Paths of the update popup and the profile popup. Profile ends with a slash so child names
    /// can be appended directly.
    /// </summary>
    const string Apk = "Canvas/MountAPKInstall(Clone)", Profile = "Canvas/ProfilePopup(Clone)/";
    /// <summary>
    /// These shorthands are evaluated on each use rather than captured once, so every read goes
    /// through the singleton accessor after each Fresh.
    /// </summary>
    static CacheDataUser User => CacheDataUser.Instance;
    static CacheUserParameter Par => CacheUserParameter.Instance;
    static CommonParamsSingle P => CommonParamsSingle.GetInstance();
    /// <summary>
    /// Name of the sprite on the Image at path. GameObject.Find returns null for an absent or
    /// inactive object, and the chained GetComponent call then throws.
    /// </summary>
    static string Sprite(string path) => GameObject.Find(path).GetComponent<Image>().sprite.name;
    /// <summary>
    /// Texts of every active confirm popup under Canvas, so an assert can find one message among
    /// several stacked popups.
    /// </summary>
    static string[] Msgs => GameObject.Find("Canvas").GetComponentsInChildren<MountConfirmPopup>().Select(m => m.ContentText.GetComponent<Text>().text).ToArray();
    /// <summary>
    /// Reads the toYellow animator flag that marks a star as lit.
    /// </summary>
    static bool Yellow(string path) => GameObject.Find(path).GetComponent<Animator>().GetBool("toYellow");

    [Fact]
    public void WeChatLoginRestartLogoutAndAppleLogin()
    {
        Fresh();
        Do("click Canvas/Login Button/Wx Login Button");
        // Logging in without the agreement toggle only raises a confirm popup. That popup must be
        // dismissed and the toggle turned on before the next login works.
        Assert.Contains("同意用户协议和隐私政策\n才可以授权哦。", Msgs);
        Do("click Canvas/MountConfirmPopup(Clone)/Yes Button", "toggle Canvas/Agree Toggle on", "click Canvas/Login Button/Wx Login Button", "wait 0.5");
        // The login type is stored as a string: the Wx path gives "1", and the Apple login further
        // down gives "2".
        Assert.Equal(("小明", false, "1", 132), (Txt("Canvas/Name Text"), On("Canvas/Login Button/Wx Login Button"), User.getLoginType(), GameObject.Find("Canvas/Avatar").GetComponent<Image>().sprite.texture.width));
        string token = User.getXAccessToken();
        Assert.NotEqual("", token);
        // 重启：先显示缓存的用户，再向服务器刷新令牌
        Fresh(data: Data);
        // After 0.02 s the cached name and the old token are still in place. The token changes
        // only once the refresh answer arrives, which is checked after 0.5 s.
        Do("wait 0.02");
        Assert.Equal(("小明", token), (Txt("Canvas/Name Text"), User.getXAccessToken()));
        Do("wait 0.5");
        Assert.NotEqual(token, User.getXAccessToken());
        Do("click Canvas/Profile Button", "wait 0.5");
        // 还没有练习记录：服务器的最高关卡为空
        Assert.Equal(("0", "0分"), (Txt(Profile + "Data/Level"), Txt(Profile + "Data/Score")));
        // Exit from the profile logs out. The start screen returns to its unlogged state and the
        // stored token becomes empty.
        Do("click " + Profile + "Exit Button", "wait 0.5");
        Assert.Equal(("", true, false, ""), (Txt("Canvas/Name Text"), On("Canvas/Login Button/Wx Login Button"), User.isLogin(), User.getXAccessToken()));
        // Apple login stores type 2 and an Apple user id beginning with "ap".
        Do("toggle Canvas/Agree Toggle on", "click Canvas/Login Button/Apple Login Button", "wait 0.5");
        Assert.Equal(("AnnLee", "2"), (Txt("Canvas/Name Text"), User.getLoginType()));
        Assert.StartsWith("ap", User.getAppleUserId());
    }

    [Fact]
    public void UpdateChecksInstallAndDecline()
    {
        Fresh();
        // The startup update check runs on its own, and half a second later the popup shows the
        // server's release text.
        Do("wait 0.5");
        Assert.Equal("新版本", Txt(Apk + "/Update Content"));
        // Update downloads the package into the data folder and passes its path to install, which
        // appears in the log returned by Do. The popup is then closed.
        Assert.Contains($"InstallApk {Data}/test.apk", Do("click " + Apk + "/Update Button", "wait 0.5"));
        Assert.Equal("apk 1.1.0\n", File.ReadAllText(Data + "/test.apk"));
        Assert.False(On(Apk));
        // 个人中心的检查不记下拒绝的版本；启动时的检查记下，之后启动不再提示
        Do("click Canvas/Profile Button", "click " + Profile + "Check Update Button", "wait 0.5", "click " + Apk + "/Not Update Button");
        // A decline made from the profile check leaves the stored declined version at its default
        // of 0.
        Assert.Equal("0", CacheDataOther.Instance.getNotUpdateVersion());
        // After a restart on the same data, a decline made from the startup check records 1.1.0.
        Fresh(data: Data);
        Do("wait 0.5", "click " + Apk + "/Not Update Button");
        Assert.Equal("1.1.0", CacheDataOther.Instance.getNotUpdateVersion());
        // With 1.1.0 declined, the next startup shows no popup, but a manual check from the
        // profile still shows it.
        Fresh(data: Data);
        Do("wait 0.5");
        Assert.False(On(Apk));
        Do("click Canvas/Profile Button", "click " + Profile + "Check Update Button", "wait 0.5");
        Assert.True(On(Apk));
        // Once the app version variable equals the server's 1.1.0, a manual check answers with the
        // up-to-date message instead of the popup.
        Env("MELRITRO_APP_VERSION", "1.1.0");
        Do("click " + Apk + "/Not Update Button", "click " + Profile + "Check Update Button", "wait 0.5");
        Assert.Contains("已经是最新版本了。", Msgs);
    }

    [Fact]
    public void GuestProfileFeedbackAndPrivacy()
    {
        Fresh();
        // Opening the profile is reported as an analytics event, which appears in Do's log.
        Assert.Contains("analytics profile_popup: 个人中心打开", Do("click Canvas/Profile Button", "wait 0.5"));
        // A guest sees the not-logged-in name and neither the exit button nor the data panel.
        Assert.Equal(("还没登陆哦！", false, false), (Txt(Profile + "Nick Name"), On(Profile + "Exit Button"), On(Profile + "Data")));
        Do("click " + Profile + "Close Button");
        // Submitting empty feedback is refused with a message and the input popup stays open.
        // Typing text and submitting again succeeds and closes the popup.
        Do("click Canvas/Feedback Button", "click Canvas/ConfirmInputPopup(Clone)/Yes Button");
        Assert.Contains("你好像没有写内容哦。", Msgs);
        Do("click Canvas/MountConfirmPopup(Clone)/Yes Button", "type Canvas/ConfirmInputPopup(Clone)/Input/Text 多一些歌曲", "click Canvas/ConfirmInputPopup(Clone)/Yes Button", "wait 0.2");
        Assert.Contains("感谢您的反馈！\n我们会认真研究你的建议。", Msgs);
        Assert.False(On("Canvas/ConfirmInputPopup(Clone)"));
        // Policy opens a URL and Copy places the staff page address on the clipboard. Both actions
        // are read from the returned log.
        var log = Do("click Canvas/Privacy Button", "click Canvas/PrivacyPopup(Clone)/Policy Button", "click Canvas/PrivacyPopup(Clone)/Copy Button");
        Assert.Contains("OpenURL https://www.mob.com/about/policy", log);
        Assert.Contains("Copy http://www.pianostudio.example/staff/", log);
    }

    [Fact]
    public void GuestKeyboardRoundIsQueuedAndReachesTheServerAfterLogin()
    {
        Fresh();
        // Practice loads build index 1, and a guest has no history stars there.
        Do("click Canvas/Practice Button", "wait 1.5");
        Assert.Equal((1, false), (SceneManager.GetActiveScene().buildIndex, On("Canvas/History Stars")));
        // One correct key gives 1 right and 0 errors.
        Do("click Canvas/Play Button", "wait 1", "click Canvas/KBObject/C", "wait 0.5");
        Assert.Equal((1, 0), (P.RightNumber, P.ErrorNumber));
        // D and E are wrong for the falling C, giving 2 errors while the C key keeps its first
        // sprite.
        Do("click Canvas/KBObject/D", "click Canvas/KBObject/E", "wait 1.1");
        Assert.Equal((2, "keyboard-white1@2x"), (P.ErrorNumber, Sprite("Canvas/KBObject/C")));
        // 第三次按错后提示正确的琴键并抖动镜头
        Do("click Canvas/KBObject/F", "wait 1.1");
        // Math.Abs accepts a camera offset of 5 on x on either side of the shake.
        Assert.Equal(("keyboard-white3@2x", 5f), (Sprite("Canvas/KBObject/C"), Math.Abs(GameObject.Find("Main Camera").transform.localPosition.x)));
        // Waiting 60 s ends the level. The score text is zero-padded to four digits, so 10 shows
        // as 0010.
        Do("wait 60");
        Assert.Equal((true, "0010"), (On("Canvas/SingleResultPopup(Clone)"), Txt("Canvas/Score Text")));
        // 落到底部的音符也算错
        var b = Assert.Single(CacheDataSingle.Instance.getNotSubmitList());
        Assert.Equal(("", 1, 4, "10", "1"), (b.MemberId, b.RightNote, b.ErrorNote, b.Score, b.Level));
        // Going home and logging in submits the queue, which then empties, and the server's
        // profile reflects the round.
        Do("click Canvas/SingleResultPopup(Clone)/Home Button", "wait 1.5", "toggle Canvas/Agree Toggle on", "click Canvas/Login Button/Wx Login Button", "wait 0.5");
        Assert.Empty(CacheDataSingle.Instance.getNotSubmitList());
        Do("click Canvas/Profile Button", "wait 0.5");
        Assert.Equal(("小明", "1", "10分", "1", "1个"), (Txt(Profile + "Nick Name"), Txt(Profile + "Data/Level"), Txt(Profile + "Data/Score"), Txt(Profile + "Data/Play Times"), Txt(Profile + "Data/Note Amount")));
        // Cells are numbered from 0, and cell 0 is an hh:mm time. Cells 1, 2, 4 and 5 hold level,
        // right notes, rate and score, where 1 right of 1 + 4 notes gives 20%.
        string row = Profile + "Data Table/Scroll View/Viewport/Content/row1/Cell";
        Assert.Matches(@"^\d\d:\d\d$", Txt(row + 0));
        Assert.Equal("1|1个|20%|10分", string.Join("|", new[] { 1, 2, 4, 5 }.Select(i => Txt(row + i))));
        // Option2 changes the profile report type to 2 but leaves the practice note type at 1.
        Do("click " + Profile + "Option2");
        Assert.Equal((2, 1), (Par.getProfileShowReportType(), Par.getSingleShowNoteType()));
    }

    [Fact]
    public void LoggedInRoundUnlocksTheLevelAndShowsHistoryStars()
    {
        Fresh();
        Do("toggle Canvas/Agree Toggle on", "click Canvas/Login Button/Wx Login Button", "wait 0.5", "click Canvas/Practice Button", "wait 1.5", "click Canvas/Play Button", "wait 1");
        // Ten correct C presses 0.4 s apart light the first progress star but not the second.
        for (int i = 0; i < 10; i++) Do("click Canvas/KBObject/C", "wait 0.4");
        Assert.True(Yellow("Canvas/Progress Bar/Star1"));
        Assert.False(Yellow("Canvas/Progress Bar/Star2"));
        // Again restarts the level. Because the player is logged in, nothing is left queued, and
        // the history stars show the best run.
        Do("wait 60", "click Canvas/SingleResultPopup(Clone)/Again Button", "wait 1.5");
        Assert.Empty(CacheDataSingle.Instance.getNotSubmitList());
        Assert.Equal(("历史最高", true, false), (Txt("Canvas/History Stars/History Text"), Yellow("Canvas/History Stars/Star1"), Yellow("Canvas/History Stars/Star2")));
        // 关卡箭头：只能到已解锁的关卡，1关以下不动
        string Level(string arrow) { Do("click Canvas/Top Bar/Arrow " + arrow + " Button", "wait 0.5"); return Txt("Canvas/Top Bar/Level Text"); }
        // Starting at level 1 with level 2 unlocked: Right goes to 2, Right again stays at 2, Left
        // goes to 1, and Left again stays at 1.
        Assert.Equal(new[] { "2", "2", "1", "1" }, new[] { "Right", "Right", "Left", "Left" }.Select(Level));
        // With max level 15 and current level 14, Right shows the last-level message and the
        // current level stays at 14.
        Par.setSingleMaxLevel(15);
        Par.setSingleCurrentLevel(14);
        Do("click Canvas/Top Bar/Arrow Right Button");
        Assert.Contains("当前已经是最后一关了\n更多音符我们正在开发中。", Msgs);
        Assert.Equal(14, Par.getSingleCurrentLevel());
    }

    [Fact]
    public void NoMicrophoneWarnsAndNameModesRelabelTheKeyboardAndThePoppedNote()
    {
        Fresh();
        // Without a microphone, the practice scene warns shortly after loading.
        Do("click Canvas/Practice Button", "wait 3");
        Assert.Contains("未检测到麦克风如使用真钢琴练习\n请在设置中打开麦克风访问权限。", Msgs);
        Do("click Canvas/Play Button", "wait 1");
        // Option3 gives number names (type 2), Option1 letters (type 0) and Option2 syllables
        // (type 1). The sharp key shows "#" before the name, and the popped note label matches the
        // C key.
        foreach (var (option, c, sharp, type) in new[] { ("Option3", "1", "#1", 2), ("Option1", "C", "#C", 0), ("Option2", "do", "#do", 1) })
        {
            Do("click Canvas/Top Bar/Option Box/" + option, "click Canvas/KBObject/C", "wait 0.4");
            Assert.Equal((c, sharp, c, type), (Txt("Canvas/KBObject/C"), Txt("Canvas/KBObject/C#"), Txt("Canvas/SolFa Name"), Par.getSingleShowNoteType()));
        }
    }

    [Fact]
    public void SettingsAreSavedAndReloaded()
    {
        Fresh();
        // Max level 3 is set before opening settings, so the chosen level 2 lies below it.
        Par.setSingleMaxLevel(3);
        string S = "Canvas/SettingsSingleScenePopup(Clone)/";
        // The sliders set speed 3, level 2, amount 2 and volume 0.5. Confirm stores the first
        // three as user parameters and applies the volume to the background music source.
        Do("click Canvas/Practice Button", "wait 1.5", "click Canvas/Top Bar/Settings Button", $"slider {S}Speed Slider 3", $"slider {S}Level Slider 2",
            $"slider {S}Amount Slider 2", $"slider {S}Music Slider 0.5", $"click {S}Confirm Button", "wait 0.5");
        Assert.Equal((3, 2, 2, 0.5f), (Par.getSingleSpeed(), Par.getSingleCurrentLevel(), Par.getSingleAmount(), GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().volume));
        // Reopening settings shows the same values as text, with the real-piano label on Option2.
        Do("click Canvas/Top Bar/Settings Button");
        Assert.Equal(("2", "3", "2", "2", "实体钢琴"), (Txt("Canvas/Top Bar/Level Text"), Txt(S + "Speed Text"), Txt(S + "Level Text"), Txt(S + "Amount Text"), Txt(S + "Option2 Text")));
    }

    [Fact]
    public void RealPianoPopsTheNotesItHears()
    {
        Fresh();
        // C4 与 D4 交替各0.25秒的单声道16位 WAV
        var s = Enumerable.Range(0, 40).SelectMany(i => Tone(i % 2 == 0 ? 261.63 : 293.66, 11025)).Select(x => (short)(x * 32767)).ToArray();
        var w = new BinaryWriter(File.Create(Data + "/mic.wav"));
        // A 44-byte header: RIFF size 36 plus the data bytes, PCM format 1, one channel, 44100 Hz,
        // byte rate 88200 = 44100 × 2, block align 2, 16 bits.
        w.Write("RIFF"u8); w.Write(36 + s.Length * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(s.Length * 2);
        foreach (var x in s) w.Write(x);
        // Dispose flushes and closes the file before the app reads it.
        w.Dispose();
        // The mic variable points the app's microphone input at this file.
        Env("MELRITRO_MIC_WAV", Data + "/mic.wav");
        Par.setSingleMaxLevel(2);
        // Moving to level 2 shows a toast pointing to the real-piano setting.
        Do("click Canvas/Practice Button", "wait 1", "click Canvas/Top Bar/Arrow Right Button");
        Assert.Equal("【真钢琴】练习,点这里设置哦！", Txt("Canvas/MessageToast(Clone)/Text"));
        // Radio2 selects audio source 2. With it the on-screen keyboard is hidden and no popup,
        // including the microphone warning, appears.
        Do("click Canvas/Top Bar/Settings Button", "toggle Canvas/SettingsSingleScenePopup(Clone)/Radio2 on", "click Canvas/SettingsSingleScenePopup(Clone)/Confirm Button",
            "wait 2.5", "click Canvas/Play Button", "wait 4");
        Assert.Equal((2, false, 0), (Par.getSingleAudioSource(), On("Canvas/KBObject"), Msgs.Length));
        // Heard pitches are matched to falling notes: the toast names C4 or D4, at least 3 count
        // as right within 4 s, and none count as wrong.
        Assert.Matches("找到'[CD]4'对应的琴键", Txt("Canvas/MessageToast(Clone)/Text"));
        Assert.InRange(P.RightNumber, 3, 99);
        Assert.Equal(0, P.ErrorNumber);
    }

    [Fact]
    public void RealPianoJudgesAHeardPitchOnce()
    {
        Fresh();
        Do("click Canvas/Practice Button", "wait 1.5", "click Canvas/Play Button", "wait 1");
        // 两帧都听到 C4：只打爆场上的一个 C4，只算一次
        P.SingleAudioSourceStatic = 2;
        Util.CommonParams.GetInstance().GetHasPitch().AddRange(new[] { "C4", "C4" });
        Do("wait 0.1");
        // 1 right and 0 errors: the second C4 neither counts again nor counts as a miss.
        Assert.Equal((1, 0), (P.RightNumber, P.ErrorNumber));
    }

    [Fact]
    public void SongPracticeDrawsItsMeasuresToTheEnd()
    {
        Fresh();
        // The microphone warning must be dismissed before Song can be pressed. Song mode draws
        // measure 1 as C4 C4 G4 G4 note objects, each name marked with "*".
        Do("click Canvas/Practice Button", "wait 3", "click Canvas/MountConfirmPopup(Clone)/Yes Button", "click Canvas/Song Button", "wait 1");
        Assert.Equal("C4* C4* G4* G4*", string.Join(" ", GameObject.Find("Paragraph1").GetComponentsInChildren<Transform>().Select(t => t.name).Where(n => n.Contains('*'))));
        // Two correct keys and then 70 s let the song finish, and only the pressed notes count as
        // right.
        Do("click Canvas/KBObject/C", "click Canvas/KBObject/G", "wait 70");
        Assert.Contains("歌曲弹完了,感觉如何？\n我们继续练习吧。", Msgs);
        Assert.Equal(2, P.RightNumber);
        // After confirming, the song button's animator holds isSongTraining 2 and the play
        // controller is enabled again.
        Do("click Canvas/MountConfirmPopup(Clone)/Yes Button", "wait 1");
        Assert.Equal(2, GameObject.Find("Canvas/Song Button").GetComponent<Animator>().GetInteger("isSongTraining"));
        Assert.True(GameObject.Find("Canvas").GetComponent<SinglePlayController>().enabled);
    }

    [Fact]
    public void PauseStopsTheClockAndTheNotesUntilResumed()
    {
        Fresh();
        Do("click Canvas/Practice Button", "wait 1.5", "click Canvas/Play Button", "wait 1.5", "click Canvas/Top Bar/Pause Button");
        (string, float) Now() => (Txt("Canvas/Top Bar/Time Text"), GameObject.Find("Paragraph1").transform.GetChild(0).position.y);
        var paused = Now();
        Do("wait 3");
        // Three seconds of pause change neither value.
        Assert.Equal(paused, Now());
        Do("click Canvas/PausePopup(Clone)/Continue Button", "wait 2");
        // After Continue, both values drop: the clock counts down and the note moves down.
        Assert.True(int.Parse(Now().Item1) < int.Parse(paused.Item1) && Now().Item2 < paused.Item2);
    }
}
