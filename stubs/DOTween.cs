// Stand-in for DOTween: Transform.DOMove moves the transform to its end value over the given
// seconds of scaled time as the engine's frames run, then calls OnComplete.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public class Tween
	{
		internal Transform target;
		internal Vector3 from, to;
		internal float duration, elapsed;
		internal TweenCallback onComplete;
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();

		public static void Init() { }

		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }

		internal static void Step(float deltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.target == null)
				{
					tweens.Remove(t);
					continue;
				}
				t.elapsed += deltaTime;
				// Moves in a straight line at an even pace, while DOTween's default ease is
				// OutQuad, so positions partway through the tween differ.
				t.target.position = Vector3.Lerp(t.from, t.to, t.duration > 0 ? t.elapsed / t.duration : 1);
				if (t.elapsed < t.duration) continue;
				tweens.Remove(t);
				if (t.onComplete != null) t.onComplete();
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Tweener t = new Tweener { target = target, from = target.position, to = endValue, duration = duration };
			DOTween.tweens.Add(t);
			return t;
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
