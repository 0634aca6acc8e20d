// Stand-in for the Unity engine's Object, GameObject, Component and MonoBehaviour (no engine can be had here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object _object) => !ReferenceEquals(_object, null) && !_object.destroyed;

		public static bool operator ==(Object _a, Object _b)
		{
			bool _aAlive = _a;
			bool _bAlive = _b;
			if (!_aAlive || !_bAlive)
			{
				return _aAlive == _bAlive;
			}
			return ReferenceEquals(_a, _b);
		}

		public static bool operator !=(Object _a, Object _b) => !(_a == _b);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		internal Object shallowCopy() => (Object)MemberwiseClone();

		public static void Destroy(Object _object)
		{
			if (!ReferenceEquals(_object, null))
			{
				Engine.destroyQueue.Add(_object);
			}
		}

		public static void DontDestroyOnLoad(Object _object)
		{
			GameObject _gameObject = _object as GameObject ?? (_object as Component)?.gameObject;
			_gameObject.transform.root.gameObject.kept = true;
		}

		public static T Instantiate<T>(T _original) where T : Object => (T)Engine.instantiate(_original);
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform m_transform;
		internal bool asset;
		internal bool kept;
		private bool m_activeSelf = true;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string _name, params Type[] _components)
		{
			name = _name;
			asset = Engine.buildingAssets;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			components.Add(m_transform);
			if (!asset)
			{
				Engine.roots.Add(this);
			}
			foreach (Type _type in _components)
			{
				AddComponent(_type);
			}
		}

		public Transform transform => m_transform;

		public bool activeSelf => m_activeSelf;

		public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy);

		public void SetActive(bool _value)
		{
			m_activeSelf = _value;
			if (_value)
			{
				Engine.wake(this);
			}
			else
			{
				Engine.stopInactiveCoroutines();
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type _type)
		{
			if (typeof(Transform).IsAssignableFrom(_type))
			{
				return replaceTransform(_type);
			}
			if (_type.Namespace == "UnityEngine.UI" && !(m_transform is RectTransform))
			{
				replaceTransform(typeof(RectTransform));
			}
			Component _component = (Component)Activator.CreateInstance(_type, true);
			_component.m_gameObject = this;
			components.Add(_component);
			Engine.wake(this);
			return _component;
		}

		private Transform replaceTransform(Type _type)
		{
			Transform _old = m_transform;
			Transform _new = (Transform)Activator.CreateInstance(_type, true);
			Engine.copyFields(_old, _new, new Dictionary<Object, Object>());
			foreach (Transform _child in _new.m_children)
			{
				_child.m_parent = _new;
			}
			if (_old.m_parent is not null)
			{
				List<Transform> _siblings = _old.m_parent.m_children;
				_siblings[_siblings.IndexOf(_old)] = _new;
			}
			components[components.IndexOf(_old)] = _new;
			m_transform = _new;
			_old.destroyed = true;
			return _new;
		}

		public T GetComponent<T>()
		{
			foreach (Component _component in components)
			{
				if (_component is T _found)
				{
					return _found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool _includeInactive = false)
		{
			List<T> _found = new List<T>();
			collectInChildren(this, _includeInactive, _found);
			return _found.ToArray();
		}

		private static void collectInChildren<T>(GameObject _gameObject, bool _includeInactive, List<T> _found)
		{
			if (!_includeInactive && !_gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component _component in _gameObject.components)
			{
				if (_component is T _typed)
				{
					_found.Add(_typed);
				}
			}
			foreach (Transform _child in _gameObject.m_transform.m_children)
			{
				collectInChildren(_child.gameObject, _includeInactive, _found);
			}
		}

		public static GameObject Find(string _name) => Engine.activeObjects().Find(_gameObject => _gameObject.name == _name);
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;

		public Transform transform => m_gameObject.transform;

		public string tag
		{
			get => m_gameObject.tag;
			set => m_gameObject.tag = value;
		}

		public override string name
		{
			get => m_gameObject.name;
			set => m_gameObject.name = value;
		}

		public T GetComponent<T>() => m_gameObject.GetComponent<T>();

		public T[] GetComponentsInChildren<T>(bool _includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(_includeInactive);

		internal virtual void onCopied()
		{
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator _routine) => Engine.startCoroutine(this, _routine);

		public void StopCoroutine(Coroutine _coroutine)
		{
			if (_coroutine != null)
			{
				_coroutine.done = true;
			}
		}

		public void StopCoroutine(IEnumerator _routine)
		{
			foreach (Coroutine _coroutine in Engine.coroutines)
			{
				if (ReferenceEquals(_coroutine.owner, this) && _coroutine.routine == _routine)
				{
					_coroutine.done = true;
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine _coroutine in Engine.coroutines)
			{
				if (ReferenceEquals(_coroutine.owner, this))
				{
					_coroutine.done = true;
				}
			}
		}

		public static void print(object _message) => Debug.Log(_message);

		internal override void onCopied()
		{
			awoken = false;
			started = false;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float _seconds) => seconds = _seconds;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal int frame;
		internal Coroutine waitFor;
		internal bool done;
	}
}
