/*
 * Starts avatar and pet animation clips, with one private method per clip and avatar kind, each
 * taking the component to drive. Bone-rigged avatars go through SmoothMoves BoneAnimation.Play
 * with an AvatarConfig enum cast to int. Pets also get a wrap mode and, for the special clips, a
 * speed chosen from the GameObject's name. 2D avatars use a Unity Animation, addressed by the enum
 * member's name. Wherever a speed or wrap mode is set, it is written before Play is called, so the
 * clip starts with it.
 */
using UnityEngine;
using SmoothMoves;
using System.Collections.Generic;

public class AvatarAnimationController : MonoBehaviour
{
    private static Dictionary<string, int> vx;      //頂点移動量x
    private static Dictionary<string, int> vy;      //頂点移動量y
    
    /// <summary>
    /// Each of these values is assigned to Unity's AnimationState.speed, a playback rate multiplier
    /// where 1 is the clip's authored rate, so 20 runs SitDown at twenty times that rate.
    /// </summary>
    private readonly int sitDownFPS = 20;
    private readonly int standUpFPS = 30;
    private readonly int happyFPS = 15;

    private readonly int petWalkFPS = 20;
    private readonly int catSpecialFPS = 15;
    private readonly int dogSpecialFPS = 10;
    private readonly int rabbitSpecialFPS = 20;

    //3Dモデルアバター用アニメーション----------------------------------------
    private void PlayWalkAnimation (BoneAnimation boneAnimation)
    {
        // The int cast passes the enum's numeric value (Walk is 0), so the numbering in
        // AnimationSeries must match how this BoneAnimation identifies its clips.
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.Walk);
    }

    private void PlayIdleAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.Idle);
    }

    private void PlaySkipAnimation (BoneAnimation boneAnimation) 
    {
        boneAnimation.Play((int)AvatarConfig.AnimationSeries.Skip);
    }

    private void PlayCryingWalkAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.CryingWalk);
    }
    
    private void PlaySitDownAnimation (BoneAnimation boneAnimation)
    {
        // The state is looked up by the enum member's name, "SitDown". If the Animation component
        // has no clip with exactly that name, the indexer yields null and setting speed throws, so
        // clip names and enum members must stay in step.
        boneAnimation.GetComponent<Animation>()[AvatarConfig.AnimationSeries.SitDown.ToString()].speed = this.sitDownFPS;
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.SitDown);
    }

    private void PlayStandUpAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.GetComponent<Animation>()[AvatarConfig.AnimationSeries.StandUp.ToString()].speed = this.standUpFPS;
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.StandUp);
    }

    private void PlayHappyAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.GetComponent<Animation>()[AvatarConfig.AnimationSeries.Happy.ToString()].speed = this.happyFPS;
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.Happy);
    }

    private void PlayLoveAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.Love);
    }

    private void PlayBlinkAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.Play ((int)AvatarConfig.AnimationSeries.Blink);
    }

    //ペットアバター用アニメーション----------------------------------------
    private void PetPlayWalkAnimation (BoneAnimation boneAnimation)
    {
        // The wrap mode is set before Play so the walk repeats instead of stopping on its last
        // frame.
        boneAnimation.wrapMode = UnityEngine.WrapMode.Loop;
        boneAnimation.Play ((int)AvatarConfig.PetAnimationSeries.Walk);
    }

    private void PetPlayWalkLvMaxAnimation (BoneAnimation boneAnimation)
    {
        boneAnimation.wrapMode = UnityEngine.WrapMode.Loop;
        boneAnimation.Play ((int)AvatarConfig.PetAnimationSeries.Walk_LvMax);
        
    }

    private void PetPlaySpecialAnimation(BoneAnimation boneAnimation)
    {
        // Once plays the special clip a single time. The speed starts at 10 and is replaced only
        // for the names Cat (15), Dog (10) and Rabbit (20). The match is exact and case-sensitive,
        // so a GameObject named "Cat(Clone)" keeps 10.
        boneAnimation.wrapMode = UnityEngine.WrapMode.Once;
        int fps = 10;
        switch (boneAnimation.gameObject.name) {
            case "Cat":
                fps = catSpecialFPS;
                break;
            case "Dog":
                fps = dogSpecialFPS;
                break;
            case "Rabbit":
                fps = rabbitSpecialFPS;
                break;
            default:
                break;
        }
        boneAnimation.GetComponent<Animation>()[AvatarConfig.PetAnimationSeries.Special.ToString()].speed = fps;
        boneAnimation.Play ((int)AvatarConfig.PetAnimationSeries.Special);
    }

    private void PetPlaySpecialLvMaxAnimation(BoneAnimation boneAnimation)
    {
        // This uses the same name-based speed choice as PetPlaySpecialAnimation, applied to the
        // Special_LvMax state; the two switches have to be kept identical by hand.
        boneAnimation.wrapMode = UnityEngine.WrapMode.Once;
        int fps = 10;
        switch (boneAnimation.gameObject.name) {
            case "Cat":
                fps = catSpecialFPS;
                break;
            case "Dog":
                fps = dogSpecialFPS;
                break;
            case "Rabbit":
                fps = rabbitSpecialFPS;
                break;
            default:
                break;
        }
        boneAnimation.GetComponent<Animation>()[AvatarConfig.PetAnimationSeries.Special_LvMax.ToString()].speed = fps;
        boneAnimation.Play ((int)AvatarConfig.PetAnimationSeries.Special_LvMax);    
    }

    //2Dアバター用アニメーション--------------------------------------------
    private void PlayWalkAnimation2D (Animation anim)
    {
        // 2D clips are addressed by name, so AnimationSeries.Walk.ToString() gives "Walk". The
        // loop mode is set on that state before Play so it applies from the first frame.
        anim[AvatarConfig.AnimationSeries.Walk.ToString()].wrapMode = UnityEngine.WrapMode.Loop;
        anim.Play (AvatarConfig.AnimationSeries.Walk.ToString());
    }

    private void PlayIdleAnimation2D (Animation anim)
    {
        anim[AvatarConfig.AnimationSeries.Idle.ToString()].wrapMode = UnityEngine.WrapMode.Loop;
        anim.Play (AvatarConfig.AnimationSeries.Idle.ToString());
    }

    private void PlayCryingWalkAnimation2D (Animation anim)
    {
        anim[AvatarConfig.AnimationSeries.CryingWalk.ToString()].wrapMode = UnityEngine.WrapMode.Loop;
        anim.Play (AvatarConfig.AnimationSeries.CryingWalk.ToString());
    }

    private void PlaySkipAnimation2D (Animation anim)
    {
        anim[AvatarConfig.AnimationSeries.Skip.ToString()].wrapMode = UnityEngine.WrapMode.Loop;
        anim.Play (AvatarConfig.AnimationSeries.Skip.ToString());
    }
    
    private void PlaySitDownAnimation2D (Animation anim)
    {
        // SitDown, StandUp and Love use Once and stop at their end, while Walk, Idle, CryingWalk,
        // Skip and Happy loop.
        anim[AvatarConfig.AnimationSeries.SitDown.ToString()].wrapMode = UnityEngine.WrapMode.Once;
        anim.Play (AvatarConfig.AnimationSeries.SitDown.ToString());
    }

    private void PlayStandUpAnimation2D (Animation anim)
    {
        anim[AvatarConfig.AnimationSeries.StandUp.ToString()].wrapMode = UnityEngine.WrapMode.Once;
        anim.Play (AvatarConfig.AnimationSeries.StandUp.ToString());
    }

    private void PlayHappyAnimation2D (Animation anim)
    {
        anim[AvatarConfig.AnimationSeries.Happy.ToString()].wrapMode = UnityEngine.WrapMode.Loop;
        anim.Play (AvatarConfig.AnimationSeries.Happy.ToString());
    }

    private void PlayLoveAnimation2D (Animation anim)
    {
        anim[AvatarConfig.AnimationSeries.Love.ToString()].wrapMode = UnityEngine.WrapMode.Once;
        anim.Play (AvatarConfig.AnimationSeries.Love.ToString());
    }
}
