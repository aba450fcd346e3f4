/// <summary>
/// Audio IDs for AudioMgr (Resources/Audio/Audio_%05d). 19 is the button click, 10 the success
/// jingle, 1 the main music.
/// </summary>
public static class EAudioClip
{
    public const int SFX_DefaultBtn = 19;
}

public static class SoundId
{
    public const int PassSuccess = 10;
    public const int Button_SpriteButtonClick = 19;
}

public enum ESound
{
    UI_1 = 19,
};

public enum EAudioBGM
{
    Welcome = 1,
};
