using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class EffectController : MonoBehaviour
{
    private static  List<EffectController>  PlayList  = new List<EffectController>(); // 目前播放的特效
    private static  Dictionary<string, ResourceCache<GameObject>>   mEffects = new Dictionary<string, ResourceCache<GameObject>>();

    public EffectEndCallback    EndCallback;


    public void TweenFinished()
    {
        GameObject.Destroy(this.gameObject);
    }


    void OnDestroy()
    {
        if (PlayList != null && PlayList.Contains(this)) {
            PlayList.Remove(this);
        }

        // 回调
        try
        {
            if (EndCallback != null) {
                EndCallback();
            }
        } catch (Exception e) {
            Debug.LogException(e);
        }
    }



    public static void PlayTween(string effect, int layer, Transform parent, Vector3 from, Vector3[] to, float duration, float scale = 1f, EffectEndCallback callback = null)
    {
        CoroutineManager.StartCoroutineEx(PlayEffect(effect, layer, parent, from, to, duration, scale, callback, true));
    }

    public static void PlayOnce(string effect, int layer, Transform parent, Vector3 position = default(Vector3), float scale = 1f, EffectEndCallback callback = null)
    {
        CoroutineManager.StartCoroutineEx(PlayEffect(effect, layer, parent, position, null, 0f, scale, callback, true));
    }

    public static void PlayLoop(string effect, int layer, Transform parent, Vector3 position = default(Vector3), float scale = 1f)
    {
        CoroutineManager.StartCoroutineEx(PlayEffect(effect, layer, parent, position, null, 0f, scale, null, false));
    }

    // 强行中断特效，不会回调
    public static void BreakEffect(string effect = "")
    {
        if (PlayList == null) {
            return;
        }

        int aCount = PlayList.Count;

        for (int i = aCount - 1; i >= 0; --i) {
            if (PlayList[i] == null) {
                PlayList.RemoveAt(i);
                continue;
            }

            if (effect != string.Empty  &&  PlayList[i].name != effect) {
                continue;
            }

            PlayList[i].EndCallback = null;
            GameObject.Destroy(PlayList[i].gameObject);
        }
    }

    // 强制特效储存清理（清掉已经读完的特效）
    public static void UnloadEffects()
    {
        mEffects.Clear();
    }

    static IEnumerator PlayEffect(string effect,
                                  int layer,
                                  Transform parent, 
                                  Vector3 from, 
                                  Vector3[] to, 
                                  float duration, 
                                  float scale,
                                  EffectEndCallback callback,
                                  bool autoDestroy)
    {
        if (!mEffects.ContainsKey(effect)) {
            mEffects.Add(effect, new ResourceCache<GameObject>(effect));
        }

        while (mEffects[effect].State != EResourceState.Ready  &&  mEffects[effect].State != EResourceState.Fail) {
            yield return null;
        }

        if (mEffects[effect].ResourceObject != null) {
            GameObject aGameObject = GameObject.Instantiate(mEffects[effect].ResourceObject) as GameObject;
            aGameObject.name = effect;
            aGameObject.layer = layer;
            aGameObject.transform.parent = parent;
            aGameObject.transform.localPosition = from;
            aGameObject.transform.localScale = parent.gameObject.layer == 8 ? Vector3.one / 0.01f : Vector3.one;

            // 修改粒子大小
            ParticleSystem[] aParticles = aGameObject.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < aParticles.Length; ++i) {
                aParticles[i].startSize *= scale;
            }

            for (int i = 0; i < aGameObject.transform.childCount; ++i) {
                aGameObject.transform.GetChild(i).gameObject.layer = layer;
            }

            // 自动删除
            if (autoDestroy) {
                EffectController    aEffectController = NGUITools.AddMissingComponent<EffectController>(aGameObject);

                if (PlayList != null) {
                    PlayList.Add(aEffectController);
                }

                if (callback != null) {
                    aEffectController.EndCallback = callback;
                }

                if (to == null) {
                    float aLifeTime = 0f;

                    for (int i = 0; i < aParticles.Length; ++i) {
                        aLifeTime = Mathf.Max(aLifeTime, aParticles[i].startLifetime);
                    }

                    GameObject.Destroy(aGameObject, aLifeTime);
                } else {
                    HOTween.To(aGameObject.transform, duration, new TweenParms().Prop("localPosition", new PlugVector3Path(to, PathType.Linear)).Ease(EaseType.Linear).OnComplete(aEffectController.TweenFinished));
                }
            }
        } else { // 没读到特效，也算播完
#if UNITY_EDITOR
            Debug.Log("FullScreenEffect load fail :" + effect);
#endif
            if (callback != null) {
                callback();
            }
        }
    }
}
