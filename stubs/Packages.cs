// Stand-ins for Unity's scene manager and UI, URP's Light2D, TextMeshPro, Cinemachine and DOTween, not
// those packages themselves: only the members that the game's scripts and the start call, run on the
// stand-in engine of UnityEngine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The build list, given by the host: each scene's name and what builds its objects.</summary>
        public static readonly List<(string name, Action build)> BuildList = new();
        static readonly Queue<int> pending = new();
        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = BuildList[active].name };
        public static void LoadScene(int sceneBuildIndex) => pending.Enqueue(sceneBuildIndex);
        public static void LoadScene(string sceneName) => LoadScene(BuildList.FindIndex(s => s.name == sceneName));

        /// <summary>At the start of a frame: the scenes asked for during the last one replace the loaded scene.</summary>
        internal static void LoadPending()
        {
            while (pending.Count > 0)
            {
                active = pending.Dequeue();
                foreach (var o in new List<GameObject>(Engine.Objects)) Object.Destroy(o);
                Console.WriteLine($"Scene {active} {BuildList[active].name}");
                BuildList[active].build();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new(1, 1, 1);
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public class Toggle : Behaviour { public bool isOn; }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public Color color = new(1, 1, 1);
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour { public string text = ""; }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) => this.text = text;
        }
        public List<OptionData> options = new();
        public int value;
    }
}

namespace Cinemachine
{
    public struct LensSettings { public float OrthographicSize; }

    /// <summary>The main camera takes its position and lens each frame; while Follow is set it stays on it.</summary>
    public class CinemachineVirtualCamera : Behaviour
    {
        public Transform LookAt, Follow;
        public LensSettings m_Lens;
    }
}

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOMove(this Transform target, Vector3 endValue, float duration) => Engine.Run(target, Move(target, endValue, duration));

        static IEnumerator Move(Transform target, Vector3 end, float duration)
        {
            var start = target.position;
            for (float t = 0; t < duration;)
            {
                yield return null;
                t += Time.deltaTime;
                target.position = start + (end - start) * Math.Min(t / duration, 1);
            }
        }
    }
}
