// Stand-in for the engine: rendering, animation and plain physics components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public int sortingOrder;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        /// <summary>
        /// How far the state has played: 1 is once through.
        /// </summary>
        public float normalizedTime;
    }

    public class Animator : Component
    {
        private int m_State;
        private bool m_Playing;
        private float m_StateStart;

        /// <summary>
        /// A stable 32-bit FNV-1a hash of the state name.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        /// <summary>
        /// Starts a state; asking for the state already playing leaves it running.
        /// </summary>
        public void Play(int stateNameHash)
        {
            if (m_Playing && m_State == stateNameHash) return;
            m_State = stateNameHash;
            m_Playing = true;
            m_StateStart = Time.time;
        }

        /// <summary>
        /// This stub ignores layerIndex and returns the one state it tracks, whereas Unity keeps a
        /// state per layer. A state with no clip length registered counts as one second long, so
        /// after 0.5 s its normalizedTime is 0.5.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length;
            if (!EngineHost.s_ClipLengths.TryGetValue(m_State, out length)) length = 1f;
            return new AnimatorStateInfo { fullPathHash = m_State, normalizedTime = (Time.time - m_StateStart) / length };
        }
    }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float drag;
        public Vector2 velocity;

        /// <summary>
        /// An impulse changes the velocity at once.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x / mass, velocity.y + force.y / mass);
        }

        internal void Step(float deltaTime)
        {
            float damping = 1f / (1f + drag * deltaTime);
            velocity = new Vector2(velocity.x * damping, velocity.y * damping);
            transform.position = transform.position + new Vector3(velocity.x * deltaTime, velocity.y * deltaTime, 0);
        }
    }

    public class Rigidbody : Component
    {
        private Vector3 m_Force;

        public float mass = 1f;
        public float drag;
        public Vector3 velocity;

        /// <summary>
        /// Rotation is not modelled, so the local axes are the world axes.
        /// </summary>
        public void AddRelativeForce(float x, float y, float z)
        {
            m_Force = m_Force + new Vector3(x, y, z);
        }

        internal void Step(float deltaTime)
        {
            velocity = (velocity + m_Force * (deltaTime / mass)) * (1f / (1f + drag * deltaTime));
            m_Force = Vector3.zero;
            transform.position = transform.position + velocity * deltaTime;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x + offset.x - b.x - other.offset.x) * 2 < size.x + other.size.x
                && Math.Abs(a.y + offset.y - b.y - other.offset.y) * 2 < size.y + other.size.y;
        }
    }
}
