// Stand-in for the engine's scene loading, UI, TMPro, input package and fixed strings. Nothing is drawn.
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }
    public struct Scene { public string name; }
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { public UnityEvent onClick { get; } = new(); }
    public class Image : Behaviour { }
    public class Text : Behaviour { public string text; }
}

namespace TMPro
{
    public class TMP_Text : Behaviour { public string text; }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Behaviour
    {
        [SerializeField] private string m_Text = "";
        public int characterLimit;
        public UnityEvent<string> onValueChanged { get; } = new();
        public string text
        {
            get => m_Text;
            set
            {
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (value == m_Text) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputActionMap { public string name; }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object value;
            public bool performed { get; }
            public CallbackContext(object value, bool performed) { this.value = value; this.performed = performed; }
            public T ReadValue<T>() => value is T v ? v : default;
        }
    }

    public class PlayerInput : Behaviour
    {
        public InputActionMap currentActionMap { get; private set; }
        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = new InputActionMap { name = mapNameOrId };
    }
}

namespace Unity.Collections
{
    public struct FixedString32Bytes : IEquatable<FixedString32Bytes>
    {
        string value;
        public static implicit operator FixedString32Bytes(string s) => new() { value = s };
        public bool Equals(FixedString32Bytes other) => ToString() == other.ToString();
        public override string ToString() => value ?? "";
    }

    public struct FixedString64Bytes : IEquatable<FixedString64Bytes>
    {
        string value;
        public static implicit operator FixedString64Bytes(string s) => new() { value = s };
        public bool Equals(FixedString64Bytes other) => ToString() == other.ToString();
        public override string ToString() => value ?? "";
    }
}
