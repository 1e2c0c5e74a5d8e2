/*
 * Three widget kinds: a plain button that only tracks focus, a menu button that swaps sprites and
 * hides its text when focused, and a state button whose sprite list holds a focused and an
 * unfocused image for each state.
 */
using UnityEngine;

namespace Settings
{
    public class SGUI_Button : SGUI { 

        public override void SetFocus(bool focus)
        {
            base.SetFocus(focus);
        }
    }

    public class SGUI_MenuButton : SGUI {
        public MeshRenderer buttonText;

        public override void SetFocus(bool focus)
        {
            base.SetFocus(focus);
            int spriteNum = focus ? 0 : 1;
            myRenderer.sprite = renderers[0].sprites[spriteNum];
            if (focus)
            {
                buttonText.enabled = false;
            }
            else {
                buttonText.enabled = true;
            }
        }
    }

    public class SGUI_MenuStateButton : SGUI
    {
        void Start()
        {
            currentSpriteNum = 1;
        }

        public override void SetFocus(bool focus)
        {
            base.SetFocus(focus);
            if (focus)
            {
                // Sprites come in pairs per state, with focused images at even indices and
                // unfocused at odd ones. Gaining focus steps back one and losing it steps forward
                // one; for example, index 5 (state 2, unfocused) becomes 4.
                currentSpriteNum = (currentSpriteNum + renderers[0].sprites.Length - 1) % renderers[0].sprites.Length;
            }
            else {
                currentSpriteNum = (currentSpriteNum + 1) % renderers[0].sprites.Length;
            }
            myRenderer.sprite = renderers[0].sprites[currentSpriteNum];
        }

        public override void Toggle()
        {
            // Adding two keeps the focus parity and moves to the next state, wrapping at the end
            // of the list.
            currentSpriteNum = (currentSpriteNum + 2) % renderers[0].sprites.Length;
            renderers[0].spriteRenderer.sprite = renderers[0].sprites[currentSpriteNum];
        }

        public override void SetState(int state)
        {
            currentSpriteNum = state * 2;
            if(!hasFocus) currentSpriteNum += 1;
            renderers[0].spriteRenderer.sprite = renderers[0].sprites[currentSpriteNum];
        }

        public override int GetState()
        {
            // Halving the index undoes the pairing; an odd unfocused index drops by one first.
            return hasFocus ? currentSpriteNum/2 : (currentSpriteNum-1)/2;
        }
    }
}
