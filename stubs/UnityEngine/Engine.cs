// Stand-in for the Unity engine's player loop: objects, messages, coroutines, input and scene loads, driven by the host or the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		private const double EPSILON = 1e-6;

		public static GameObject pointerTarget;
		public static List<string> errors = new List<string>();

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loadingScene;
		internal static double time;
		internal static int frame;

		internal static Vector3 mousePosition;
		internal static bool mousePressed;
		internal static bool mouseDownThisFrame;
		internal static HashSet<KeyCode> keysThisFrame = new HashSet<KeyCode>();

		private static int m_assetDepth;
		private static bool m_pendingDown;
		private static bool m_pendingUp;
		private static HashSet<KeyCode> m_pendingKeys = new HashSet<KeyCode>();
		private static GameObject m_mouseDownTarget;
		private static Dictionary<(Type, string), MethodInfo> m_messages = new Dictionary<(Type, string), MethodInfo>();

		internal static bool buildingAssets => m_assetDepth > 0;

		public static void step(float _deltaTime)
		{
			frame++;
			time += _deltaTime;
			Time.deltaTime = _deltaTime;
			mouseDownThisFrame = m_pendingDown;
			bool _mouseUp = m_pendingUp;
			m_pendingDown = m_pendingUp = false;
			keysThisFrame = m_pendingKeys;
			m_pendingKeys = new HashSet<KeyCode>();

			runStarts();
			deliverMouse(_mouseUp);
			foreach (MonoBehaviour _behaviour in behaviours())
			{
				if (_behaviour.started && _behaviour.enabled && _behaviour.gameObject.activeInHierarchy)
				{
					// This loop sends only Update, while Unity also calls FixedUpdate and
					// LateUpdate every frame.
					send(_behaviour, "Update");
				}
			}
			runCoroutines();
			DG.Tweening.DOTween.step(_deltaTime);
			Object[] _destroyed = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object _object in _destroyed)
			{
				destroyNow(_object);
			}
			SceneManager.loadPending();

			mouseDownThisFrame = false;
			keysThisFrame.Clear();
		}

		public static void reset()
		{
			foreach (GameObject _root in roots.ToArray())
			{
				destroyNow(_root);
			}
			destroyQueue.Clear();
			coroutines.Clear();
			pointerTarget = null;
			m_mouseDownTarget = null;
			mousePosition = Vector3.zero;
			mousePressed = mouseDownThisFrame = m_pendingDown = m_pendingUp = false;
			keysThisFrame.Clear();
			m_pendingKeys.Clear();
			SceneManager.clear();
			DG.Tweening.DOTween.clear();
			lock (errors)
			{
				errors.Clear();
			}
		}

		public static T asset<T>(Func<T> _build)
		{
			m_assetDepth++;
			try
			{
				return _build();
			}
			finally
			{
				m_assetDepth--;
			}
		}

		public static void setMouse(Vector3 _position, bool _pressed)
		{
			mousePosition = _position;
			if (_pressed && !mousePressed)
			{
				m_pendingDown = true;
			}
			if (!_pressed && mousePressed)
			{
				m_pendingUp = true;
			}
			mousePressed = _pressed;
		}

		public static void pressKey(KeyCode _key) => m_pendingKeys.Add(_key);

		public static List<GameObject> rootObjects() => new List<GameObject>(roots);

		public static void quit()
		{
			foreach (MonoBehaviour _behaviour in behaviours())
			{
				send(_behaviour, "OnApplicationQuit");
			}
		}

		internal static List<GameObject> activeObjects()
		{
			List<GameObject> _objects = new List<GameObject>();
			foreach (GameObject _root in roots)
			{
				collectActive(_root, _objects);
			}
			return _objects;
		}

		private static void collectActive(GameObject _gameObject, List<GameObject> _objects)
		{
			if (!_gameObject.activeSelf)
			{
				return;
			}
			_objects.Add(_gameObject);
			foreach (Transform _child in _gameObject.transform.m_children)
			{
				collectActive(_child.gameObject, _objects);
			}
		}

		private static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
			foreach (GameObject _gameObject in activeObjects())
			{
				foreach (Component _component in _gameObject.components)
				{
					if (_component is MonoBehaviour _behaviour)
					{
						_behaviours.Add(_behaviour);
					}
				}
			}
			return _behaviours;
		}

		private static void runStarts()
		{
			bool _any = true;
			while (_any)
			{
				_any = false;
				foreach (MonoBehaviour _behaviour in behaviours())
				{
					if (_behaviour.awoken && !_behaviour.started && _behaviour.enabled && _behaviour.gameObject.activeInHierarchy)
					{
						_any = true;
						_behaviour.started = true;
						if (send(_behaviour, "Start") is IEnumerator _routine)
						{
							_behaviour.StartCoroutine(_routine);
						}
					}
				}
			}
		}

		private static void deliverMouse(bool _mouseUp)
		{
			if (mouseDownThisFrame)
			{
				// The target is whatever the host or a test put in pointerTarget, not the collider
				// that Unity would find by raycasting from the camera through the mouse position.
				GameObject _target = pointerTarget;
				m_mouseDownTarget = _target && _target.activeInHierarchy && _target.layer != 2 ? _target : null;
				sendToAll(m_mouseDownTarget, "OnMouseDown");
			}
			if (_mouseUp)
			{
				GameObject _target = m_mouseDownTarget;
				m_mouseDownTarget = null;
				sendToAll(_target, "OnMouseUp");
			}
		}

		private static void sendToAll(GameObject _gameObject, string _message)
		{
			if (!_gameObject || !_gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component _component in _gameObject.components.ToArray())
			{
				if (_component is MonoBehaviour _behaviour)
				{
					send(_behaviour, _message);
				}
			}
		}

		internal static object send(MonoBehaviour _behaviour, string _message)
		{
			Type _type = _behaviour.GetType();
			if (!m_messages.TryGetValue((_type, _message), out MethodInfo _method))
			{
				for (Type _declaring = _type; _method == null && _declaring != typeof(MonoBehaviour); _declaring = _declaring.BaseType)
				{
					_method = _declaring.GetMethod(_message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				m_messages[(_type, _message)] = _method;
			}
			if (_method == null)
			{
				return null;
			}
			try
			{
				return _method.Invoke(_behaviour, null);
			}
			catch (TargetInvocationException _exception)
			{
				Debug.LogException(_exception.InnerException);
				return null;
			}
		}

		internal static void wake(GameObject _gameObject)
		{
			if (loadingScene || _gameObject.asset || _gameObject.destroyed || !_gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Component _component in _gameObject.components.ToArray())
			{
				if (_component is MonoBehaviour _behaviour && !_behaviour.awoken && !_behaviour.destroyed)
				{
					_behaviour.awoken = true;
					send(_behaviour, "Awake");
				}
			}
			foreach (Transform _child in _gameObject.transform.m_children.ToArray())
			{
				wake(_child.gameObject);
			}
		}

		internal static Coroutine startCoroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			Coroutine _coroutine = new Coroutine { owner = _owner, routine = _routine };
			coroutines.Add(_coroutine);
			advance(_coroutine);
			return _coroutine;
		}

		private static void advance(Coroutine _coroutine)
		{
			_coroutine.frame = frame;
			_coroutine.waitFor = null;
			_coroutine.resumeAt = 0;
			try
			{
				if (!_coroutine.routine.MoveNext())
				{
					_coroutine.done = true;
					return;
				}
			}
			catch (Exception _exception)
			{
				Debug.LogException(_exception);
				_coroutine.done = true;
				return;
			}
			object _yielded = _coroutine.routine.Current;
			if (_yielded is WaitForSeconds _wait)
			{
				_coroutine.resumeAt = time + _wait.seconds;
			}
			else if (_yielded is IEnumerator _nested)
			{
				_coroutine.waitFor = _coroutine.owner.StartCoroutine(_nested);
			}
			else if (_yielded is Coroutine _other)
			{
				_coroutine.waitFor = _other;
			}
		}

		private static void runCoroutines()
		{
			stopInactiveCoroutines();
			foreach (Coroutine _coroutine in coroutines.ToArray())
			{
				if (!_coroutine.done && _coroutine.frame < frame && time + EPSILON >= _coroutine.resumeAt
					&& (_coroutine.waitFor == null || _coroutine.waitFor.done))
				{
					advance(_coroutine);
				}
			}
			coroutines.RemoveAll(_coroutine => _coroutine.done);
		}

		internal static void stopInactiveCoroutines()
		{
			foreach (Coroutine _coroutine in coroutines)
			{
				if (!_coroutine.owner || !_coroutine.owner.gameObject.activeInHierarchy)
				{
					_coroutine.done = true;
				}
			}
		}

		internal static void destroyNow(Object _object)
		{
			if (_object.destroyed)
			{
				return;
			}
			if (_object is GameObject _gameObject)
			{
				Transform _parent = _gameObject.transform.m_parent;
				if (_parent is not null)
				{
					_parent.m_children.Remove(_gameObject.transform);
				}
				else
				{
					roots.Remove(_gameObject);
				}
				// The hierarchy is only flagged as destroyed and its behaviours get no OnDisable
				// or OnDestroy, both of which Unity sends.
				markDestroyed(_gameObject);
			}
			else if (_object is Transform _transform)
			{
				destroyNow(_transform.gameObject);
			}
			else
			{
				(_object as Component)?.gameObject.components.Remove((Component)_object);
				_object.destroyed = true;
			}
		}

		private static void markDestroyed(GameObject _gameObject)
		{
			_gameObject.destroyed = true;
			foreach (Component _component in _gameObject.components)
			{
				_component.destroyed = true;
			}
			foreach (Transform _child in _gameObject.transform.m_children)
			{
				markDestroyed(_child.gameObject);
			}
		}

		internal static Object instantiate(Object _original)
		{
			GameObject _root = _original as GameObject ?? (_original as Component)?.gameObject;
			if (_root is null)
			{
				return _original.shallowCopy();
			}
			Dictionary<Object, Object> _copies = new Dictionary<Object, Object>();
			List<GameObject> _originals = new List<GameObject>();
			collectHierarchy(_root, _originals);
			foreach (GameObject _gameObject in _originals)
			{
				_copies[_gameObject] = (Object)RuntimeHelpers.GetUninitializedObject(typeof(GameObject));
				foreach (Component _component in _gameObject.components)
				{
					_copies[_component] = (Object)RuntimeHelpers.GetUninitializedObject(_component.GetType());
				}
			}
			foreach (KeyValuePair<Object, Object> _pair in _copies)
			{
				copyFields(_pair.Key, _pair.Value, _copies);
				if (_pair.Value is GameObject _copy)
				{
					_copy.asset = buildingAssets;
					_copy.kept = false;
				}
				else
				{
					((Component)_pair.Value).onCopied();
				}
			}
			GameObject _rootCopy = (GameObject)_copies[_root];
			_rootCopy.transform.m_parent = null;
			if (!_rootCopy.asset)
			{
				roots.Add(_rootCopy);
			}
			wake(_rootCopy);
			return _copies[_original];
		}

		private static void collectHierarchy(GameObject _gameObject, List<GameObject> _objects)
		{
			_objects.Add(_gameObject);
			foreach (Transform _child in _gameObject.transform.m_children)
			{
				collectHierarchy(_child.gameObject, _objects);
			}
		}

		internal static void copyFields(object _source, object _target, Dictionary<Object, Object> _copies)
		{
			for (Type _type = _source.GetType(); _type != typeof(object); _type = _type.BaseType)
			{
				// Every instance field is copied, private and non-serialized ones included,
				// whereas Unity's Instantiate copies only serialized fields.
				foreach (FieldInfo _field in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					_field.SetValue(_target, remap(_field.GetValue(_source), _copies));
				}
			}
		}

		private static object remap(object _value, Dictionary<Object, Object> _copies)
		{
			if (_value is Object _object)
			{
				return _copies.TryGetValue(_object, out Object _copy) ? _copy : _object;
			}
			if (_value is Array _array)
			{
				Array _newArray = Array.CreateInstance(_array.GetType().GetElementType(), _array.Length);
				for (int i = 0; i < _array.Length; i++)
				{
					_newArray.SetValue(remap(_array.GetValue(i), _copies), i);
				}
				return _newArray;
			}
			if (_value is IList _list && _value.GetType().IsGenericType && _value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList _newList = (IList)Activator.CreateInstance(_value.GetType());
				foreach (object _item in _list)
				{
					_newList.Add(remap(_item, _copies));
				}
				return _newList;
			}
			// Any other reference value, such as a nested class or a dictionary, is shared by the
			// copy and the original, whereas Unity clones serializable classes and leaves
			// unserialized ones out.
			return _value;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float time => (float)Engine.time;
	}

	public static class Input
	{
		public static Vector3 mousePosition => Engine.mousePosition;

		/// <summary>
		/// Only the left button (0) is tracked, so every other button reads as not pressed.
		/// </summary>
		public static bool GetMouseButton(int _button) => _button == 0 && Engine.mousePressed;

		public static bool GetMouseButtonDown(int _button) => _button == 0 && Engine.mouseDownThisFrame;

		public static bool GetKeyDown(KeyCode _key) => Engine.keysThisFrame.Contains(_key);
	}

	public enum KeyCode
	{
		S = 115
	}

	public struct RaycastHit
	{
		public Transform transform { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>
		/// The ray and distance are ignored: the hit is pointerTarget wherever the ray points,
		/// unless that object is inactive or on layer 2.
		/// </summary>
		public static bool Raycast(Ray _ray, out RaycastHit _hit, float _maxDistance)
		{
			GameObject _target = Engine.pointerTarget;
			bool _hits = _target && _target.activeInHierarchy && _target.layer != 2;
			_hit = _hits ? new RaycastHit { transform = _target.transform } : default(RaycastHit);
			return _hits;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		private static Dictionary<string, Action> m_builders = new Dictionary<string, Action>();
		private static string m_pending;
		private static string m_active = string.Empty;

		public static void register(string _name, Action _build) => m_builders[_name] = _build;

		public static void LoadScene(string _name) => m_pending = _name;

		public static Scene GetActiveScene() => new Scene { name = m_active };

		internal static void clear()
		{
			m_pending = null;
			m_active = string.Empty;
		}

		internal static void loadPending()
		{
			if (m_pending == null)
			{
				return;
			}
			string _name = m_pending;
			m_pending = null;
			foreach (GameObject _root in Engine.roots.ToArray())
			{
				if (!_root.kept)
				{
					Engine.destroyNow(_root);
				}
			}
			m_active = _name;
			// By this point the old scene's roots are already destroyed and the active name
			// changed, while Unity keeps the current scene when asked to load an unknown one.
			if (!m_builders.TryGetValue(_name, out Action _build))
			{
				Debug.LogError("Scene '" + _name + "' is not registered");
				return;
			}
			Engine.loadingScene = true;
			try
			{
				_build();
			}
			catch (Exception _exception)
			{
				Debug.LogException(_exception);
			}
			finally
			{
				Engine.loadingScene = false;
			}
			foreach (GameObject _root in Engine.roots.ToArray())
			{
				Engine.wake(_root);
			}
		}
	}
}
