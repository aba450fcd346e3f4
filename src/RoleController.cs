/*
 * Drives a sprite character through an Animator and one SpriteRenderer. Setters and action methods
 * push walk, facing, attack and weapon parameters into the Animator, while Update fades the
 * renderer's alpha and re-applies the walk flag whenever the Animator's value differs. The
 * Evolution setter turns a level into a looping effect ID and a weapon flag, swapping the effect
 * child through EffectController. OnAttack_Hit and OnAttack_End relay to the public callbacks, and
 * sorting changes are copied to every SpriteRenderer below this object.
 */
using UnityEngine;

public delegate void   AniEndCallback();

public class RoleController : MonoBehaviour
{
    public SpriteRenderer   AniRenderer;

    public Animator         AniController;

    public int              SortingLayerID
    {
        get
        {
            // Without AniRenderer this reads 0, and UpdateRendererSorting reads these getters, so
            // child renderers are then set to layer ID 0 and order 0.
            return AniRenderer != null ? AniRenderer.sortingLayerID : 0;
        }
        set
        {
            if (AniRenderer != null) {
                AniRenderer.sortingLayerID = value;
            }

            UpdateRendererSorting();
        }
    }

    public int              SortingOrder
    {
        get
        {
            return AniRenderer != null ? AniRenderer.sortingOrder : 0;
        }
        set
        {
            if (AniRenderer != null) {
                AniRenderer.sortingOrder = value;
            }

            UpdateRendererSorting();
        }
    }

    /// <summary>
    /// Write-only; the Animator is touched only on a real change, and Update re-applies "Walk"
    /// whenever the Animator's value differs from mStageWalk.
    /// </summary>
    public bool StageWalk
    {
        set
        {
            if (mStageWalk != value) {
                mStageWalk = value;

                if (AniController) {
                    AniController.SetBool("Walk", mStageWalk);
                }
            }
        }
    }

    public byte Evolution
    {
        set
        {
            // 先确定更新后的数值
            ushort aEffectID = mEffectID;
            bool aTakeWeapon = mTakeWeapon;

            switch (value) {
            case 1:
                aEffectID = 0;
                aTakeWeapon = true;
                break;
            case 2:
                aEffectID = 142;
                aTakeWeapon = true;
                break;
            case 3:
                aEffectID = 141;
                aTakeWeapon = true;
                break;
            // Any other level, including 0, clears both the effect and the weapon.
            default:
                aEffectID = 0;
                aTakeWeapon = false;
                break;
            }

            // 更新真正值
            if (aEffectID != mEffectID) {
                // The old level's looping effect is removed before the new one plays.
                Transform aOldEffect = this.transform.FindChild("Effect_" + mEffectID.ToString("00000"));

                if (aOldEffect != null) {
                    GameObject.Destroy(aOldEffect.gameObject);
                }

                // The old ID is needed for the child lookup above, so it is replaced only after
                // the old effect is gone.
                mEffectID = aEffectID;

                UpdateEffect();
            }

            if (aTakeWeapon != mTakeWeapon) {
                mTakeWeapon = aTakeWeapon;

                UpdateWeapon();
            }
        }
    }

    public float Scale
    {
        set
        {
            mScale = value;

            UpdateScale();
        }
    }

    public int Layer
    {
        get
        {
            return gameObject.layer;
        }
        set
        {
            // Only direct children are relayered; deeper descendants keep their layer.
            gameObject.layer = value;

            for (int i = 0; i < transform.childCount; ++i) {
                transform.GetChild(i).gameObject.layer = value;
            }
        }
    }


    public void FadeIn()
    {
        mFadeIn     = true;
        mFadeOut    = false;
    }

    public void FadeOut()
    {
        mFadeIn     = false;
        mFadeOut    = true;
    }

    /// <summary>
    /// Dead only starts the fade; the object is neither destroyed nor disabled here.
    /// </summary>
    public void Dead()
    {
        FadeOut();
    }

    public void Attack()
    {
        if (AniController) {
            AniController.SetTrigger("Attack");
        }
    }

    public void FaceLeft()
    {
        if (AniController) {
            // FaceTo uses -1 for left, 1 for right and 0 for up.
            AniController.SetInteger("FaceTo", -1);
        }
    }

    public void FaceRight()
    {
        if (AniController) {
            AniController.SetInteger("FaceTo", 1);
        }
    }

    public void FaceUp()
    {
        if (AniController) {
            AniController.SetInteger("FaceTo", 0);
        }
    }


    void Start()
    {
        // Alpha starts at 1, so a FadeIn with no fade-out before it ends on its first Update.
        AniRenderer.color = new Color(1f, 1f, 1f, 1f);

        if (AniController) {
            AniController.SetBool("Walk", mStageWalk);
        }

        UpdateWeapon();
    }

    void Update() 
    {
        if (AniController && AniController.GetBool("Walk") != mStageWalk) {
            AniController.SetBool("Walk", mStageWalk);
        }

        if (mFadeIn) {
            // SmoothDamp writes its current velocity back into the public FadeSpeed, so that value
            // carries over into the next fade; alpha snaps to 1 once it reaches 0.9.
            float aAlpha = Mathf.SmoothDamp(AniRenderer.color.a, 1f, ref FadeSpeed, FadeTime);

            if (aAlpha < 0.9f) {
                AniRenderer.color = new Color(AniRenderer.color.r, AniRenderer.color.g, AniRenderer.color.b, aAlpha);
            } else {
                AniRenderer.color = new Color(AniRenderer.color.r, AniRenderer.color.g, AniRenderer.color.b, 1f);

                mFadeIn = false;
            }
        }

        if (mFadeOut) {
            float aAlpha = Mathf.SmoothDamp(AniRenderer.color.a, 0f, ref FadeSpeed, FadeTime);

            // Once alpha falls to 0.1 or below it snaps to 0 and the fade stops.
            if (aAlpha > 0.1f) {
                AniRenderer.color = new Color(AniRenderer.color.r, AniRenderer.color.g, AniRenderer.color.b, aAlpha);
            } else {
                AniRenderer.color = new Color(AniRenderer.color.r, AniRenderer.color.g, AniRenderer.color.b, 0f);

                mFadeOut = false;
            }
        }
    }
    
    void OnEnable()
    {
        // Re-applies the weapon flag each time the component is enabled, as Start does on the
        // first run.
        UpdateWeapon();
    }



    /// <summary>
    /// Not called from this class; it runs only when invoked by name and does nothing without a
    /// handler.
    /// </summary>
    void OnAttack_Hit()
    {
        if (OnAttackHit != null) {
            OnAttackHit();
        }
    }

    void OnAttack_End()
    {
        if (OnAttackEnd != null) {
            OnAttackEnd();
        }
    }


    void UpdateWeapon()
    {
        if (AniController) {
            AniController.SetBool("Weapon", mTakeWeapon);
        }
    }

    void UpdateEffect()
    {
        if (mEffectID != 0) {
            // The effect name is the ID zero-padded to five digits, e.g. 142 gives "Effect_00142".
            // It plays as a looping child; the Evolution setter removes it when the ID changes.
            EffectController.PlayLoop("Effect_" + mEffectID.ToString("00000"), this.gameObject.layer, this.transform, Vector3.zero, this.transform.localScale.x);
        }
    }

    void UpdateScale()
    {
        // Only x and y take the scale; z is forced to 1.
        this.gameObject.transform.localScale = new Vector3(mScale, mScale, 1f);
    }

    void UpdateRendererSorting()
    {
        // GetComponentsInChildren includes this object's own renderers and skips inactive ones, so
        // AniRenderer is rewritten too and inactive children keep their old sorting.
        SpriteRenderer[]    aRenderers = this.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < aRenderers.Length; ++i) {
            if (aRenderers[i].sortingLayerID != SortingLayerID) {
                aRenderers[i].sortingLayerID = SortingLayerID;
            }

            if (aRenderers[i].sortingOrder != SortingOrder) {
                aRenderers[i].sortingOrder = SortingOrder;
            }
        }
    }


    private bool    mStageWalk      = false;
    private bool    mTakeWeapon     = false;
    /// <summary>
    /// 0 means no evolution effect is playing.
    /// </summary>
    private ushort  mEffectID       = 0;
    private float   mScale          = 1f;

    /// <summary>
    /// FadeSpeed is the velocity SmoothDamp keeps between frames, FadeTime its smoothing time in
    /// seconds.
    /// </summary>
    public float    FadeSpeed       = 1f;
    public float    FadeTime        = 1f;
    private bool    mFadeIn         = false;
    private bool    mFadeOut        = false;

    public AniEndCallback   OnAttackHit;
    public AniEndCallback   OnAttackEnd;
}
