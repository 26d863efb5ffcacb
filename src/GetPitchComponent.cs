/*
 * Reads microphone samples through Android activity calls and turns each buffer into a note name.
 * Start waits two seconds, then checks the microphone permission. Recording starts only when
 * permission is allowed or is not needed on this platform. startMicrophone either begins native
 * recording and builds the pitch analyser, or shows a warning popup when no device exists. Update
 * pulls samples only while the shared audio state equals 2, and it appends each detected note to a
 * shared list. OnDestroy stops the native recording.
 */
using MelriTro;
using MelriTro.Home;
using MelriTro.Single;
using MelriTro.Util;
using UnityEngine;

public class GetPitchComponent : MonoBehaviour {

    public AudioSource micSource;
    public bool IsRecording = true;
    public float Pitch = 0.0f;
    public WvnewFFT WVFFT;
    [HideInInspector] public string DeviceName;
    public int SampleRate = 44100;
    public int MidiNote;
    public int MidiCents;
    public string PitchName;
    public UnityEngine.UI.Text AllPitchName;
    public UnityEngine.UI.Text AllPitchNameTwo;
    [HideInInspector]
    private float[] buffer;//音频数据
    CommonParams _commonParams = CommonParams.GetInstance();

    AndroidJavaObject ob;

    private string fpsStr = "";
    public float timer = 0.125f;

    void Start() {
        // Invoke by name schedules the permission check two seconds after start instead of running
        // it immediately.
        Invoke("GetMicrophonePermissionState",2);
    }

    void GetMicrophonePermissionState() {
        PermissionState permissionState = PermissionsState.GetMicrophonePermissionState();
        switch (permissionState) {
            case PermissionState.Allow:
                startMicrophone();
                break;
            case PermissionState.NotAllow:
            // Denied or pending permission leaves ob null, so Update returns early and no pitch is
            // ever read.
            case PermissionState.WaitAsk:
                break;
            case PermissionState.UnnecessaryPlatform:
                startMicrophone();
                break;
            default:
                break;
        }
    }

    void startMicrophone() {
        if (Microphone.devices.Length>0) {
            AndroidJavaClass up = new AndroidJavaClass ( "com.unity3d.player.UnityPlayer" );
            ob = up.GetStatic<AndroidJavaObject> ( "currentActivity" );
            // ob is set only on this path, and Update and OnDestroy use it as the sign that
            // recording has started.
            ob.Call("audioRecordStart",SampleRate);//开启录音
            // The analyser is built with the same sample rate passed to the native recorder, so
            // frequencies match the captured data.
            WVFFT = new WvnewFFT(SampleRate, 1024);
        }
        else {
            MountConfirmPopup mountConfirmPopup = GetComponent<PopupOpener>().confirmPrefab.GetComponent<MountConfirmPopup>();
            mountConfirmPopup.yesShow = true;
            mountConfirmPopup.noShow = false;
            mountConfirmPopup.titleText = "警告";
            mountConfirmPopup.contentText = "未检测到麦克风如使用真钢琴练习\n请在设置中打开麦克风访问权限。";
            GetComponent<PopupOpener>().OpenComfirmPopup();
        }

    }

    void Update() {
        if (CommonParamsSingle.GetInstance().SingleAudioSourceStatic != 2) {
            return;
        }
        fpsStr = "" + (1 / Time.deltaTime);
        if (ob == null) return;
        // The activity returns whatever samples it has; a null result means no new data this
        // frame.
        buffer = ob.Call<float[]> ( "runRecord" );//请求数据
        if (buffer == null) {
            return;
        }//数据为null返回
        float pitch = WVFFT.getPitch(buffer).getPitch();
        // A pitch of -1 means nothing was detected, so the note fields keep their previous values.
        if (pitch != -1) {
            PitchDsp.PitchToMidiNote (pitch, out MidiNote, out MidiCents);
            PitchName = PitchDsp.GetNoteName(MidiNote, true, true);
            // Each detected frame appends the note name, so a held note appears many times in the
            // shared list.
            _commonParams.GetHasPitch().Add(PitchName);
        }
    }

    private void OnDestroy() {
        if (ob != null) {
            ob.Call("audioRecordStop");
        }
    }
}
