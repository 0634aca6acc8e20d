// Stand-in for DOTween (DG.Tweening): tweens that run on the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Plugins.Options
{
	// Keeps the namespace in the assembly so the game's `using DG.Tweening.Plugins.Options;` compiles.
	internal static class NamespaceMarker
	{
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T _value);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only five eases exist here, while DOTween's Ease has many more; in evaluate, OutQuad is the
	/// fallback formula.
	/// </summary>
	public enum Ease { Linear, OutQuad, InBack, OutBack, OutBounce }

	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		private const double EPSILON = 1e-6;
		private const float OVERSHOOT = 1.70158f;

		internal UnityEngine.Object target;
		internal float duration;
		internal float delay;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		internal bool active = true;
		private double m_elapsed;
		private Func<Action<float>> m_begin;
		private Action<float> m_apply;

		internal Tween(UnityEngine.Object _target, float _duration, Func<Action<float>> _begin)
		{
			target = _target;
			duration = _duration;
			m_begin = _begin;
		}

		/// <summary>
		/// Only stops the tween and never calls onComplete; DOTween's Kill also takes a complete
		/// flag that can finish the tween first.
		/// </summary>
		public void Kill() => active = false;

		internal void update(float _deltaTime)
		{
			if (target is not null && !target)
			{
				active = false;
				return;
			}
			m_elapsed += _deltaTime;
			double _time = m_elapsed - delay;
			if (_time + EPSILON < 0)
			{
				return;
			}
			if (m_apply == null)
			{
				m_apply = m_begin();
			}
			bool _finished = loops >= 0 && _time + EPSILON >= (double)duration * loops;
			int _loop = loops - 1;
			float _position = 1;
			if (!_finished)
			{
				_loop = (int)(_time / duration);
				_position = (float)((_time - _loop * (double)duration) / duration);
			}
			if (loopType == LoopType.Yoyo && _loop % 2 == 1)
			{
				_position = 1 - _position;
			}
			m_apply(evaluate(ease, _position));
			if (_finished)
			{
				active = false;
				onComplete?.Invoke();
			}
		}

		private static float evaluate(Ease _ease, float _t)
		{
			switch (_ease)
			{
				case Ease.Linear:
					return _t;
				case Ease.InBack:
					return _t * _t * ((OVERSHOOT + 1) * _t - OVERSHOOT);
				case Ease.OutBack:
					_t -= 1;
					return _t * _t * ((OVERSHOOT + 1) * _t + OVERSHOOT) + 1;
				case Ease.OutBounce:
					if (_t < 1 / 2.75f)
					{
						return 7.5625f * _t * _t;
					}
					if (_t < 2 / 2.75f)
					{
						_t -= 1.5f / 2.75f;
						return 7.5625f * _t * _t + 0.75f;
					}
					if (_t < 2.5f / 2.75f)
					{
						_t -= 2.25f / 2.75f;
						return 7.5625f * _t * _t + 0.9375f;
					}
					_t -= 2.625f / 2.75f;
					return 7.5625f * _t * _t + 0.984375f;
				default:
					return -_t * (_t - 2);
			}
		}
	}

	public class Tweener : Tween
	{
		internal Tweener(UnityEngine.Object _target, float _duration, Func<Action<float>> _begin) : base(_target, _duration, _begin)
		{
		}
	}

	public static partial class DOTween
	{
		private static List<Tween> m_tweens = new List<Tween>();

		public static Tweener To(DOGetter<float> _getter, DOSetter<float> _setter, float _endValue, float _duration)
		{
			return add(null, _duration, () =>
			{
				float _from = _getter();
				return _value => _setter(_from + (_endValue - _from) * _value);
			});
		}

		internal static Tweener add(UnityEngine.Object _target, float _duration, Func<Action<float>> _begin)
		{
			Tweener _tweener = new Tweener(_target, _duration, _begin);
			m_tweens.Add(_tweener);
			return _tweener;
		}

		internal static void step(float _deltaTime)
		{
			foreach (Tween _tween in m_tweens.ToArray())
			{
				if (!_tween.active)
				{
					continue;
				}
				try
				{
					_tween.update(_deltaTime);
				}
				catch (Exception _exception)
				{
					_tween.active = false;
					Debug.LogException(_exception);
				}
			}
			m_tweens.RemoveAll(_tween => !_tween.active);
		}

		internal static void clear() => m_tweens.Clear();
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T _tween, Ease _ease) where T : Tween
		{
			_tween.ease = _ease;
			return _tween;
		}

		public static T SetDelay<T>(this T _tween, float _delay) where T : Tween
		{
			_tween.delay = _delay;
			return _tween;
		}

		public static T SetLoops<T>(this T _tween, int _loops, LoopType _loopType) where T : Tween
		{
			_tween.loops = _loops;
			_tween.loopType = _loopType;
			return _tween;
		}

		public static T OnComplete<T>(this T _tween, TweenCallback _action) where T : Tween
		{
			_tween.onComplete = _action;
			return _tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform _target, float _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				Vector3 _from = _target.localScale;
				Vector3 _to = new Vector3(_endValue, _endValue, _endValue);
				return _value => _target.localScale = Vector3.LerpUnclamped(_from, _to, _value);
			});
		}

		/// <summary>
		/// _elasticity is ignored here, whereas in DOTween it sets how far the punch swings back
		/// past the start, so this gives a plain decaying sine.
		/// </summary>
		public static Tweener DOPunchScale(this Transform _target, Vector3 _punch, float _duration, int _vibrato = 10, float _elasticity = 1)
		{
			return DOTween.add(_target, _duration, () =>
			{
				Vector3 _from = _target.localScale;
				return _value => _target.localScale = _from + _punch * (Mathf.Sin(_value * Mathf.PI * _vibrato) * (1 - _value));
			});
		}

		public static Tweener DORotate(this Transform _target, Vector3 _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				Vector3 _from = _target.eulerAngles;
				return _value => _target.eulerAngles = Vector3.LerpUnclamped(_from, _endValue, _value);
			});
		}

		public static Tweener DOAnchorPos(this RectTransform _target, Vector2 _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				Vector2 _from = _target.anchoredPosition;
				return _value => _target.anchoredPosition = Vector2.LerpUnclamped(_from, _endValue, _value);
			});
		}

		public static Tweener DOSizeDelta(this RectTransform _target, Vector2 _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				Vector2 _from = _target.sizeDelta;
				return _value => _target.sizeDelta = Vector2.LerpUnclamped(_from, _endValue, _value);
			});
		}

		public static Tweener DOColor(this Graphic _target, Color _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				Color _from = _target.color;
				return _value => _target.color = Color.LerpUnclamped(_from, _endValue, _value);
			});
		}

		public static Tweener DOFade(this Graphic _target, float _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				float _from = _target.color.a;
				return _value =>
				{
					Color _color = _target.color;
					_color.a = _from + (_endValue - _from) * _value;
					_target.color = _color;
				};
			});
		}

		public static Tweener DOFillAmount(this Image _target, float _endValue, float _duration)
		{
			return DOTween.add(_target, _duration, () =>
			{
				float _from = _target.fillAmount;
				return _value => _target.fillAmount = _from + (_endValue - _from) * _value;
			});
		}
	}
}
