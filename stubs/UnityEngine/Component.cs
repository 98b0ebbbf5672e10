// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject attachedTo;
        internal bool awoken, started;

        public GameObject gameObject { get { return attachedTo; } }
        public Transform transform { get { return attachedTo.transform; } }
        public override string name
        {
            get { return attachedTo != null ? attachedTo.name : base.name; }
            set { if (attachedTo != null) attachedTo.name = value; else base.name = value; }
        }

        public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return attachedTo.GetComponent<T>(); }
        public Component GetComponent(string type) { return attachedTo.GetComponent(type); }

        public AudioSource audio { get { return attachedTo.audio; } }
        public Animation animation { get { return attachedTo.animation; } }
        public Renderer renderer { get { return attachedTo.renderer; } }
        public Rigidbody rigidbody { get { return attachedTo.rigidbody; } }
        public Collider collider { get { return attachedTo.collider; } }
        public Camera camera { get { return attachedTo.camera; } }
        public Light light { get { return attachedTo.light; } }
        public ParticleEmitter particleEmitter { get { return attachedTo.particleEmitter; } }
        public GUIText guiText { get { return attachedTo.guiText; } }
        public GUITexture guiTexture { get { return attachedTo.guiTexture; } }

        internal override void DestroyNow()
        {
            // Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
            // a Transform component and logs an error.
            if (this is Transform) { attachedTo.DestroyNow(); return; }
            destroyed = true;
            attachedTo.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // An unknown method name throws here; Unity logs an error instead and starts no
            // coroutine.
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public static void print(object message) { Debug.Log(message); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
