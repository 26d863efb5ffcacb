using System;
using cn.sharesdk.unity3d;
using MelriTro.Home;
using MelriTro.Public;
using MelriTro.Score;
using MelriTro.Single;
using MelriTro.Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace MelriTro.Player
{
    /// <summary>
    /// The engine's part: scene 0 (Home), scene 1 (Single) and the prefabs, with only the objects
    /// that the scripts look up or bind, and the handlers wired as in the editor.
    /// </summary>
    public static class Scenes
    {
        static GameObject message, profile, row, feedback, privacy, settings, help, pause, result;

        public static void Register()
        {
            EngineHost.RegisterPlaceholders("Audio/", typeof(AudioClip));
            EngineHost.RegisterScene(0, "Home", Home);
            EngineHost.RegisterScene(1, "Single", Single);
            Prefabs();
        }

        // 新物体挂到父物体下，再加组件（预制体里的组件不会收到 Awake）
        static GameObject N(GameObject parent, string name, params Type[] types)
        {
            var g = new GameObject(name);
            if (parent) g.transform.SetParent(parent.transform, false);
            foreach (var t in types) g.AddComponent(t);
            return g;
        }

        static T C<T>(GameObject parent, string name) where T : Component => N(parent, name).AddComponent<T>();

        static Text T(GameObject parent, string name, string text = "")
        {
            var t = C<Text>(parent, name);
            t.text = text;
            return t;
        }

        static GameObject B(GameObject parent, string name, Object target, string method, object arg = null)
        {
            var b = C<Button>(parent, name);
            b.onClick.AddPersistentListener(target, method, arg);
            return b.gameObject;
        }

        static Toggle Tg(GameObject parent, string name, ToggleGroup group, Object target = null, string method = null)
        {
            var t = C<Toggle>(parent, name);
            t.group = group;
            if (target) t.onValueChanged.AddPersistentListener(target, method);
            return t;
        }

        static Slider S(GameObject parent, string name, float min, float max, Object target = null, string method = null)
        {
            var s = C<Slider>(parent, name);
            s.maxValue = max;
            s.minValue = min;
            if (target) s.onValueChanged.AddPersistentListener(target, method);
            return s;
        }

        static (GameObject, GameObject, GameObject) Stars(GameObject parent) =>
            (N(parent, "Star1", typeof(Animator)), N(parent, "Star2", typeof(Animator)), N(parent, "Star3", typeof(Animator)));

        static PopupOpener Opener(GameObject g, GameObject popup, GameObject confirm = null)
        {
            var o = g.AddComponent<PopupOpener>();
            o.popupPrefab = popup;
            o.confirmPrefab = confirm;
            return o;
        }

        static SceneOpener Scene(GameObject g, string scene)
        {
            var s = g.AddComponent<SceneOpener>();
            s.scene = scene;
            return s;
        }

        static void Prefabs()
        {
            // 通用提示框
            message = EngineHost.NewPrefab("MountConfirmPopup");
            var popup = message.AddComponent<Popup>();
            var mc = message.AddComponent<MountConfirmPopup>();
            mc.TitleText = T(message, "Title").gameObject;
            mc.ContentText = T(message, "Content").gameObject;
            mc.YesButton = B(message, "Yes Button", popup, "yesCloseCallBack");
            mc.NoButton = B(message, "No Button", popup, "Close");

            // 个人中心
            row = EngineHost.NewPrefab("RowData");
            for (int i = 0; i < 6; i++) T(row, "Cell" + i);
            profile = EngineHost.NewPrefab("ProfilePopup");
            popup = profile.AddComponent<Popup>();
            var pc = profile.AddComponent<ProfilePopupController>();
            Opener(profile, message);
            pc.nickNameTextGameObject = T(profile, "Nick Name").gameObject;
            pc.headGameObject = N(profile, "Head", typeof(Image));
            var data = N(profile, "Data");
            pc.levelAmountTextGameObject = T(data, "Level").gameObject;
            pc.scoreTextGameObject = T(data, "Score").gameObject;
            pc.playTimesTextGameObject = T(data, "Play Times").gameObject;
            pc.noteAmountTextGameObject = T(data, "Note Amount").gameObject;
            pc.exitButtonGameObject = B(profile, "Exit Button", pc, "exitLogin");
            pc.checkUpdateButtonGameObject = B(profile, "Check Update Button", pc, "checkUpdate");
            pc.versionGameObject = T(profile, "Version").gameObject;
            pc.RowData = row;
            var group = profile.AddComponent<ToggleGroup>();
            pc.solFaOption1 = Tg(profile, "Option1", group, pc, "ChangeBox1");
            pc.solFaOption2 = Tg(profile, "Option2", group, pc, "ChangeBox2");
            var scroll = N(N(profile, "Data Table"), "Scroll View");
            T(scroll, "HandleText");
            N(N(scroll, "Viewport"), "Content");
            B(profile, "Close Button", popup, "Close");

            // 意见反馈
            feedback = EngineHost.NewPrefab("ConfirmInputPopup");
            popup = feedback.AddComponent<Popup>();
            var ci = feedback.AddComponent<ConfirmInputPopup>();
            Opener(feedback, message);
            ci.TitleText = T(feedback, "Title").gameObject;
            var input = N(feedback, "Input");
            ci.placeHolder = T(input, "Placeholder").gameObject;
            ci.inputText = T(input, "Text");
            ci.YesButton = B(feedback, "Yes Button", ci, "yesButtionClick");
            ci.NoButton = B(feedback, "No Button", popup, "Close");

            // 隐私政策
            privacy = EngineHost.NewPrefab("PrivacyPopup");
            popup = privacy.AddComponent<Popup>();
            B(privacy, "Policy Button", privacy.AddComponent<PrivacyStatement>(), "mobHrefClick");
            B(privacy, "Copy Button", privacy.AddComponent<OtherButtionEvent>(), "CopyHttpURL");
            B(privacy, "Close Button", popup, "Close");

            // 更新
            var apk = EngineHost.NewPrefab("MountAPKInstall");
            popup = apk.AddComponent<Popup>();
            var mi = apk.AddComponent<MountAPKInstall>();
            mi.updateContent = T(apk, "Update Content").gameObject;
            mi.updateButton = B(apk, "Update Button", mi, "installApkClick");
            mi.notUpdateButton = B(apk, "Not Update Button", mi, "notUpdateClick");
            mi.notUpdateButton.GetComponent<Button>().onClick.AddPersistentListener(popup, "Close");
            mi.updateSlider = S(apk, "Update Slider", 0, 100);
            mi.progressText = T(apk, "Progress Text").gameObject;
            EngineHost.RegisterPrefab("Prefabs/MountAPKInstall", apk);

            // 单音设置
            settings = EngineHost.NewPrefab("SettingsSingleScenePopup");
            popup = settings.AddComponent<Popup>();
            var sp = settings.AddComponent<SettingsSingleScenePopup>();
            sp.speedText = T(settings, "Speed Text").gameObject;
            sp.levelText = T(settings, "Level Text").gameObject;
            sp.amountText = T(settings, "Amount Text").gameObject;
            sp.sliderSpeed = S(settings, "Speed Slider", 1, 10, sp, "changeSliderSpeed");
            sp.sliderLevel = S(settings, "Level Slider", 1, 1, sp, "changeSliderLevel");
            sp.sliderAmount = S(settings, "Amount Slider", 1, 5, sp, "changeSliderAmount");
            sp.sliderMusic = S(settings, "Music Slider", 0, 1);
            sp.sliderMusic.gameObject.AddComponent<MusicManager>();
            sp.sliderSounds = S(settings, "Sounds Slider", 0, 1);
            sp.sliderSounds.gameObject.AddComponent<SoundManager>();
            group = settings.AddComponent<ToggleGroup>();
            sp.radio1 = Tg(settings, "Radio1", group);
            sp.radio1.onValueChanged.AddPersistentListener(sp.radio1.gameObject.AddComponent<OtherButtionEvent>(), "selectVirtualPinao");
            sp.radio2 = Tg(settings, "Radio2", group);
            sp.radio2.onValueChanged.AddPersistentListener(sp.radio2.gameObject.AddComponent<OtherButtionEvent>(), "selectRealPiano");
            sp.option2Text = T(settings, "Option2 Text").gameObject;
            B(settings, "Confirm Button", sp, "confirmPopup");
            B(settings, "Close Button", popup, "Close");

            // 单音说明
            help = EngineHost.NewPrefab("SingleHelpPopup");
            T(help, "Help Text", "音符气球落下时，按下对应的琴键把它打爆。");
            B(help, "Close Button", help.AddComponent<Popup>(), "Close");

            // 暂停：继续关闭弹框并继续计时
            pause = EngineHost.NewPrefab("PausePopup");
            B(pause, "Continue Button", pause.AddComponent<Popup>(), "Close");
            var home = N(pause, "Home Button");
            home.AddComponent<Button>().onClick.AddPersistentListener(Scene(home, "Home"), "OpenScene");

            // 一轮结束
            result = EngineHost.NewPrefab("SingleResultPopup");
            result.AddComponent<Popup>();
            T(result, "Result Text", "本轮练习结束");
            foreach (var (name, scene) in new[] { ("Again Button", "Single"), ("Home Button", "Home") })
            {
                var b = N(result, name);
                b.AddComponent<Button>().onClick.AddPersistentListener(Scene(b, scene), "OpenScene");
            }

            // 音符、气球、爆破、提示
            EngineHost.RegisterPrefab("Prefabs/SymbolPrefab", EngineHost.NewPrefab("SymbolPrefab").AddComponent<Text>().gameObject);
            EngineHost.RegisterPrefab("Prefabs/LinePrefab", EngineHost.NewPrefab("LinePrefab").AddComponent<Image>().gameObject);
            EngineHost.RegisterPrefab("Prefabs/HighBubbleST", EngineHost.NewPrefab("HighBubbleST").AddComponent<Image>().gameObject);
            EngineHost.RegisterPrefab("Prefabs/LowBubbleST", EngineHost.NewPrefab("LowBubbleST").AddComponent<Image>().gameObject);
            var burst = EngineHost.NewPrefab("Destroy Particle System");
            C<ParticleSystem>(burst, "Particles");
            EngineHost.RegisterPrefab("Prefabs/Destroy Particle System", burst);
            var toast = EngineHost.NewPrefab("MessageToast");
            var mt = toast.AddComponent<MessageToastController>();
            mt.toastText = T(toast, "Text");
            mt.toastArrow = N(toast, "Arrow", typeof(Image));
            EngineHost.RegisterPrefab("Prefabs/KidSkin/MessageToast", toast);
        }

        static void Home()
        {
            N(null, "InitApplication", typeof(InitApplication));
            var canvas = N(null, "Canvas", typeof(Canvas));
            var login = N(canvas, "Login Button", typeof(ShareSDK), typeof(MobSDK));
            Opener(login, message);
            var lw = login.AddComponent<LoingWx>();
            B(login, "Wx Login Button", lw, "wxUserInfoClick");
            B(login, "Apple Login Button", lw, "appleUserInfoClick");
            lw.avatar = N(canvas, "Avatar", typeof(Image));
            lw.nameText = T(canvas, "Name Text").gameObject;
            lw.userAgreementText = T(canvas, "User Agreement Text", "同意用户协议和隐私政策").gameObject;
            lw.agreeToggle = Tg(canvas, "Agree Toggle", null);
            foreach (var (name, prefab) in new[] { ("Profile Button", profile), ("Feedback Button", feedback), ("Privacy Button", privacy) })
            {
                var b = N(canvas, name);
                b.AddComponent<Button>().onClick.AddPersistentListener(Opener(b, prefab), "OpenPopup");
            }
            var go = N(canvas, "Practice Button");
            go.AddComponent<Button>().onClick.AddPersistentListener(Scene(go, "Single"), "OpenScene");
        }

        static void Single()
        {
            N(null, "Main Camera", typeof(ShakeCamera)).GetComponent<ShakeCamera>().enabled = false;
            N(null, "BackgroundMusic", typeof(AudioSource), typeof(MusicManager), typeof(SoundManager)).GetComponent<AudioSource>().Play();
            // 画布缩放0.01：音符每秒下落 speed*0.3 世界单位，即 speed*30 画布单位
            var canvas = N(null, "Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(AudioSource));
            canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            // 检查组件先于 SingleController.Start（真钢琴模式下它会隐藏键盘）
            var check = canvas.AddComponent<SingleCheckController>();
            var play = canvas.AddComponent<SinglePlayController>();
            var song = canvas.AddComponent<SingleSongController>();
            song.enabled = false;
            Opener(canvas, result, message);

            var top = N(canvas, "Top Bar");
            var box = N(top, "Option Box", typeof(ToggleGroup));
            var group = box.GetComponent<ToggleGroup>();
            check.solFaOption1 = Tg(box, "Option1", group, check, "changeBox1");
            check.solFaOption2 = Tg(box, "Option2", group, check, "changeBox2");
            check.solFaOption3 = Tg(box, "Option3", group, check, "changeBox3");
            B(top, "Arrow Left Button", play, "leftButton");
            B(top, "Arrow Right Button", play, "rightButton");
            var level = T(top, "Level Text");
            var time = T(top, "Time Text");
            var set = N(top, "Settings Button");
            Opener(set, settings);
            set.AddComponent<Button>().onClick.AddPersistentListener(set.AddComponent<OtherButtionEvent>(), "OpenPopupSetPauseBool");
            var helpButton = N(top, "Help Button");
            Opener(helpButton, help);
            helpButton.AddComponent<Button>().onClick.AddPersistentListener(helpButton.AddComponent<OtherButtionEvent>(), "OpenPopupSetPauseBool");
            var pauseButton = B(top, "Pause Button", play, "setPause");
            pauseButton.GetComponent<Button>().onClick.AddPersistentListener(Opener(pauseButton, pause), "OpenPopup");

            var kb = N(canvas, "KBObject", typeof(KBInit7));
            foreach (var key in new[] { "C", "D", "E", "F", "G", "A", "B", "C#", "D#", "F#", "G#", "A#" })
            {
                // 琴键名称直接写在琴键上（KBInit7 用 GetComponentInChildren 找它）
                N(kb, key, typeof(Image), typeof(Button), typeof(AudioSource), typeof(Text), typeof(KBEvent)).GetComponent<KBEvent>().pitchString = key;
            }

            var score = canvas.AddComponent<ScoreComboController>();
            score.scoreText = T(canvas, "Score Text", "0");
            check.scoreAmountText = score.scoreText.gameObject;
            score.comboImg = C<Image>(canvas, "Combo Image");
            score.comboAnim = score.comboImg.gameObject.AddComponent<Animator>();
            score.comboText = T(canvas, "Combo Text");

            var bar = C<Image>(canvas, "Progress Bar");
            var stars = Stars(bar.gameObject);
            var history = N(canvas, "History Stars");
            var hs = history.AddComponent<HistoryStarsController>();
            (hs.star1, hs.star2, hs.star3) = Stars(history);
            hs.historyText = T(history, "History Text").gameObject;
            play.historyHighestStars = history;

            // 开始按钮按下0.1秒后才触发（AnimatedButton）
            var playButton = N(canvas, "Play Button", typeof(Animator));
            playButton.AddComponent<AnimatedButton>().onClick.AddPersistentListener(play, "StartButton");
            var songButton = B(canvas, "Song Button", play, "set_enabled", false);
            var click = songButton.GetComponent<Button>().onClick;
            click.AddPersistentListener(song, "set_enabled", true);
            click.AddPersistentListener(song, "StartButton");
            song.animator = songButton.AddComponent<Animator>();
            var close = B(canvas, "Song Close Button", song, "songCloseClick");
            song.songCloseAnimation = close.AddComponent<Animator>();
            close.SetActive(false);
            foreach (SingleController c in new SingleController[] { play, song })
            {
                c.progressBarColorAnimation = bar.gameObject;
                c.movesAmountText = level;
                c.timeAmountText = time;
                c.playButton = playButton;
                c.KBObject = kb;
                (c.star1, c.star2, c.star3) = stars;
            }
            check.progressBarColorAnimation = bar.gameObject;
            (check.star1, check.star2, check.star3) = stars;
            check.solFaName = N(canvas, "SolFa Name", typeof(Text), typeof(Animator));

            // 漏掉的音符落到键盘上方的触发条上
            var bottom = N(canvas, "Bottom Bar", typeof(NoteCollisionSingle), typeof(AudioSource));
            bottom.transform.localPosition = new Vector3(0, -150, 0);
            var trigger = bottom.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(6000, 100);

            var pitch = N(null, "Pitch Listener", typeof(AudioSource), typeof(GetPitchComponent));
            pitch.GetComponent<GetPitchComponent>().micSource = pitch.GetComponent<AudioSource>();
            Opener(pitch, null, message);
        }
    }
}
