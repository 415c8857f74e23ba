// Stand-in for the Unity engine (not Unity's code): the player loop that the host steps frame by frame,
// the lifecycle messages found by name, destruction at the end of a frame, scene loads and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Animator> animators = new List<Animator>();
        internal static List<Rigidbody> bodies = new List<Rigidbody>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<GameObject> pendingActivation;
        internal static string pendingScene;
        static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour b) behaviours.Add(b);
            if (component is Animator a) animators.Add(a);
            if (component is Rigidbody r) bodies.Add(r);
            if (component is Collider c) colliders.Add(c);
        }

        static void Unregister(Component component)
        {
            component.destroyed = true;
            if (component is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                behaviours.Remove(b);
            }
            if (component is Animator a) animators.Remove(a);
            if (component is Rigidbody r) bodies.Remove(r);
            if (component is Collider c) colliders.Remove(c);
        }

        // Finds a lifecycle method by name as Unity does: the most derived one, whatever its access.
        internal static MethodInfo Method(Type type, string name)
        {
            var key = type.FullName + "." + name;
            if (_methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null)
                    break;
            }
            return _methods[key] = found;
        }

        internal static void Send(Component target, string name)
        {
            var method = Method(target.GetType(), name);
            if (method == null)
                return;
            object result;
            try
            {
                result = method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine)
                ((MonoBehaviour)target).StartCoroutine(routine);
        }

        internal static void Activate(GameObject go)
        {
            if (pendingActivation != null)
            {
                pendingActivation.Add(go);
                return;
            }
            if (!go.activeInHierarchy)
                return;
            foreach (var behaviour in go.components.OfType<Behaviour>().ToArray())
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                    if (!go.activeInHierarchy)
                        return;
                }
                if (behaviour.enabled && !behaviour.enableCalled && !behaviour.destroyed)
                    Enable(behaviour);
            }
            foreach (var child in go.transform.children.ToArray())
                Activate(child.gameObject);
        }

        internal static void Enable(Behaviour behaviour)
        {
            behaviour.enableCalled = true;
            behaviour.EngineEnable();
            Send(behaviour, "OnEnable");
        }

        internal static void Disable(Behaviour behaviour)
        {
            behaviour.enableCalled = false;
            behaviour.EngineDisable();
            Send(behaviour, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<Behaviour>().ToArray())
                if (behaviour.enableCalled)
                    Disable(behaviour);
            foreach (var routine in coroutines)
                if (routine.owner.gameObject == go)
                    routine.done = true;
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is Component component)
            {
                if (component is Behaviour b && b.enableCalled)
                    Disable(b);
                if (component is Behaviour awake && awake.awoken)
                    Send(component, "OnDestroy");
                component.gameObject.components.Remove(component);
                Unregister(component);
                return;
            }
            var go = (GameObject)obj;
            if (go.activeInHierarchy)
                Deactivate(go);
            DestroyTree(go);
            go.transform.parent?.children.Remove(go.transform);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var component in go.components.ToArray())
            {
                if (component is Behaviour b && b.awoken)
                    Send(component, "OnDestroy");
                Unregister(component);
            }
            foreach (var child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        // Runs a scene builder, or clones, with Awake held back until every field is set, as the engine's loader does.
        internal static void Deferred(Action build)
        {
            var outer = pendingActivation;
            pendingActivation = new List<GameObject>();
            try
            {
                build();
            }
            finally
            {
                var pending = pendingActivation;
                pendingActivation = outer;
                foreach (var go in pending)
                    Activate(go);
            }
        }

        /// <summary>
        /// Steps one frame: Start, physics, Update, coroutines, animators, LateUpdate, end-of-frame coroutines,
        /// then destroys and a pending scene load.
        /// </summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var body in bodies.ToArray())
                body.Step(Time.deltaTime);
            Call("Update");
            RunCoroutines(false);
            foreach (var animator in animators.ToArray())
                if (animator.isActiveAndEnabled && !animator.destroyed)
                    animator.Step(Time.deltaTime);
            Call("LateUpdate");
            RunCoroutines(true);
            EndFrame();
        }

        static void Call(string name)
        {
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                    Send(b, name);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var routine in coroutines.ToArray())
            {
                if (routine.done || (routine.wait is WaitForEndOfFrame) != endOfFrame)
                    continue;
                if (!endOfFrame && (routine.frame == Time.frameCount
                    || (routine.wait is WaitForSeconds w && Time.time < routine.resumeTime)
                    || (routine.wait is Coroutine inner && !inner.done)))
                    continue;
                routine.MoveNext();
            }
            coroutines.RemoveAll(r => r.done);
        }

        static void EndFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in list)
                    DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray())
                    DestroyNow(go);
                Deferred(SceneManagement.SceneManager.builders[name]);
            }
        }

        internal static T Clone<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = null;
            Deferred(() =>
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component)
                        CopyFields(pair.Key, pair.Value, map);
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
                if (copy.activeSelf)
                    Activate(copy);
            });
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.SetActiveRaw(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsNotSerialized)
                        yield return field;
        }

        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var field in SerializedFields(source.GetType()))
                if (CopyValue(field.GetValue(source), field.FieldType, map, out var value))
                    field.SetValue(target, value);
        }

        static bool CopyValue(object value, Type type, Dictionary<object, object> map, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsValueType)
                return true;
            if (value is StateMachineBehaviour behaviour)
            {
                result = Activator.CreateInstance(behaviour.GetType(), true);
                CopyFields(behaviour, result, map);
                return true;
            }
            if (value is Object obj)
            {
                if (map.TryGetValue(obj, out var mapped))
                    result = mapped;
                return true;
            }
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (var i = 0; i < array.Length; i++)
                    if (CopyValue(array.GetValue(i), elementType, map, out var element))
                        copy.SetValue(element, i);
                result = copy;
                return true;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copy.Add(CopyValue(item, elementType, map, out var element) ? element : null);
                result = copy;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, map);
                return true;
            }
            return false;
        }
    }
}
