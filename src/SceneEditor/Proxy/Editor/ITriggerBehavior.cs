/*
 * Declares index-based getters and setters for string message ids and formats, and an enum of
 * numbered trigger message kinds.
 */
namespace SceneEditor.Proxy.Editor
{
    public interface ITriggerBehavior
    {
        string GetMessageId(int index);
        void SetMessageId(int index, string id);
        string GetMessageFormat(int index);
        void SetMessageFormat(int index, string format);
    }

    /// <summary>
    /// Every member has an explicit value from 0 to 17, so UnDefine, at 0, is also the enum's
    /// default value.
    /// </summary>
    public enum TriggerMessageId
    {
        UnDefine = 0,
        LaunchScript = 1,
        DeleteObject = 2,
        RefleshObject = 3,
        EnterScene = 4,
        ExitScene = 5,
        Teleport = 6,
        PickNPC = 7,
        PickPlayer = 8,
        MissionStatusChanged = 9,
        PlayAnimation = 10,
        RequestRevive = 11,
        ShowObject = 12,
        HideObject = 13,
        SwitchLine = 14,
        FlyTeleport = 15,
		ChangeCamera = 16,
		PlayMusic = 17,
    }
}
