// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: Sprite, SpriteRenderer, TextMesh, Canvas and an Animator that steps a SpriteRenderer
// through the frames of the state the host gave it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        /// <summary>Host: a blank placeholder sprite.</summary>
        public Sprite(string name) { this.name = name; }
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            sprite = ((SpriteRenderer)src).sprite;
            color = ((SpriteRenderer)src).color;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        internal override void CopyFrom(Component src, Func<Object, Object> remap) => text = ((TextMesh)src).text;
    }

    public sealed class Canvas : Component { }

    public sealed class Animator : Behaviour
    {
        /// <summary>Host: frames per second of game time.</summary>
        public float FrameRate = 10f;
        Dictionary<string, Sprite[]> states = new Dictionary<string, Sprite[]>();
        string current;
        double elapsed;

        /// <summary>Host: the frames of a state, played in a loop.</summary>
        public void AddState(string state, params Sprite[] frames) => states[state] = frames;

        public void Play(string state)
        {
            if (state == current || state is null || !states.ContainsKey(state)) return;
            current = state;
            elapsed = 0;
            Show();
        }

        internal void Step(float deltaTime)
        {
            if (current is null) return;
            elapsed += deltaTime;
            Show();
        }

        void Show()
        {
            var frames = states[current];
            if (frames.Length == 0) return;
            var renderer = GetComponent<SpriteRenderer>() ?? GetComponentInChildren<SpriteRenderer>();
            if (renderer is not null) renderer.sprite = frames[(int)Math.Floor(elapsed * FrameRate + 1e-4) % frames.Length];
        }

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            base.CopyFrom(src, remap);
            var a = (Animator)src;
            FrameRate = a.FrameRate;
            states = new Dictionary<string, Sprite[]>(a.states);
        }
    }
}
