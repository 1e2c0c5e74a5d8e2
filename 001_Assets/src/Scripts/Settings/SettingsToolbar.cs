/*
 * A widget that moves one sprite forward on each Toggle and colors itself and its sprite by focus;
 * its state is simply the current sprite index.
 */
using UnityEngine;

namespace Settings
{
    public class SGUI_Toolbar : SGUI
    {
        public override void SetFocus(bool focus)
        {
            base.SetFocus(focus);
            myRenderer.color = hasFocus ? focusColor : textColor;
            renderers[0].spriteRenderer.color = hasFocus ? focusColor : textColor;
        }

        public override void Toggle()
        {
            // Wraps back to sprite 0 after the last.
            currentSpriteNum = (currentSpriteNum + 1) % renderers[0].sprites.Length;
            renderers[0].spriteRenderer.sprite = renderers[0].sprites[currentSpriteNum];
        }

        public override void SetState(int state)
        {
            currentSpriteNum = state;
            renderers[0].spriteRenderer.sprite = renderers[0].sprites[currentSpriteNum];
        }

        public override int GetState()
        {
            return currentSpriteNum;
        }
    }
}
