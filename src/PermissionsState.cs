/// <summary>
/// Answers every microphone permission query with UnnecessaryPlatform, without asking the system.
/// </summary>
public static class PermissionsState {
    //本平台录音无需申请权限
    public static PermissionState GetMicrophonePermissionState() {
        return PermissionState.UnnecessaryPlatform;
    }
}
