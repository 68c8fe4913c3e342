/*
 * Plays the named sound on entry, routing it through the music call when isBGM is set and through
 * the sound-effect call otherwise.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("MyAction")]
public class PlayAudio : FsmStateAction {
    [RequiredField]
    public FsmString audioName;

    //是否是BGM
    public bool isBGM = false;

    //BGM音量
    public float volume = 1f;

    public override void OnEnter() {
        base.OnEnter();
        if (isBGM) {
            GameUtils.PlayMusic(audioName.Value, false);
        } else {
            GameUtils.PlayAudio(audioName.Value);
        }
    }
}
