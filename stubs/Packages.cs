/*
 * Stand-ins for the store packages that the game uses: the Unity Ads service
 * (UnityEngine.Advertisements), DOTween (DG.Tweening: the reels' tweens), I2 Mini Games (the prize
 * wheel's controller and rewards) and the DynamicScrollView list. The ad service shows no video: the
 * result is what the viewer does, which the host sets with Advertisement.viewerResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        // What the viewer does with the next ad.
        public static ShowResult viewerResult = ShowResult.Finished;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        // Ready once initialized.
        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = viewerResult;
            viewerResult = ShowResult.Finished;
            Engine.Log("ad " + placementId + ": " + result);
            options.resultCallback?.Invoke(result);
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float elapsed;
        internal bool paused;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static void Update(float dt)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (!tweens.Contains(t) || t.paused) continue;
                if (t.target is UnityEngine.Object o && !o)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                float progress = Math.Min(1f, t.elapsed / t.duration);
                t.apply(progress);
                if (progress < 1f) continue;
                tweens.Remove(t);
                try
                {
                    t.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    Engine.LogException("tween OnComplete", e);
                }
            }
        }

        internal static int Each(object target, Action<Tween> action)
        {
            List<Tween> found = tweens.Where(t => t.target == target).ToList();
            found.ForEach(action);
            return found.Count;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            Tweener t = new Tweener { target = target, duration = duration };
            t.apply = p => target.localPosition.y = from + (endValue - from) * p;
            DOTween.tweens.Add(t);
            return t;
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Each(target, t => t.paused = true);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.Each(target, t => t.paused = false);
        }

        public static int DOKill(this Component target)
        {
            return DOTween.Each(target, t => DOTween.tweens.Remove(t));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

namespace I2.MiniGames
{
    public class MiniGame_Reward : MonoBehaviour
    {
        public float Probability = 1f;
    }

    // A prize wheel: PickSlice names the slice that its round lands on.
    public abstract class PrizeWheel : MonoBehaviour
    {
        public abstract int PickSlice();
    }

    public class MiniGame_Controller : MonoBehaviour
    {
        // Plays the round of the wheel above it: it lands on the slice that the wheel picks.
        public void ValidateRound()
        {
            PrizeWheel wheel = GetComponentInParent<PrizeWheel>();
            MiniGame_Reward slice = wheel.GetComponentsInChildren<MiniGame_Reward>(true)[wheel.PickSlice()];
            Text label = slice.GetComponentInChildren<Text>();
            Engine.Log("wheel lands on " + (label != null ? label.text : slice.name));
        }
    }
}

public class DynamicScrollView : MonoBehaviour
{
}
