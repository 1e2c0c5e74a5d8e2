/*
 * Base for settings-menu widgets, linked by up, down, left and right neighbors. property names the
 * setting a widget holds, and the virtual methods are defaults that subclasses override.
 */
using UnityEngine;

namespace Settings
{
    public class SGUI : MonoBehaviour
    {
        public SGUI up;
        public SGUI down;
        public SGUI left;
        public SGUI right;
        public SettingsRenderer[] renderers;
        public string property = string.Empty;

        /// <summary>
        /// Not serialized; SettingsController sets these at runtime through RecursiveColorSet.
        /// </summary>
        [System.NonSerialized]
        public Color textColor = Color.black;
        [System.NonSerialized]
        public Color focusColor = Color.blue;

        public SpriteRenderer myRenderer { get; set; }
        public int currentSpriteNum { get; set; }
        public bool hasFocus { get; set; }

        void Awake()
        {
            // Cached in Awake so SetFocus overrides can use it.
            myRenderer = GetComponent<SpriteRenderer>();
        }

        public virtual void SetFocus(bool focus)
        {
            hasFocus = focus;
        }

        public virtual bool SetSelection(bool selection)
        {
            return false;
        }

        public virtual void Toggle() {}

        public virtual int GetState() { return -1; }
        public virtual void SetState(int state) { }
    }

    [System.Serializable]
    public class SettingsRenderer
    {
        public SpriteRenderer spriteRenderer;
        public Sprite[] sprites;
    }
}
