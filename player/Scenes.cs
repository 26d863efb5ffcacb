/*
 * Builds in code the scene objects and prefabs that the game scripts expect. Register stores one
 * builder each for scene 0 and scene 1, then builds the popup and note prefabs into static fields.
 * Home and Single read those fields through PopupOpener components, so the prefabs must exist
 * before either builder runs. The helpers create named children, which gives the paths that
 * scripts and typed commands use, such as "Canvas/Bottom Bar". They also wire persistent listeners
 * that name a target object and a method.
 */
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
        /// <summary>
        /// Prefab roots built by Prefabs and referenced later by Home and Single; they stay null
        /// until Register has run.
        /// </summary>
        static GameObject message, profile, row, feedback, privacy, settings, help, pause, result;

        public static void Register()
        {
            EngineHost.RegisterPlaceholders("Audio/", typeof(AudioClip));
            EngineHost.RegisterScene(0, "Home", Home);
            EngineHost.RegisterScene(1, "Single", Single);
            // Runs after the scene builders are registered but before Main loads scene 0.
            Prefabs();
        }

        // 新物体挂到父物体下，再加组件（预制体里的组件不会收到 Awake）
        static GameObject Child(GameObject parent, string name, params Type[] types)
        {
            var g = new GameObject(name);
            // Passing false keeps the child's local transform as created; a null parent leaves the
            // object at the scene root.
            if (parent) g.transform.SetParent(parent.transform, false);
            foreach (var t in types) g.AddComponent(t);
            return g;
        }

        /// <summary>
        /// Creates an empty child and returns the single component added to it.
        /// </summary>
        static T ChildWith<T>(GameObject parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

        static Text ChildText(GameObject parent, string name, string text = "")
        {
            var t = ChildWith<Text>(parent, name);
            t.text = text;
            return t;
        }

        /// <summary>
        /// The listener calls method on target by name, passing arg when one is given; the
        /// GameObject is returned because several script fields hold buttons as GameObjects.
        /// </summary>
        static GameObject ChildButton(GameObject parent, string name, Object target, string method, object arg = null)
        {
            var b = ChildWith<Button>(parent, name);
            b.onClick.AddPersistentListener(target, method, arg);
            return b.gameObject;
        }

        /// <summary>
        /// A null group leaves the toggle ungrouped, and without a target no listener is added.
        /// </summary>
        static Toggle ChildToggle(GameObject parent, string name, ToggleGroup group, Object target = null, string method = null)
        {
            var t = ChildWith<Toggle>(parent, name);
            t.group = group;
            if (target) t.onValueChanged.AddPersistentListener(target, method);
            return t;
        }

        static Slider ChildSlider(GameObject parent, string name, float min, float max, Object target = null, string method = null)
        {
            var s = ChildWith<Slider>(parent, name);
            s.maxValue = max;
            s.minValue = min;
            if (target) s.onValueChanged.AddPersistentListener(target, method);
            return s;
        }

        /// <summary>
        /// Three Animator children, Star1 to Star3, returned as a tuple that callers deconstruct
        /// into their star fields.
        /// </summary>
        static (GameObject, GameObject, GameObject) Stars(GameObject parent) =>
            (Child(parent, "Star1", typeof(Animator)), Child(parent, "Star2", typeof(Animator)), Child(parent, "Star3", typeof(Animator)));

        /// <summary>
        /// confirm may be null, and popup may be null as well, as on the Pitch Listener.
        /// </summary>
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
            mc.TitleText = ChildText(message, "Title").gameObject;
            mc.ContentText = ChildText(message, "Content").gameObject;
            // Yes goes to the popup's yesCloseCallBack and No to its Close.
            mc.YesButton = ChildButton(message, "Yes Button", popup, "yesCloseCallBack");
            mc.NoButton = ChildButton(message, "No Button", popup, "Close");

            // 个人中心
            row = EngineHost.NewPrefab("RowData");
            // Six cells, Cell0 to Cell5, make up one row template, which is handed to the profile
            // controller as RowData.
            for (int i = 0; i < 6; i++) ChildText(row, "Cell" + i);
            profile = EngineHost.NewPrefab("ProfilePopup");
            popup = profile.AddComponent<Popup>();
            var pc = profile.AddComponent<ProfilePopupController>();
            Opener(profile, message);
            pc.nickNameTextGameObject = ChildText(profile, "Nick Name").gameObject;
            pc.headGameObject = Child(profile, "Head", typeof(Image));
            var data = Child(profile, "Data");
            pc.levelAmountTextGameObject = ChildText(data, "Level").gameObject;
            pc.scoreTextGameObject = ChildText(data, "Score").gameObject;
            pc.playTimesTextGameObject = ChildText(data, "Play Times").gameObject;
            pc.noteAmountTextGameObject = ChildText(data, "Note Amount").gameObject;
            pc.exitButtonGameObject = ChildButton(profile, "Exit Button", pc, "exitLogin");
            pc.checkUpdateButtonGameObject = ChildButton(profile, "Check Update Button", pc, "checkUpdate");
            pc.versionGameObject = ChildText(profile, "Version").gameObject;
            pc.RowData = row;
            var group = profile.AddComponent<ToggleGroup>();
            pc.solFaOption1 = ChildToggle(profile, "Option1", group, pc, "ChangeBox1");
            pc.solFaOption2 = ChildToggle(profile, "Option2", group, pc, "ChangeBox2");
            // Data Table, Scroll View, Viewport and Content are bound to no field, so only their
            // names and nesting matter.
            var scroll = Child(Child(profile, "Data Table"), "Scroll View");
            ChildText(scroll, "HandleText");
            Child(Child(scroll, "Viewport"), "Content");
            ChildButton(profile, "Close Button", popup, "Close");

            // 意见反馈
            feedback = EngineHost.NewPrefab("ConfirmInputPopup");
            popup = feedback.AddComponent<Popup>();
            var ci = feedback.AddComponent<ConfirmInputPopup>();
            Opener(feedback, message);
            ci.TitleText = ChildText(feedback, "Title").gameObject;
            var input = Child(feedback, "Input");
            ci.placeHolder = ChildText(input, "Placeholder").gameObject;
            // inputText holds the Text component itself, while placeholder holds a GameObject.
            ci.inputText = ChildText(input, "Text");
            ci.YesButton = ChildButton(feedback, "Yes Button", ci, "yesButtionClick");
            ci.NoButton = ChildButton(feedback, "No Button", popup, "Close");

            // 隐私政策
            privacy = EngineHost.NewPrefab("PrivacyPopup");
            popup = privacy.AddComponent<Popup>();
            ChildButton(privacy, "Policy Button", privacy.AddComponent<PrivacyStatement>(), "mobHrefClick");
            ChildButton(privacy, "Copy Button", privacy.AddComponent<OtherButtionEvent>(), "CopyHttpURL");
            ChildButton(privacy, "Close Button", popup, "Close");

            // 更新
            var apk = EngineHost.NewPrefab("MountAPKInstall");
            popup = apk.AddComponent<Popup>();
            var mi = apk.AddComponent<MountAPKInstall>();
            mi.updateContent = ChildText(apk, "Update Content").gameObject;
            mi.updateButton = ChildButton(apk, "Update Button", mi, "installApkClick");
            mi.notUpdateButton = ChildButton(apk, "Not Update Button", mi, "notUpdateClick");
            // Not Update gets two listeners, notUpdateClick and then Close, called in the order
            // they were added.
            mi.notUpdateButton.GetComponent<Button>().onClick.AddPersistentListener(popup, "Close");
            // The update slider runs from 0 to 100 and has no listener.
            mi.updateSlider = ChildSlider(apk, "Update Slider", 0, 100);
            mi.progressText = ChildText(apk, "Progress Text").gameObject;
            // Registered under this Resources path because InitApplication.checkUpdateVersion
            // loads it with Resources.Load; the other popups are reached only through opener
            // fields.
            EngineHost.RegisterPrefab("Prefabs/MountAPKInstall", apk);

            // 单音设置
            settings = EngineHost.NewPrefab("SettingsSingleScenePopup");
            popup = settings.AddComponent<Popup>();
            var sp = settings.AddComponent<SettingsSingleScenePopup>();
            sp.speedText = ChildText(settings, "Speed Text").gameObject;
            sp.levelText = ChildText(settings, "Level Text").gameObject;
            sp.amountText = ChildText(settings, "Amount Text").gameObject;
            sp.sliderSpeed = ChildSlider(settings, "Speed Slider", 1, 10, sp, "changeSliderSpeed");
            // Minimum and maximum are both 1, so the level slider has only one value.
            sp.sliderLevel = ChildSlider(settings, "Level Slider", 1, 1, sp, "changeSliderLevel");
            sp.sliderAmount = ChildSlider(settings, "Amount Slider", 1, 5, sp, "changeSliderAmount");
            // The music and sound sliders get no listener; their manager components sit on the
            // slider objects.
            sp.sliderMusic = ChildSlider(settings, "Music Slider", 0, 1);
            sp.sliderMusic.gameObject.AddComponent<MusicManager>();
            sp.sliderSounds = ChildSlider(settings, "Sounds Slider", 0, 1);
            sp.sliderSounds.gameObject.AddComponent<SoundManager>();
            group = settings.AddComponent<ToggleGroup>();
            sp.radio1 = ChildToggle(settings, "Radio1", group);
            // Each radio toggle calls an OtherButtionEvent on its own object, so the two choices
            // go to separate handlers.
            sp.radio1.onValueChanged.AddPersistentListener(sp.radio1.gameObject.AddComponent<OtherButtionEvent>(), "selectVirtualPinao");
            sp.radio2 = ChildToggle(settings, "Radio2", group);
            sp.radio2.onValueChanged.AddPersistentListener(sp.radio2.gameObject.AddComponent<OtherButtionEvent>(), "selectRealPiano");
            sp.option2Text = ChildText(settings, "Option2 Text").gameObject;
            ChildButton(settings, "Confirm Button", sp, "confirmPopup");
            ChildButton(settings, "Close Button", popup, "Close");

            // 单音说明
            help = EngineHost.NewPrefab("SingleHelpPopup");
            ChildText(help, "Help Text", "音符气球落下时，按下对应的琴键把它打爆。");
            ChildButton(help, "Close Button", help.AddComponent<Popup>(), "Close");

            // 暂停：继续关闭弹框并继续计时
            pause = EngineHost.NewPrefab("PausePopup");
            ChildButton(pause, "Continue Button", pause.AddComponent<Popup>(), "Close");
            var home = Child(pause, "Home Button");
            // Home leaves the round by opening the Home scene through a SceneOpener on the same
            // object.
            home.AddComponent<Button>().onClick.AddPersistentListener(Scene(home, "Home"), "OpenScene");

            // 一轮结束
            result = EngineHost.NewPrefab("SingleResultPopup");
            result.AddComponent<Popup>();
            ChildText(result, "Result Text", "本轮练习结束");
            // Again reloads Single and Home goes back to Home; each button has its own
            // SceneOpener.
            foreach (var (name, scene) in new[] { ("Again Button", "Single"), ("Home Button", "Home") })
            {
                var b = Child(result, name);
                b.AddComponent<Button>().onClick.AddPersistentListener(Scene(b, scene), "OpenScene");
            }

            // 音符、气球、爆破、提示
            EngineHost.RegisterPrefab("Prefabs/SymbolPrefab", EngineHost.NewPrefab("SymbolPrefab").AddComponent<Text>().gameObject);
            EngineHost.RegisterPrefab("Prefabs/LinePrefab", EngineHost.NewPrefab("LinePrefab").AddComponent<Image>().gameObject);
            EngineHost.RegisterPrefab("Prefabs/HighBubbleST", EngineHost.NewPrefab("HighBubbleST").AddComponent<Image>().gameObject);
            EngineHost.RegisterPrefab("Prefabs/LowBubbleST", EngineHost.NewPrefab("LowBubbleST").AddComponent<Image>().gameObject);
            var burst = EngineHost.NewPrefab("Destroy Particle System");
            ChildWith<ParticleSystem>(burst, "Particles");
            EngineHost.RegisterPrefab("Prefabs/Destroy Particle System", burst);
            var toast = EngineHost.NewPrefab("MessageToast");
            var mt = toast.AddComponent<MessageToastController>();
            mt.toastText = ChildText(toast, "Text");
            mt.toastArrow = Child(toast, "Arrow", typeof(Image));
            EngineHost.RegisterPrefab("Prefabs/KidSkin/MessageToast", toast);
        }

        static void Home()
        {
            // Placed at the scene root, outside the Canvas.
            Child(null, "InitApplication", typeof(InitApplication));
            var canvas = Child(null, "Canvas", typeof(Canvas));
            // The SDK components sit on the login object together with its opener for the message
            // prefab and the login handler.
            var login = Child(canvas, "Login Button", typeof(ShareSDK), typeof(MobSDK));
            Opener(login, message);
            var lw = login.AddComponent<LoingWx>();
            ChildButton(login, "Wx Login Button", lw, "wxUserInfoClick");
            ChildButton(login, "Apple Login Button", lw, "appleUserInfoClick");
            lw.avatar = Child(canvas, "Avatar", typeof(Image));
            lw.nameText = ChildText(canvas, "Name Text").gameObject;
            lw.userAgreementText = ChildText(canvas, "User Agreement Text", "同意用户协议和隐私政策").gameObject;
            lw.agreeToggle = ChildToggle(canvas, "Agree Toggle", null);
            // Each button gets its own opener for its popup prefab, and its click calls OpenPopup
            // on that opener.
            foreach (var (name, prefab) in new[] { ("Profile Button", profile), ("Feedback Button", feedback), ("Privacy Button", privacy) })
            {
                var b = Child(canvas, name);
                b.AddComponent<Button>().onClick.AddPersistentListener(Opener(b, prefab), "OpenPopup");
            }
            var go = Child(canvas, "Practice Button");
            // Practice switches to the Single scene by name.
            go.AddComponent<Button>().onClick.AddPersistentListener(Scene(go, "Single"), "OpenScene");
        }

        static void Single()
        {
            // The camera shake starts disabled.
            Child(null, "Main Camera", typeof(ShakeCamera)).GetComponent<ShakeCamera>().enabled = false;
            Child(null, "BackgroundMusic", typeof(AudioSource), typeof(MusicManager), typeof(SoundManager)).GetComponent<AudioSource>().Play();
            // 画布缩放0.01：音符每秒下落 speed*0.3 世界单位，即 speed*30 画布单位
            var canvas = Child(null, "Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(AudioSource));
            canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            // 检查组件先于 SingleController.Start（真钢琴模式下它会隐藏键盘）
            var check = canvas.AddComponent<SingleCheckController>();
            var play = canvas.AddComponent<SinglePlayController>();
            var song = canvas.AddComponent<SingleSongController>();
            // The song controller stays off until the Song Button enables it.
            song.enabled = false;
            // The canvas opener shows the round result as its popup and the message prefab as its
            // confirm.
            Opener(canvas, result, message);

            var top = Child(canvas, "Top Bar");
            var box = Child(top, "Option Box", typeof(ToggleGroup));
            var group = box.GetComponent<ToggleGroup>();
            check.solFaOption1 = ChildToggle(box, "Option1", group, check, "changeBox1");
            check.solFaOption2 = ChildToggle(box, "Option2", group, check, "changeBox2");
            check.solFaOption3 = ChildToggle(box, "Option3", group, check, "changeBox3");
            ChildButton(top, "Arrow Left Button", play, "leftButton");
            ChildButton(top, "Arrow Right Button", play, "rightButton");
            var level = ChildText(top, "Level Text");
            var time = ChildText(top, "Time Text");
            var set = Child(top, "Settings Button");
            Opener(set, settings);
            // Settings and Help both pair an opener with an OtherButtionEvent whose
            // OpenPopupSetPauseBool is the click target.
            set.AddComponent<Button>().onClick.AddPersistentListener(set.AddComponent<OtherButtionEvent>(), "OpenPopupSetPauseBool");
            var helpButton = Child(top, "Help Button");
            Opener(helpButton, help);
            helpButton.AddComponent<Button>().onClick.AddPersistentListener(helpButton.AddComponent<OtherButtionEvent>(), "OpenPopupSetPauseBool");
            var pauseButton = ChildButton(top, "Pause Button", play, "setPause");
            // Pause calls play.setPause first, then the opener's OpenPopup.
            pauseButton.GetComponent<Button>().onClick.AddPersistentListener(Opener(pauseButton, pause), "OpenPopup");

            var kb = Child(canvas, "KBObject", typeof(KBInit7));
            // Twelve keys: seven naturals, then five sharps; each key name is also stored as its
            // KBEvent pitchString.
            foreach (var key in new[] { "C", "D", "E", "F", "G", "A", "B", "C#", "D#", "F#", "G#", "A#" })
            {
                // 琴键名称直接写在琴键上（KBInit7 用 GetComponentInChildren 找它）
                Child(kb, key, typeof(Image), typeof(Button), typeof(AudioSource), typeof(Text), typeof(KBEvent)).GetComponent<KBEvent>().pitchString = key;
            }

            var score = canvas.AddComponent<ScoreComboController>();
            score.scoreText = ChildText(canvas, "Score Text", "0");
            // The check controller and the score controller share one Score Text.
            check.scoreAmountText = score.scoreText.gameObject;
            score.comboImg = ChildWith<Image>(canvas, "Combo Image");
            score.comboAnim = score.comboImg.gameObject.AddComponent<Animator>();
            score.comboText = ChildText(canvas, "Combo Text");

            var bar = ChildWith<Image>(canvas, "Progress Bar");
            // These stars under the progress bar are shared by play, song and check; the history
            // stars are a separate set.
            var stars = Stars(bar.gameObject);
            var history = Child(canvas, "History Stars");
            var hs = history.AddComponent<HistoryStarsController>();
            (hs.star1, hs.star2, hs.star3) = Stars(history);
            hs.historyText = ChildText(history, "History Text").gameObject;
            play.historyHighestStars = history;

            // 开始按钮按下0.1秒后才触发（AnimatedButton）
            var playButton = Child(canvas, "Play Button", typeof(Animator));
            playButton.AddComponent<AnimatedButton>().onClick.AddPersistentListener(play, "StartButton");
            // Song Button listeners run in order: play is disabled, song is enabled, then
            // song.StartButton starts it.
            var songButton = ChildButton(canvas, "Song Button", play, "set_enabled", false);
            var click = songButton.GetComponent<Button>().onClick;
            click.AddPersistentListener(song, "set_enabled", true);
            click.AddPersistentListener(song, "StartButton");
            song.animator = songButton.AddComponent<Animator>();
            var close = ChildButton(canvas, "Song Close Button", song, "songCloseClick");
            song.songCloseAnimation = close.AddComponent<Animator>();
            // The song close button starts inactive.
            close.SetActive(false);
            // Both controllers are bound to the same bar, texts, play button, keyboard and stars.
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
            check.solFaName = Child(canvas, "SolFa Name", typeof(Text), typeof(Animator));

            // 漏掉的音符落到键盘上方的触发条上
            var bottom = Child(canvas, "Bottom Bar", typeof(NoteCollisionSingle), typeof(AudioSource));
            // At canvas scale 0.01, -150 canvas units put the bar 1.5 world units below the canvas
            // origin; the 6000 by 100 trigger is 60 by 1 world units, and Commands.Show measures
            // note heights from its top edge.
            bottom.transform.localPosition = new Vector3(0, -150, 0);
            var trigger = bottom.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(6000, 100);

            var pitch = Child(null, "Pitch Listener", typeof(AudioSource), typeof(GetPitchComponent));
            // The pitch component reads from the AudioSource on the same object, and its opener
            // carries only the message prefab, as confirm.
            pitch.GetComponent<GetPitchComponent>().micSource = pitch.GetComponent<AudioSource>();
            Opener(pitch, null, message);
        }
    }
}
